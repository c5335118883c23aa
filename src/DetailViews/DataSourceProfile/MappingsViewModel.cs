/*
 * Wraps each rule of a data-source profile in a table item on Load, and on Save writes the items'
 * rules back, in table order, as the profile's Rules. Changed state and resetting are handled by
 * the table, and its state changes refresh the page's state.
 */
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Bindings;

namespace Garvanex.Shell.Views.DetailViews.DataSourceProfile
{
    public class MappingsTableItem
    {
        public MappingsTableItem( PosConfigRule rule )
        {
            RuleEditor = rule;
        }

        /// <summary>
        /// This is the profile's rule object itself, so editing its Value changes that rule even
        /// before Save.
        /// </summary>
        public PosConfigRule RuleEditor { get; private set; }
    }

    /// <summary>
    /// The mappings page: the profile's rules as table rows; the rows that remain are saved back as its rules.
    /// </summary>
    public class MappingsViewModel : GarvanexPageViewModel, ICSObjectPageViewModel
    {
        public MappingsViewModel()
        {
            Table = new MappingsTableViewModel( this );
            Table.StateChanged += ( s, e ) => UpdateState();
            RegisterCommand( Table.CreateCommand );
            RegisterCommand( Table.DeleteCommand );
            RegisterGetIsChangedDelegate( () => Table.IsChanged );
            RegisterResetChangesDelegate( Table.ResetChanges );
        }

        public MappingsTableViewModel Table { get; private set; }

        public void Load( ICSObject resource, ObjectResult response )
        {
            ( (UiBindingList<MappingsTableItem>)Table.Items ).Reset( ( (CentralServer.DataSourceProfile)resource ).Rules.Select( x => new MappingsTableItem( x ) ) );
        }

        public void Save( ICSObject resource, UpdateRequest request )
        {
            ( (CentralServer.DataSourceProfile)resource ).Rules = Table.Items.Select( x => x.RuleEditor ).ToList();
        }
    }
}
