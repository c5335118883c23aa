/*
 * Builds the geo map editor: the details page is replaced by a map detail page, and MapEditorView
 * adds the map editing pages, using a geo map data factory and a GeoMapViewModel. GeoMapViewModel
 * builds its scene from the map and its items. On save, the scene writes itself into its server
 * object, and then every item does the same.
 */
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.D2D.Maps;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.GeoMap.Data;
using Garvanex.Shell.Views.DetailViews.Map;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.GeoMap
{
    /// <summary>
    /// The editor of a geo map: its title and organization, and its items.
    /// </summary>
    public class GeoMapView : ResourceView<CentralServer.GeoMap>
    {
        public GeoMapView()
        {
            ViewInfos[PageViewType.Details] = new ViewInfo
            {
                Text = Resources.MailServerView_Text,
                Image = ImageHelper.GetImage16( ImageType.SettingsWithCircle ),
                Activator = () => new MapDetailView { ViewModel = new MapDetailViewModel() }
            };
            MapEditorView.AddTo( this, ( (ResourceViewModel<CentralServer.GeoMap>)ViewModel ).PageViewModelInfos, new GarvanexGeoMapDataFactory(),
                                 () => new GeoMapViewModel() );
        }
    }

    public class GeoMapViewModel : MapEditorViewModel
    {
        protected override MapData CreateScene( ICSObject map, IEnumerable<CentralServer.MapItem> items )
        {
            return GarvanexGeoGeoMapData.Create( new GarvanexGeoMapDataFactory(), (CentralServer.GeoMap)map, items );
        }

        protected override IEnumerable<ICSObject> SaveScene()
        {
            var scene = (GarvanexGeoGeoMapData)Scene;
            scene.UpdateCsObject( scene );
            // Every scene item must implement IGarvanexGeoMapObject for this cast, and the
            // returned list holds the items' objects, not the map's. ToList runs each item's
            // update now rather than on some later enumeration.
            return scene.Items.Cast<IGarvanexGeoMapObject>().Select( x =>
            {
                x.UpdateCsObject( scene );
                return x.CsObject;
            } ).ToList();
        }
    }
}
