/*
 * Defines delegate-based commands and helpers that place them on view models. HardCommand wraps an
 * execute action and an optional CanExecute test, and Execute checks that test first. UiCommand
 * adds a Text, and UserAction adds a kind, a default flag and a Tag. SetCommand writes a command
 * into a view-model property through reflection and registers it, so state updates re-query it.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Infrastructure.Bindings.Commands
{
    public interface ICommand
    {
        bool CanExecute( object parameter );
        void Execute( object parameter );
        event EventHandler CanExecuteChanged;
    }

    public class HardCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public HardCommand( Action<object> execute, Func<object, bool> canExecute = null )
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// A null canExecute stays null, so CanExecute is always true.
        /// </summary>
        public HardCommand( Action execute, Func<bool> canExecute = null )
            : this( x => execute(), canExecute == null ? (Func<object, bool>)null : x => canExecute() )
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute( object parameter )
        {
            return _canExecute == null || _canExecute( parameter );
        }

        /// <summary>
        /// Does nothing while CanExecute is false.
        /// </summary>
        public void Execute( object parameter )
        {
            if ( CanExecute( parameter ) )
            {
                _execute( parameter );
            }
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }
    }

    public class UiCommand : HardCommand
    {
        private string _text;

        public UiCommand( Action execute, Func<bool> canExecute = null ) : base( execute, canExecute )
        {
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Changing Text raises CanExecuteChanged so that bound controls refresh their
                // display.
                RaiseCanExecuteChanged();
            }
        }
    }

    public enum UserActionType
    {
        Other,
        ClearSelection,
        New
    }

    public class UserAction : UiCommand
    {
        public UserAction( Action execute, Func<bool> canExecute = null ) : base( execute, canExecute )
        {
        }

        public UserActionType ActionType { get; set; }
        public bool IsDefault { get; set; }
        public object Tag { get; set; }
    }

    public static class CommandHelpers
    {
        /// <summary>
        /// Assigns the command to the view model's property (its setter may be private) and registers it with
        /// the view model, so that state updates re-query it.
        /// </summary>
        public static void SetCommand<TViewModel>( this TViewModel viewModel, Expression<Func<TViewModel, ICommand>> property, ICommand command )
        {
            // The lookup uses the static type TViewModel. An unknown name makes GetProperty return
            // null, and the call then throws NullReferenceException.
            typeof( TViewModel ).GetProperty( ReflectionHelpers.GetPropertyName( property ), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )
                                .SetValue( viewModel, command, null );
            // A view model that is not a CommandViewModel only gets the property assigned.
            var commandViewModel = viewModel as CommandViewModel;
            if ( commandViewModel != null )
            {
                commandViewModel.RegisterCommand( command );
            }
        }

        public static TCommand ApplyTo<TCommand, TViewModel>( this TCommand command, TViewModel viewModel, Expression<Func<TViewModel, ICommand>> property )
            where TCommand : ICommand
        {
            viewModel.SetCommand( property, command );
            return command;
        }
    }
}
