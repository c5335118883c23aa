/*
 * Ties commands to view-model state: every StateChanged makes each registered HardCommand raise
 * CanExecuteChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Infrastructure.Bindings
{
    /// <summary>
    /// A view model whose registered commands re-query CanExecute on every state update.
    /// </summary>
    public class CommandViewModel : ValidatableViewModel, ICommandViewModel
    {
        private readonly List<ICommand> _commands = new List<ICommand>();

        public CommandViewModel()
        {
            StateChanged += ( s, e ) => NotifyCommands();
        }

        public void RegisterCommand( ICommand command )
        {
            _commands.Add( command );
        }

        protected void NotifyCommands()
        {
            // Registered commands that are not HardCommands are kept but never notified.
            foreach ( HardCommand command in _commands.OfType<HardCommand>() )
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
