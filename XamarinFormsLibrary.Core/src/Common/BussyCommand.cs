/*
 * Commands for view models that refuse to run while IsBussy is set. The owner sets IsBussy for
 * as long as its work runs (an async action returns before its work is done, so the command
 * cannot tell by itself); while it is set, CanExecute is false and Execute does nothing.
 * CreateOrGet builds the command into the given field on first use and returns it after.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace XamarinFormsLibrary.Common
{
    public abstract class BussyCommandBase : ICommand, INotifyPropertyChanged
    {
        bool _isBussy;

        public event EventHandler CanExecuteChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBussy
        {
            get => _isBussy;
            set
            {
                if (_isBussy == value)
                    return;

                _isBussy = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBussy)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsAvailable)));
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsAvailable => !IsBussy;

        public bool CanExecute(object parameter) => !IsBussy;

        public void Execute(object parameter)
        {
            if (!IsBussy)
                Run(parameter);
        }

        protected abstract void Run(object parameter);
    }

    public class BussyCommand : BussyCommandBase
    {
        readonly Action _execute;

        public BussyCommand(Action execute)
        {
            _execute = execute;
        }

        protected override void Run(object parameter) => _execute();

        public static BussyCommand CreateOrGet(ref BussyCommand command, Action execute)
        {
            return command ?? (command = new BussyCommand(execute));
        }

        public static BussyCommand<T> CreateOrGet<T>(ref BussyCommand<T> command, Action<T> execute)
        {
            return command ?? (command = new BussyCommand<T>(execute));
        }
    }

    /// <summary>
    /// The parameter is handed on as T; a text parameter, such as CommandParameter="false" in
    /// XAML, is first converted to T.
    /// </summary>
    public class BussyCommand<T> : BussyCommandBase
    {
        readonly Action<T> _execute;

        public BussyCommand(Action<T> execute)
        {
            _execute = execute;
        }

        protected override void Run(object parameter)
        {
            if (parameter is T value)
                _execute(value);
            else if (parameter == null)
                _execute(default);
            else
                _execute((T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
