/*
 * Creates new geo map scenes and the items placed on them for the editor. Every new item gets a
 * fresh CentralServer.MapItem record whose Id comes from the session's object factory, whose Type
 * is the item kind as an integer and whose ResourceId is the owning scene's map Id. Each item is
 * then created with SceneData already set, initialized against that record, and given a default
 * title numbered from the items of its kind already in the scene. Item types with no creator yield
 * null, which callers must handle.
 */
namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
    using System;
    using System.Linq;
    using System.Windows;
    using Garvanex.D2D;
    using Garvanex.D2D.Maps;
    using Garvanex.D2D.Maps.GeoMap;

    public class GarvanexGeoMapDataFactory : IMapDataFactory
    {
        public MapData CreateMapData()
        {
            // Each new scene record draws its Id from the session's object factory, the same
            // source used for item record Ids.
            var geoMap = new CentralServer.GeoMap { Id = Globals.CurrentSession.ObjectFactory.GetNextId() };

            return new GarvanexGeoGeoMapData(geoMap);
        }
        public MapItem CreateMapItem(MapData data, MapItemType type)
        {
            // The data must be a GeoMapData or the casts throw; the creators below further require
            // the Garvanex scene type.
            switch (type)
            {
                case MapItemType.Camera: return CreateCamera((GeoMapData)data);
                case MapItemType.MapLink: return CreateMapLink((GeoMapData)data);
                case MapItemType.UserButton: return CreateUserButton((GeoMapData)data);
                case MapItemType.SharedLayout: return CreateSharedLayout((GeoMapData)data);
                case MapItemType.Door: return CreateDoor((GeoMapData)data);
                // An unlisted MapItemType returns null; GarvanexGeoGeoMapData.Create skips those.
                default: return null;
            }
        }

        public Camera CreateCamera(GeoMapData geoMapData)
        {
            // Items need a map scene of the Garvanex type, because its Id becomes the item
            // record's ResourceId.
            if (!(geoMapData is GarvanexGeoGeoMapData)) throw new Exception("Unexpected type");
            var mapItem = CreateMapItem(MapItemType.Camera, ((GarvanexGeoGeoMapData)geoMapData).Id);

            var camera = new GarvanexGeoCamera { SceneData = geoMapData };
            camera.Initialize(geoMapData, mapItem);
            // The new camera is not in the scene yet, so with one camera present the count is 2.
            camera.DefaultTitle = string.Format(Properties.Resources.GarvanexMapFactory_Camera_DefaultTitle_Format, geoMapData.GetAllItems().OfType<Camera>().Count() + 1);
            // Both radius components are half the scene width divided by the same constant; a
            // width equal to that constant gives (0.5, 0.5).
            camera.RadiusVector = new Vector((geoMapData.Bounds.Width / 40075.016685578485) / 2, (geoMapData.Bounds.Width / 40075.016685578485) / 2);
            camera.IsSectorVisible = true;
            camera.ViewAngle = 60;
            return camera;
        }

        /// <summary>
        /// Virtual so a subclass can change how item records are built; ResourceId ties the record
        /// to the scene's map.
        /// </summary>
        protected virtual CentralServer.MapItem CreateMapItem(MapItemType mapItemType, int resourceId)
        {
            return new CentralServer.MapItem
            {
                Id = Globals.CurrentSession.ObjectFactory.GetNextId(),
                Type = (int)mapItemType,
                ResourceId = resourceId
            };
        }

        private Door CreateDoor(GeoMapData geoMapData)
        {
            if (!(geoMapData is GarvanexGeoGeoMapData)) throw new Exception("Unexpected type");
            var mapItem = CreateMapItem(MapItemType.Door, ((GarvanexGeoGeoMapData)geoMapData).Id);

            var door = new GarvanexGeoDoor { SceneData = geoMapData };
            door.Initialize(geoMapData, mapItem);
            door.DefaultTitle = string.Format(Properties.Resources.GarvanexMapFactory_Door_DefaultTitle_Format, geoMapData.GetAllItems().OfType<Door>().Count() + 1);
            return door;
        }

        private MapLink CreateMapLink(GeoMapData geoMapData)
        {
            if (!(geoMapData is GarvanexGeoGeoMapData)) throw new Exception("Unexpected type");
            var mapItem = CreateMapItem(MapItemType.MapLink, ((GarvanexGeoGeoMapData)geoMapData).Id);

            var mapLink = new GarvanexGeoGeoMapLink { SceneData = geoMapData };
            mapLink.Initialize(geoMapData, mapItem);
            // Overwrites the DefaultTitle that Initialize just set; Title was already derived from
            // Initialize's value, so this text only appears once UpdateTitle runs again with no
            // linked resource.
            mapLink.DefaultTitle = string.Format(Properties.Resources.GarvanexMapFactory_MapLink_DefaultTitle_Format, geoMapData.GetAllItems().OfType<MapLink>().Count() + 1);
            return mapLink;
        }

        private SharedLayout CreateSharedLayout(GeoMapData geoMapData)
        {
            if (!(geoMapData is GarvanexGeoGeoMapData)) throw new Exception("Unexpected type");
            var mapItem = CreateMapItem(MapItemType.SharedLayout, ((GarvanexGeoGeoMapData)geoMapData).Id);

            var sharedLayout = new GarvanexGeoSharedLayout { SceneData = geoMapData };
            sharedLayout.Initialize(geoMapData, mapItem);
            sharedLayout.DefaultTitle = string.Format(Properties.Resources.GarvanexMapFactory_SharedLayout_DefaultTitle_Format, geoMapData.GetAllItems().OfType<SharedLayout>().Count() + 1);
            return sharedLayout;
        }

        private UserButton CreateUserButton(GeoMapData geoMapData)
        {
            if (!(geoMapData is GarvanexGeoGeoMapData)) throw new Exception("Unexpected type");
            var mapItem = CreateMapItem(MapItemType.UserButton, ((GarvanexGeoGeoMapData)geoMapData).Id);

            var userButton = new GarvanexGeoUserButton { SceneData = geoMapData };
            userButton.Initialize(geoMapData, mapItem);
            userButton.DefaultTitle = string.Format(Properties.Resources.GarvanexMapFactory_UserButton_DefaultTitle_Format, geoMapData.GetAllItems().OfType<UserButton>().Count() + 1);
            return userButton;
        }
    }
}
