using System;
using System.Windows.Input;

namespace Shared.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> m_Execute;

        public event EventHandler? CanExecuteChanged;

        public DelegateCommand(Action<object> execute)
        {
            m_Execute = execute;
        }

        /// <summary>
        /// Always true, so bound controls are never disabled and CanExecuteChanged is never raised.
        /// </summary>
        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            m_Execute(parameter!);
        }
    }
}
