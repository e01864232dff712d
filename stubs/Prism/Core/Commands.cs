// Stand-in for Prism's commands (Prism is not served here): written from the calls CatiaAider makes.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;
using Prism.Common;

namespace Prism.Commands
{
    /// <summary>Shared part of the two commands: can-execute and its change notice.</summary>
    public abstract class DelegateCommandBase : ICommand
    {
        // Raised on the thread that built the command (the UI thread for view models).
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        protected Func<object, bool> CanExecuteFunc;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => CanExecuteFunc?.Invoke(parameter) ?? true;

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
            else
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Uses the bool property as can-execute and re-asks whenever its owner reports it changed.</summary>
        protected void Observe(Expression<Func<bool>> canExecuteExpression)
        {
            var read = canExecuteExpression.Compile();
            CanExecuteFunc = _ => read();
            var (owner, name) = PropertySupport.OwnerAndName(canExecuteExpression);
            // Only the object holding the last property is watched; Prism also follows a chain
            // such as () => Model.IsEnabled and watches the new Model when it is replaced.
            if (owner is INotifyPropertyChanged notifier)
                notifier.PropertyChanged += (_, e) => { if (e.PropertyName == name || string.IsNullOrEmpty(e.PropertyName)) RaiseCanExecuteChanged(); };
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;

        public DelegateCommand(Action executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            if (canExecuteMethod != null) CanExecuteFunc = _ => canExecuteMethod();
        }

        public override void Execute(object parameter) => _execute();

        public void Execute() => _execute();

        public bool CanExecute() => CanExecute(null);

        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            Observe(canExecuteExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null) { }

        /// <summary>
        /// A null canExecuteMethod means always executable here; Prism throws ArgumentNullException
        /// for it.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            if (canExecuteMethod != null) CanExecuteFunc = p => canExecuteMethod(Cast(p));
        }

        public override void Execute(object parameter) => _execute(Cast(parameter));

        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => CanExecute((object)parameter);

        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            Observe(canExecuteExpression);
            return this;
        }

        /// <summary>
        /// Prism's constructor throws for a non-nullable value type T; this stub accepts one, and a
        /// null parameter then gives default(T).
        /// </summary>
        private static T Cast(object parameter) => parameter == null ? default : (T)parameter;
    }
}

namespace Prism.Common
{
    internal static class PropertySupport
    {
        /// <summary>The object and the property name of an expression such as <c>() => this.IsViewEnabled</c>.</summary>
        public static (object Owner, string Name) OwnerAndName(LambdaExpression expression)
        {
            if (expression.Body is not MemberExpression member)
                throw new ArgumentException("The expression must read a property.", nameof(expression));
            object owner = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            return (owner, member.Member.Name);
        }
    }
}
