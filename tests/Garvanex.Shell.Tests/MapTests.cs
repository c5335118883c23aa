/*
 * Tests the map scenes and the map editor views: the flat map built by GarvanexMapDataFactory and
 * GarvanexMapData, and the geographic one built by GarvanexGeoMapDataFactory and
 * GarvanexGeoGeoMapData. Unit-level facts build scenes and items directly and reach their
 * property-grid objects through Ui, checking default titles, the round trip of an item's look
 * through UIData and the server, icon fallbacks, geo home and lock state and linked resources. The
 * view-level facts open editors through Open, change the details or map page, apply, and reopen a
 * fresh view to read back what the server kept.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.UserControls;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.GeoMap;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.GeoMap;
using Garvanex.Shell.Views.DetailViews.GeoMap.Data;
using Garvanex.Shell.Views.DetailViews.Map;
using Garvanex.Shell.Views.DetailViews.Map.Data;
using Garvanex.Shell.Views.DetailViews.Shared;
using Xunit;
using MapItem = CentralServer.MapItem;

namespace Garvanex.Shell.Tests
{
    public class MapTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts its own server session
        /// through this field.
        /// </summary>
        private readonly CentralServerHost _host = Session.Start();
        private readonly GarvanexMapDataFactory _factory = new GarvanexMapDataFactory();

        private static T Ui<T>( object item )
        {
            // Fetches the property-grid object of a scene item with a null context and casts it to
            // the expected UI type; an item that does not provide one fails the cast.
            return (T)( (IUiPropertiesProvider)item ).GetUiProperties( null );
        }

        [Fact]
        public void Create_NumbersDefaultTitlesByKindAndShowsLinkedNames()
        {
            int channel = _host.Add( new DeviceChannel { Title = "Gate" } );
            // Worked case: titles are numbered per kind in record order, so the third record,
            // linked to "Gate", shows the channel's title yet still counts as camera 2, making the
            // fifth "Camera 3"; type 99 is dropped from the scene.
            var records = new[] { MapItemType.Camera, MapItemType.Door, MapItemType.Camera, (MapItemType)99, MapItemType.Camera }
                .Select( x => new MapItem { Type = (int)x } ).ToList();
            records[2].LinkedResourceId = channel;

            var scene = GarvanexMapData.Create( new CentralServer.Map(), records );

            Assert.Equal( new[] { "Camera 1", "Door 1", "Gate", "Camera 3" }, scene.Items.Select( x => x.Title ) );
        }

        [Fact]
        public void SavedItems_ComeBackFromTheServerWithTheirLook()
        {
            var scene = (GarvanexMapData)_factory.CreateMapData();
            scene.Map.Title = "Plan";
            // The camera's look is set through its UI properties and its position directly on the
            // item.
            var camera = (GarvanexCamera)_factory.CreateMapItem( scene, MapItemType.Camera );
            scene.Items.Add( camera );
            var ui = Ui<GarvanexCamera.GarvanexCameraUiProperties>( camera );
            ui.TitleColor = Color.Red;
            ui.IsIconRotatable = true;
            camera.Location = new System.Windows.Point( 10, 20 );
            var request = new UpdateRequest();
            request.UpdateRequestObjects.Add( new UpdateRequestObject( scene.Map ) );
            // Each item first writes its UI state into its record, then every item record joins
            // the map in one update request, the map first.
            foreach ( IGarvanexMapObject item in scene.Items )
            {
                item.UpdateCSObjectUiData( scene );
                request.UpdateRequestObjects.Add( new UpdateRequestObject( item.CSObject ) );
            }

            var session = Globals.CurrentSession.DataManager.AdminSession;
            var load = new ObjectRequestEx();
            // The update result, looked up by the map's id as sent, gives the id it was stored
            // under; loading that id brings back the map and its item records.
            load.Ids.Add( session.Update( request )[scene.Map.Id] );
            var result = session.GetObjects( load );
            var loaded = (GarvanexCamera)GarvanexMapData.Create( result.GetCsObjects<CentralServer.Map>().Single(), result.GetCsObjects<MapItem>() ).Items.Single();

            // Colours are compared through ToArgb because a named Color.Red is not Equal to the
            // same value rebuilt from ARGB components.
            Assert.Equal( Color.Red.ToArgb(), Ui<GarvanexCamera.GarvanexCameraUiProperties>( loaded ).TitleColor.ToArgb() );
            Assert.True( loaded.IsIconRotatable );
            Assert.Equal( new System.Windows.Point( 10, 20 ), loaded.Location );
        }

        [Fact]
        public void Initialize_RejectsUnreadableUiData()
        {
            var scene = (GarvanexMapData)_factory.CreateMapData();

            // A truncated UIData document makes Initialize return false instead of yielding an
            // item.
            Assert.False( new GarvanexDoor().Initialize( scene, new MapItem { UIData = "<UiData" } ) );
        }

        [Fact]
        public void DoorStateIcons_FallBackToDefaultsAndEmptyColourIsNone()
        {
            var door = (GarvanexDoor)_factory.CreateMapItem( _factory.CreateMapData(), MapItemType.Door );
            // Slot 2 names an icon absent from BitmapCache, slot 3 one added below, and slot 1 is
            // left unset.
            door.BitmapInfo2 = new BitmapInfo( "gone", SharpDX.Color.Red );
            door.BitmapInfo3 = new BitmapInfo( "mine", null );
            Globals.BitmapCache["mine"] = new Bitmap( 16, 16 );
            try
            {
                // Absent or unset icons show their slot's default id while a cached one shows as
                // is; the cache is global, hence the removal in the finally.
                var ui = Ui<GarvanexDoor.GarvanexDoorUiProperties>( door );

                Assert.Equal( "_101", ui.BitmapInfoUiProperties1.IconId );
                Assert.Equal( "_102", ui.BitmapInfoUiProperties2.IconId );
                Assert.Equal( "mine", ui.BitmapInfoUiProperties3.IconId );
                // Clearing the colour with Color.Empty stores a null colour, and the write also
                // stores the shown default id in place of the absent one.
                ui.BitmapInfoUiProperties2.IconColor = Color.Empty;
                Assert.Null( door.BitmapInfo2.Color );
                Assert.Equal( "_102", door.BitmapInfo2.Id );
            }
            finally
            {
                Globals.BitmapCache.Remove( "mine" );
            }
        }

        [Fact]
        public void IconId_FallsBackToTheBuiltInOneAndChoosingItStoresNone()
        {
            var camera = (GarvanexCamera)_factory.CreateMapItem( _factory.CreateMapData(), MapItemType.Camera );
            // An IconId absent from the cache shows as the built-in id, and choosing the built-in
            // one stores null rather than its id.
            camera.IconId = "gone";
            var ui = Ui<GarvanexCamera.GarvanexCameraUiProperties>( camera );

            Assert.Equal( "_9", ui.IconId );
            ui.IconId = "_9";
            Assert.Null( camera.IconId );
        }

        [Fact]
        public void GeoMapData_KeepsHomeAndLockInUiDataAndDefaultsOnUnreadableData()
        {
            var map = new GeoMap();
            var data = new GarvanexGeoGeoMapData( map ) { HomePosition = new GeoCoordinate( 55.75, 37.62 ), LockPosition = true };
            // Writes home and lock into the GeoMap record, so a second scene built on that record
            // reads them back; unreadable UIData leaves the defaults.
            data.UpdateCsObject( data );

            var loaded = new GarvanexGeoGeoMapData( map );
            var broken = new GarvanexGeoGeoMapData( new GeoMap { UIData = "garbage" } );

            Assert.Equal( new GeoCoordinate( 55.75, 37.62 ), loaded.HomePosition );
            Assert.True( loaded.LockPosition );
            Assert.Equal( default( GeoCoordinate ), broken.HomePosition );
            Assert.False( broken.LockPosition );
        }

        [Fact]
        public void GeoCreate_SkipsItemTypesTheFactoryDoesNotMake()
        {
            var records = new[] { new MapItem { Type = 99 }, new MapItem { Type = (int)MapItemType.UserButton } };

            // Type 99 is not a kind the geo factory makes, so only the user button becomes a scene
            // item.
            var scene = GarvanexGeoGeoMapData.Create( new GarvanexGeoMapDataFactory(), new GeoMap(), records );

            Assert.IsType<GarvanexGeoUserButton>( scene.Items.Single() );
        }

        [Fact]
        public void GeoFactory_CameraRadiusFollowsTheBounds()
        {
            var factory = new GarvanexGeoMapDataFactory();
            var small = (GeoMapData)factory.CreateMapData();
            var large = (GeoMapData)factory.CreateMapData();
            large.Bounds = new Rect( 0, 0, 1024, 1024 );

            // Both the default bounds and a 1024 square start cameras at radius 707.1; after
            // setting 0 and then 100 the radius reads 100.
            foreach ( var scene in new[] { small, large } )
            {
                var camera = factory.CreateMapItem( scene, MapItemType.Camera );
                var ui = Ui<GarvanexGeoCamera.GarvanexGeoCameraUiProperties>( camera );
                Assert.Equal( 707.1, ui.Radius );
                ui.Radius = 0;
                ui.Radius = 100;
                Assert.Equal( 100, ui.Radius );
            }
        }

        [Fact]
        public void LinkedResourceChosenInTheGrid_AnnouncesTheNewTitle()
        {
            int channel = _host.Add( new DeviceChannel { Title = "Gate" } );
            // Every item type from both factories: the linked-resource property sits on a
            // different UI class per kind, so it is set by reflection. One Updated event must
            // follow and the title must become the channel's; the type is part of the compared
            // array so a failure names the kind.
            foreach ( IMapDataFactory factory in new IMapDataFactory[] { _factory, new GarvanexGeoMapDataFactory() } )
            {
                foreach ( MapItemType type in System.Enum.GetValues( typeof( MapItemType ) ) )
                {
                    var item = factory.CreateMapItem( factory.CreateMapData(), type );
                    var ui = Ui<IUiProperties>( item );
                    int updated = 0;
                    ui.Updated += ( s, e ) => updated++;
                    ui.GetType().GetProperty( "LinkedResourceId" ).SetValue( ui, channel );
                    Assert.Equal( new object[] { type, 1, "Gate" }, new object[] { type, updated, item.Title } );
                }
            }
        }

        [Fact]
        public void GeoMapData_CloneKeepsItsMapRecord()
        {
            var map = new GeoMap { Id = 4 };
            var clone = (GarvanexGeoGeoMapData)new GarvanexGeoGeoMapData( map ) { LockPosition = true }.Clone();

            // The clone keeps the record's id, and its UpdateCsObject writes the lock flag into
            // the same GeoMap that a new scene then reads.
            Assert.Equal( 4, clone.Id );
            clone.UpdateCsObject( clone );
            Assert.True( new GarvanexGeoGeoMapData( map ).LockPosition );
        }

        /// <summary>
        /// Opens the editor on the object (a new one for id 0) in its dialog, as the program does, and shows the page.
        /// </summary>
        private static ResourceViewModel<T> Open<T>( CSGarvanexObjectView view, int id, PageViewType type, out Control page ) where T : Resource
        {
            var editor = (ResourceViewModel<T>)view.ObjectViewModel;
            if ( id == 0 ) editor.CreateObject();
            else editor.LoadObject( id );
            new ObjectEditorForm( view ).Show();
            page = view.ShowPage( type );
            return editor;
        }

        private static IEnumerable<string> Titles( Control page )
        {
            // Titles of the items in the map page's scene, in scene order.
            return ( (MapEditorView)page ).Editor.Scene.Items.Select( x => x.Title );
        }

        [Fact]
        public void MapView_KeepsTheItemsOfANewMap()
        {
            Control page;
            var view = new MapView();
            // The new map gets a title on the details page before the map page is opened and two
            // items are added.
            var editor = Open<CentralServer.Map>( view, 0, PageViewType.Details, out page );
            ( (ResourceDetailViewModel)( (ResourceDetailView)page ).ViewModel ).ViewTitle = "Plan";
            var map = (MapEditorView)view.ShowPage( PageViewType.Map );
            map.Editor.AddItem( MapItemType.Camera );
            map.Editor.AddItem( MapItemType.Door );
            Assert.True( editor.ApplyChanges( false ) );

            // A fresh MapView on the stored id must show both items with their default titles.
            Open<CentralServer.Map>( new MapView(), editor.Resource.Id, PageViewType.Map, out page );

            Assert.Equal( new[] { "Camera 1", "Door 1" }, Titles( page ) );
        }

        [Fact]
        public void GeoMapView_KeepsTitleAndItemsOfANewMap()
        {
            Control page;
            var view = new GeoMapView();
            var editor = Open<GeoMap>( view, 0, PageViewType.Details, out page );
            ( (MapDetailViewModel)( (MapDetailView)page ).ViewModel ).Title = "Harbour";
            var map = (MapEditorView)view.ShowPage( PageViewType.Map );
            map.Editor.AddItem( MapItemType.Camera );
            map.Editor.AddItem( MapItemType.UserButton );
            Assert.True( editor.ApplyChanges( false ) );

            view = new GeoMapView();
            Open<GeoMap>( view, editor.Resource.Id, PageViewType.Details, out page );

            // Reopening in a fresh view shows the saved title in the details page's title box and
            // both items on the map page.
            Assert.Equal( "Harbour", ( (GarvanexTextBox)page.Controls.Find( "_titleDetailedTextbox", true )[0] ).TextEdit.Text );
            Assert.Equal( new[] { "Camera 1", "User button 1" }, Titles( view.ShowPage( PageViewType.Map ) ) );
        }

        [Fact]
        public void MapDetailView_ShowsTheChosenOrganizationAndLocksItOnceSaved()
        {
            int organization = _host.Add( new Organization { Title = "Acme" } );
            Control page;
            var editor = Open<GeoMap>( new GeoMapView(), 0, PageViewType.Details, out page );
            var details = (MapDetailViewModel)( (MapDetailView)page ).ViewModel;
            var box = (GarvanexIconEditBox)page.Controls.Find( "_organizationEdit", true )[0];
            details.Title = "Harbour";
            // Choosing an organization shows its title in the edit box at once; once the map is
            // saved the box is disabled.
            details.OrganizationId.Value = organization;
            Assert.Equal( "Acme", box.GarvanexIconTextEditButton.IconTextEdit.Text );

            Assert.True( editor.ApplyChanges( true ) );

            Assert.False( box.Enabled );
        }

        [Theory]
        [InlineData( -1, 0, true )]
        [InlineData( 5, 0, false )]
        [InlineData( -1, 3, false )]
        public void MapDetails_OrganizationChangesOnlyOnANewMapOutsideAnOrganization( int id, int currentOrganization, bool canChange )
        {
            // The current organization is global session state, set per case: only a new map (id
            // -1) opened outside any organization (0) may change its organization.
            Globals.CurrentSession.CurrentOrganizationId = currentOrganization;
            var page = new MapDetailViewModel();
            page.Load( new GeoMap { Id = id, Title = "Harbour" }, new ObjectResult() );

            Assert.Equal( canChange, page.ChangeOrganizationCommand.CanExecute( null ) );
        }

        [Fact]
        public void MapDetails_EmptyTitleIsInvalid()
        {
            var page = new MapDetailViewModel();
            page.Load( new GeoMap { Id = -1, Title = "Harbour" }, new ObjectResult() );
            Assert.True( page.Validate() );

            // A title of only white space counts as empty.
            page.Title = " ";

            Assert.False( page.Validate() );
            Assert.NotNull( page.GetError( "Title" ) );
        }

        [Fact]
        public void GeoMapView_ReopensAtTheHomePositionSetFromTheCentre()
        {
            int id = _host.Add( new GeoMap { Title = "Harbour" } );
            Control page;
            var editor = Open<GeoMap>( new GeoMapView(), id, PageViewType.Map, out page );
            // The grid's selected object is the map's UI properties; its centre is set and the
            // SetHomePosition button then takes the home position from it.
            MapEditorControl mapEditor = ( (MapEditorView)page ).Editor;
            ( (GarvanexGeoGeoMapData.GarvanexGeoMapUiProperties)mapEditor.Grid.SelectedObject ).Center = new GeoCoordinate( 55.75, 37.62 );
            ( (Button)mapEditor.Controls.Find( "SetHomePosition", true )[0] ).PerformClick();
            Assert.True( editor.ApplyChanges( false ) );

            Open<GeoMap>( new GeoMapView(), id, PageViewType.Map, out page );

            // Reopening centres the scene on the stored home position.
            Assert.Equal( new GeoCoordinate( 55.75, 37.62 ), ( (GeoMapData)( (MapEditorView)page ).Editor.Scene ).CenterCoordinate );
        }

        [Fact]
        public void LinkedResourceRow_ShowsTheTitleAndTakesNoText()
        {
            int channel = _host.Add( new DeviceChannel { Title = "Gate" } );
            Control page;
            Open<CentralServer.Map>( new MapView(), 0, PageViewType.Map, out page );
            MapEditorControl mapEditor = ( (MapEditorView)page ).Editor;
            ( (GarvanexCamera)mapEditor.AddItem( MapItemType.Camera ) ).LinkedResourceId = channel;
            // Walks from the selected row up to the grid root, then searches the root's
            // grandchildren for the row labelled "Linked resource" and selects it.
            GridItem root = mapEditor.Grid.SelectedGridItem;
            while ( root.Parent != null ) root = root.Parent;
            root.GridItems.Cast<GridItem>().SelectMany( x => x.GridItems.Cast<GridItem>() ).Single( x => x.Label == "Linked resource" ).Select();

            // The grid's only text box shows the channel's title and takes no typing.
            TextBoxBase box = UserTests.Descendants( mapEditor.Grid ).OfType<TextBoxBase>().Single();
            Assert.Equal( "Gate", box.Text );
            Assert.True( box.ReadOnly );
        }
    }
}
