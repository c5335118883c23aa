/*
 * Image-map editing for CentralServer.Map resources. MapView registers the Map page, and
 * MapViewModel builds the scene from the map's item records through GarvanexMapData. On save it
 * turns the scene back into those records.
 */
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.ImageMap;
using Garvanex.Shell.Views.DetailViews.Map.Data;

namespace Garvanex.Shell.Views.DetailViews.Map
{
    /// <summary>
    /// The editor of an image map: its title and its items.
    /// </summary>
    public class MapView : ResourceView<CentralServer.Map>
    {
        public MapView()
        {
            MapEditorView.AddTo( this, ( (ResourceViewModel<CentralServer.Map>)ViewModel ).PageViewModelInfos, new GarvanexMapDataFactory(),
                                 () => new MapViewModel() );
        }
    }

    public class MapViewModel : MapEditorViewModel
    {
        protected override MapData CreateScene( ICSObject map, IEnumerable<CentralServer.MapItem> items )
        {
            return GarvanexMapData.Create( (CentralServer.Map)map, items );
        }

        protected override IEnumerable<ICSObject> SaveScene()
        {
            var scene = (ImageMapData)Scene;
            // Every scene item must implement IGarvanexMapObject, or Cast throws. Each item writes
            // its look into its record's UIData before the record is returned. ToList runs that at
            // once rather than when the caller enumerates.
            return scene.Items.Cast<IGarvanexMapObject>().Select( x =>
            {
                x.UpdateCSObjectUiData( scene );
                return x.CSObject;
            } ).ToList();
        }
    }
}
