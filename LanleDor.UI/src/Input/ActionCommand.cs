/*
 * Command that runs one parameterless Action. It always reports itself executable and ignores the
 * parameter in both CanExecute and Execute.
 */
using System;

namespace LanleDor.UI.Input
{
    public sealed class ActionCommand : CommandBase
    {
        private readonly Action action;

        public ActionCommand(Action action)
        {
            this.action = action;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            action.Invoke();
        }
    }
}
