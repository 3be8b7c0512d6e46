/*
 * An ICommand that forwards CanExecute and Execute to the delegates passed to its constructor.
 * Availability is re-evaluated only when the owner calls OnCanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace LormeDor.Program.ExcelParser.Commands
{
    public class BaseCommand : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _execute;

        public BaseCommand(Func<object, bool> canExecute, Action<object> execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Raises CanExecuteChanged so bound controls query CanExecute again.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
