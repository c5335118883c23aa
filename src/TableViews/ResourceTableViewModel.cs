/*
 * Lists the server's editable objects of one or more kinds. Each Resource is wrapped in a
 * ResourceTableItem that works out its kind name once. The view model turns the kinds into
 * filters, New actions and search texts. GetData fetches objects through the session's
 * DataManager. Opening a row or choosing a New action goes through Edit, which opens the object
 * editor and then refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.Data;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Data;
using Garvanex.Shell.Views.DetailViews;

namespace Garvanex.Shell.Views.TableViews
{
    public class ResourceTableItem : ITableItem
    {
        public ResourceTableItem( Resource resource )
        {
            Resource = resource;
            // The kind and its display name are worked out once per row, because filters and the
            // search read them for every row.
            CsObjectType = resource.Type.ToCSObjectTypes();
            Kind = new CsObjectInfo( CsObjectType ).Name;
        }

        public Resource Resource { get; private set; }
        public CSObjectTypes CsObjectType { get; private set; }
        public string Kind { get; private set; }

        public string Title
        {
            get { return Resource.Title; }
        }

        public bool IsSelected { get; set; }
        public bool IsVisible { get; set; }
    }

    /// <summary>
    /// Lists the server's objects of the given kinds, with a filter for each kind where there are several. Its
    /// actions create an object of each kind that may be created; opening a row edits it.
    /// </summary>
    public class ResourceTableViewModel : TableViewModel<ResourceTableItem>
    {
        private readonly CSObjectTypes[] _types;

        public ResourceTableViewModel( params CSObjectTypes[] types )
        {
            _types = types;
            // With a single kind there is no filter at all, since one filter would always match
            // every row.
            foreach ( CSObjectTypes type in types.Length > 1 ? types : new CSObjectTypes[0] )
            {
                Filters.Add( new TableFilter<ResourceTableItem>( new CsObjectInfo( type ).Name, x => x.CsObjectType == type ) );
            }
            // A kind gets a New action only when creation is allowed and a default editor view is
            // known. A kind without an editor view cannot be created from the table.
            foreach ( ServerModelHelpers.CsObjectUiInfo info in types.Select( ServerModelHelpers.GetCsObjectInfo )
                                                                     .Where( x => x.IsNewAllowed && x.DefaultViewType != null ) )
            {
                // A null resource means the editor creates a new object of the view's kind. Each
                // loop pass captures its own info, so each action opens its own editor.
                Actions.Add( new UserAction( () => Edit( info.DefaultViewType, null ) ) { Text = info.NewItemCommandTitle, ActionType = UserActionType.New } );
            }
            Searching += ( s, e ) =>
            {
                e.SearchDelegates.Add( x => ( (ResourceTableItem)x ).Title );
                e.SearchDelegates.Add( x => ( (ResourceTableItem)x ).Kind );
            };
        }

        protected override bool CanExecuteNavigateToItemCommand( object item )
        {
            // Rows whose kind has no default editor view cannot be opened.
            return item is ResourceTableItem && ServerModelHelpers.GetCsObjectInfo( ( (ResourceTableItem)item ).CsObjectType ).DefaultViewType != null;
        }

        protected override void ExecuteNavigateToItemCommand( object item )
        {
            var row = (ResourceTableItem)item;
            Edit( ServerModelHelpers.GetCsObjectInfo( row.CsObjectType ).DefaultViewType, row.Resource );
        }

        /// <summary>
        /// Opens the editor; the table is read again when it closes.
        /// </summary>
        protected virtual void Edit( System.Type viewType, Resource resource )
        {
            ObjectEditorForm.Edit( viewType, resource );
            Refresh();
        }

        protected override IList<ResourceTableItem> GetData()
        {
            // The reply is filtered again to the configured kinds and sorted by title. Each
            // refresh builds new items.
            return Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( _types ) ) )
                          .GetCsObjects<Resource>().Where( x => _types.Contains( x.Type.ToCSObjectTypes() ) )
                          .OrderBy( x => x.Title ).Select( x => new ResourceTableItem( x ) ).ToList();
        }
    }
}
