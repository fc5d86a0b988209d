/*
 * Abstract ICommand base. Subclasses supply CanExecute and Execute, and call OnCanExecuteChanged
 * to raise CanExecuteChanged so bound controls query availability again.
 */
using System;
using System.Windows.Input;

namespace LanleDor.UI.Input
{
    public abstract class CommandBase : ICommand
    {
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        #region ICommand Members

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }

        #endregion
    }
}
