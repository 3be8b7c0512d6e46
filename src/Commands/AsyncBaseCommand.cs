/*
 * An ICommand that runs an asynchronous delegate and reports itself unavailable while that
 * delegate is running. Execute is the entry point WPF calls. ExecuteAsync can be awaited directly.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LormeDor.Program.ExcelParser.Commands
{
    public class AsyncBaseCommand : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Func<object, Task> _execute;
        /// <summary>
        /// True between the start and the end of _execute, and CanExecute checks it first.
        /// </summary>
        private bool _isExecuting;

        public AsyncBaseCommand(Func<object, bool> canExecute, Func<object, Task> execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The caller's predicate is consulted only while no execution is in progress.
            return !_isExecuting && _canExecute(parameter);
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            _isExecuting = true;
            await _execute(parameter);
            _isExecuting = false;
        }

        /// <summary>
        /// WPF re-reads CanExecute only when this event fires, so owners must call this after any
        /// state the predicate reads has changed.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
