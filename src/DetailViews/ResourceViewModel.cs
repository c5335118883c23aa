/*
 * Loads one object of type T from the server, hands it to every registered page, and on OK or
 * Apply gathers the edits of all pages into one UpdateRequest. Show is the single loading path: it
 * clears Objects, stores Resource and ObjectResult, runs the virtual Load, then loads each page
 * and resets its changes, so IsChanged starts false. ApplyChanges validates every page, lets each
 * page veto through BeforeCreateUpdateRequest, runs the subclass Save and then each page's Save,
 * and puts the resource first in the request. Each page's StateChanged refreshes this state and is
 * passed on as GarvanexPageViewModelStateChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Data;

namespace Garvanex.Shell.Views.DetailViews
{
    /// <summary>
    /// The view model of an object editor: loads the object from the server into every page, and on OK or
    /// Apply saves every page into one update request that it sends to the server.
    /// </summary>
    public class ResourceViewModel<T> : CommandViewModel, ICSObjectViewModel, IObjectContext where T : class, ICSObject
    {
        /// <summary>
        /// Keyed by page type; adding a page under a key already present replaces the earlier page
        /// in this dictionary.
        /// </summary>
        private readonly Dictionary<PageViewType, IGarvanexPageViewModel> _pages = new Dictionary<PageViewType, IGarvanexPageViewModel>();
        /// <summary>
        /// Cleared on every Show, so it holds only what the pages added during the latest load.
        /// </summary>
        private readonly List<ICSObject> _objects = new List<ICSObject>();

        public ResourceViewModel()
        {
            PageViewModelInfos = new PageViewModelInfos();
            // The dialog closes only when saving succeeded; no reload is needed because the editor
            // is closing.
            OkCommand = new HardCommand( () =>
            {
                if ( ApplyChanges( false ) ) Close( true );
            } );
            CancelCommand = new HardCommand( () => Close( false ) );
            // ApplyChanges(true) reads the object back after saving, so the pages show what the
            // server stored.
            ApplyCommand = new HardCommand( () => ApplyChanges( true ), () => IsChanged );
            RegisterCommand( ApplyCommand );
        }

        public PageViewModelInfos PageViewModelInfos { get; private set; }
        public PageViewType ActiveViewType { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ApplyCommand { get; private set; }
        public ResourceContext Context { get; set; }
        public T Resource { get; private set; }
        public ObjectResult ObjectResult { get; private set; }
        public UpdateRequest UpdateRequest { get; private set; }

        /// <summary>
        /// Objects that the pages edit beside the resource (a server's Policies); the pages add them.
        /// </summary>
        public IList<ICSObject> Objects
        {
            get { return _objects; }
        }

        public CSObjectTypes CsObjectType
        {
            // Resolved from T rather than from Resource, so it works before any object is loaded.
            get { return ServerModelHelpers.GetCsObjectInfo( typeof( T ) ).CsObjectType; }
        }

        public ICsObjectEditor CsObjectEditor
        {
            get { return this; }
        }

        public event EventHandler<PageViewChangedEventArgs> ActiveViewChanged;
        public event EventHandler<GarvanexPageViewModelStateChangedEventArgs> GarvanexPageViewModelStateChanged;
        public event EventHandler<bool> CloseRequested;

        /// <summary>
        /// Adds pages; a page added after the object is loaded is loaded at once.
        /// </summary>
        public void InitializePages( IDictionary<PageViewType, IGarvanexPageViewModel> pages )
        {
            foreach ( var page in pages )
            {
                _pages[page.Key] = page.Value;
                page.Value.SetParent( this );
                page.Value.Initialize();
                // Kept in a local so that the handler's event args name this page.
                IGarvanexPageViewModel pageViewModel = page.Value;
                pageViewModel.StateChanged += ( s, e ) =>
                {
                    UpdateState();
                    EventHandler<GarvanexPageViewModelStateChangedEventArgs> handler = GarvanexPageViewModelStateChanged;
                    if ( handler != null ) handler( this, new GarvanexPageViewModelStateChangedEventArgs( pageViewModel ) );
                };
                // A page added after loading is filled at once; before loading, the next Show
                // fills it.
                if ( Resource != null ) LoadPage( pageViewModel );
            }
        }

        public void CreateObject()
        {
            // A new object gets a fresh id and an empty ObjectResult, and the pages then load it
            // the same way as an object read from the server.
            Show( GetNewItem(), new ObjectResult() );
        }

        /// <summary>
        /// Takes an object or an id, and loads that object as the server holds it now.
        /// </summary>
        public void LoadObject( object @object )
        {
            var request = new ObjectRequestEx();
            // A boxed int is taken as the id; any other argument is cast to ICSObject, so other
            // types throw InvalidCastException.
            request.Ids.Add( @object is int ? (int)@object : ( (ICSObject)@object ).Id );
            // Each page adds what it needs to the same request, so one server call serves all
            // pages.
            foreach ( IGarvanexPageViewModel page in _pages.Values )
            {
                page.FillObjectRequest( request );
            }
            ObjectResult result = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( request ) );
            // Single throws when the result holds no T with the requested id, or more than one.
            Show( result.GetCsObjects<T>().Single( x => x.Id == request.Ids[0] ), result );
        }

        public void ReloadObject()
        {
            // Needs a loaded Resource; it reads the current server copy and discards any unsaved
            // edits.
            LoadObject( Resource.Id );
        }

        private void Show( T resource, ObjectResult result )
        {
            _objects.Clear();
            Resource = resource;
            ObjectResult = result;
            // The subclass Load runs before the pages load, so it can set its own baseline first.
            Load( resource, result );
            foreach ( IGarvanexPageViewModel page in _pages.Values )
            {
                LoadPage( page );
            }
            UpdateState();
        }

        private void LoadPage( IGarvanexPageViewModel page )
        {
            var objectPage = page as ICSObjectPageViewModel;
            if ( objectPage != null ) objectPage.Load( Resource, ObjectResult );
            // Resetting after loading makes the loaded values the baseline for IsChanged.
            page.ResetChanges();
        }

        protected virtual T GetNewItem()
        {
            // T needs a public parameterless constructor and must derive from CSObject, or the
            // cast on the next line fails.
            var item = (T)Activator.CreateInstance( typeof( T ) );
            ( (CSObject)(object)item ).Id = Globals.CurrentSession.ObjectFactory.GetNextId();
            return item;
        }

        protected virtual void Load( T resource, ObjectResult response )
        {
        }

        protected virtual void Save( T resource, UpdateRequest request )
        {
        }

        public override bool IsChanged
        {
            get { return base.IsChanged || _pages.Values.Any( x => x.IsChanged ); }
        }

        public void AcceptChanges()
        {
            ResetChanges();
        }

        public bool IsValidWithPages
        {
            // The seed is this view model's own Validate, and each page's Validate is called
            // before the && test, so every page validates and shows its errors even after one has
            // failed.
            get { return _pages.Values.Aggregate( Validate(), ( valid, x ) => x.Validate() && valid ); }
        }

        /// <summary>
        /// Nothing is written while a page is invalid. reload reads the object back from the server.
        /// </summary>
        public bool ApplyChanges( bool reload )
        {
            // Because || and Any short-circuit, BeforeCreateUpdateRequest runs only when all pages
            // are valid, and it stops at the first page that returns false.
            if ( !IsValidWithPages || _pages.Values.Any( x => !x.BeforeCreateUpdateRequest() ) )
            {
                foreach ( var page in _pages )
                {
                    // Each invalid page is activated in turn, so the last invalid page in
                    // dictionary order is the one left showing.
                    if ( !page.Value.IsValid ) Activate( page.Key );
                    page.Value.RaiseValidationError();
                }
                return false;
            }
            UpdateRequest = new UpdateRequest();
            Save( Resource, UpdateRequest );
            foreach ( ICSObjectPageViewModel page in _pages.Values.OfType<ICSObjectPageViewModel>() )
            {
                page.Save( Resource, UpdateRequest );
            }
            // The resource is inserted at index 0 after the pages have added their objects, so it
            // leads the request.
            UpdateRequest.UpdateRequestObjects.Insert( 0, new UpdateRequestObject( Resource ) );
            // The server returns a map from the ids that were sent to the ids it stored. For
            // example, a new object sent as 7 and stored as 1042 takes id 1042, so the reload
            // below finds it.
            IDictionary<int, int> ids = Globals.CurrentSession.DataManager.Do( x => x.Update( UpdateRequest ) );
            int id;
            if ( ids.TryGetValue( Resource.Id, out id ) )
            {
                ( (CSObject)(object)Resource ).Id = id;
            }
            if ( reload )
            {
                ReloadObject();
            }
            else
            {
                // Without a reload, the current values become the baseline and Apply is disabled
                // again.
                ResetChanges();
                foreach ( IGarvanexPageViewModel page in _pages.Values ) page.ResetChanges();
            }
            return true;
        }

        /// <summary>
        /// Has the dialog show the page.
        /// </summary>
        private void Activate( PageViewType pageViewType )
        {
            // Set before the event fires, so handlers can read the page to show.
            ActiveViewType = pageViewType;
            EventHandler<PageViewChangedEventArgs> handler = ActiveViewChanged;
            if ( handler != null ) handler( this, new PageViewChangedEventArgs( pageViewType ) );
        }

        public string GetDisplayName()
        {
            // The first page that is an ITitleProvider supplies the title; after that this view
            // model, if it is one; otherwise the generic name of the object kind.
            var titled = _pages.Values.OfType<ITitleProvider>().FirstOrDefault() ?? this as ITitleProvider;
            return titled != null ? titled.Title : ServerModelHelpers.GetCsObjectName( CsObjectType );
        }

        private void Close( bool applied )
        {
            EventHandler<bool> handler = CloseRequested;
            // applied is true only from OK after a successful save; Cancel passes false.
            if ( handler != null ) handler( this, applied );
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
