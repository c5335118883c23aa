namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
	using System.Collections.Generic;
	using Garvanex.D2D.Maps;
	using Garvanex.D2D.Maps.ImageMap;

	/// <summary>An image map's scene, kept in the server's Map and its MapItems.</summary>
	public class GarvanexMapData : ImageMapData
	{
		public GarvanexMapData(CentralServer.Map map)
		{
			Map = map;
		}

		public GarvanexMapData(GarvanexMapData other)
			: base(other)
		{
			Map = other.Map;
		}

		public CentralServer.Map Map { get; private set; }

		public override object Clone()
		{
			return new GarvanexMapData(this);
		}

		/// <summary>The map's scene with an item for each record; records of a type that no item shows are left out.</summary>
		public static GarvanexMapData Create(CentralServer.Map map, IEnumerable<CentralServer.MapItem> mapItems)
		{
			var data = new GarvanexMapData(map);
			foreach (var mapItem in mapItems)
			{
				var item = GarvanexMapDataFactory.NewItem((MapItemType)mapItem.Type);
				if (item == null)
					continue;
				item.SceneData = data;
				((IGarvanexMapObject)item).Initialize(data, mapItem);
				data.Items.Add(item);
			}
			return data;
		}
	}

	/// <summary>Makes image map scenes, and items each with a new MapItem record on the scene's map.</summary>
	public class GarvanexMapDataFactory : IMapDataFactory
	{
		public MapData CreateMapData()
		{
			return new GarvanexMapData(new CentralServer.Map { Id = Globals.CurrentSession.ObjectFactory.GetNextId() });
		}

		public MapItem CreateMapItem(MapData data, MapItemType type)
		{
			var scene = (GarvanexMapData)data;
			var item = NewItem(type);
			if (item == null)
				return null;
			item.SceneData = scene;
			((IGarvanexMapObject)item).Initialize(scene, new CentralServer.MapItem
			{
				Id = Globals.CurrentSession.ObjectFactory.GetNextId(),
				Type = (int)type,
				ResourceId = scene.Map.Id
			});
			var camera = item as Camera;
			if (camera != null)
			{
				camera.ViewAngle = 60;
				camera.IsSectorVisible = true;
				camera.RadiusVector = new System.Windows.Vector(scene.Bounds.Width / 10, 0);
			}
			return item;
		}

		internal static MapItem NewItem(MapItemType type)
		{
			switch (type)
			{
				case MapItemType.Camera: return new GarvanexCamera();
				case MapItemType.MapLink: return new GarvanexMapLink();
				case MapItemType.UserButton: return new GarvanexUserButton();
				case MapItemType.SharedLayout: return new GarvanexSharedLayout();
				case MapItemType.Door: return new GarvanexDoor();
				default: return null;
			}
		}
	}
}
