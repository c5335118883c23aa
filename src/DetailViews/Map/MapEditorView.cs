using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D.Maps;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.Map
{
    /// <summary>
    /// The map page: the editor control over its view model's scene.
    /// </summary>
    public class MapEditorView : GarvanexXtraView
    {
        public MapEditorView( IMapDataFactory factory )
        {
            // Laid out at a page's size before it is docked: Mono's ListBox fails to select in a list of no height.
            Size = new System.Drawing.Size( 580, 440 );
            Editor = new MapEditorControl( new GarvanexPropertyGrid() ) { Factory = factory, Dock = DockStyle.Fill };
            Controls.Add( Editor );
            Editor.SceneChanged += ( s, e ) => ( (MapEditorViewModel)ViewModel ).SetChanged();
            ViewModelBinding += ( s, e ) =>
                ControlBindings.AddBinding( Editor, x => x.Scene, (MapEditorViewModel)ViewModel, x => x.Scene, DataSourceUpdateMode.Never );
        }

        public MapEditorControl Editor { get; private set; }

        /// <summary>
        /// Adds the map page to the editor.
        /// </summary>
        public static void AddTo( CSGarvanexObjectView view, PageViewModelInfos infos, IMapDataFactory factory, System.Func<MapEditorViewModel> viewModel )
        {
            view.ViewInfos.Add( PageViewType.Map, new ViewInfo
            {
                Text = Resources.MapEditorView_Text,
                Image = ImageHelper.GetImage16( ImageType.Map ),
                Activator = () => new MapEditorView( factory ) { ViewModel = viewModel() }
            } );
            infos.Register( new PageViewModelInfo( PageViewType.Map ) );
        }
    }

    /// <summary>
    /// A map page: the scene built from the map and its items, which Save writes back into the request.
    /// </summary>
    public abstract class MapEditorViewModel : GarvanexPageViewModel, ICSObjectPageViewModel
    {
        private MapData _scene;
        private bool _changed;

        protected MapEditorViewModel()
        {
            RegisterGetIsChangedDelegate( () => _changed );
            RegisterResetChangesDelegate( () => _changed = false );
        }

        public MapData Scene
        {
            get { return _scene; }
            private set { SetField( ref _scene, value ); }
        }

        public void SetChanged()
        {
            _changed = true;
            UpdateState();
        }

        public void Load( ICSObject resource, ObjectResult response )
        {
            Scene = CreateScene( resource, response.GetCsObjects<CentralServer.MapItem>().Where( x => x.ResourceId == resource.Id ) );
        }

        /// <summary>
        /// The map itself is in the request already; its items go beside it.
        /// </summary>
        public void Save( ICSObject resource, UpdateRequest request )
        {
            foreach ( ICSObject item in SaveScene() )
            {
                request.UpdateRequestObjects.Add( new UpdateRequestObject( item ) );
            }
        }

        protected abstract MapData CreateScene( ICSObject map, IEnumerable<CentralServer.MapItem> items );

        /// <summary>
        /// Writes the scene into the map and its items' records; returns the items' records.
        /// </summary>
        protected abstract IEnumerable<ICSObject> SaveScene();
    }
}
