/*
 * Command that passes its parameter to a typed Action. It always reports itself executable, and
 * does nothing when the parameter is null or not a T.
 */
using System;

namespace LanleDor.UI.Input
{
    public class RelayCommand<T> : CommandBase
    {
        private readonly Action<T> action;

        public RelayCommand(Action<T> action)
        {
            this.action = action;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            if (parameter is T)
                action((T)parameter);
        }
    }
}
