// Stand-in for the renderer Garvanex.D2D: a map scene, its item types and the factory that makes its items.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Garvanex.D2D.Maps
{
	/// <summary>Values as stored in the server's MapItem.Type.</summary>
	public enum MapItemType
	{
		Camera = 1,
		MapLink = 2,
		UserButton = 3,
		SharedLayout = 4,
		Door = 5,
	}

	public interface IMapDataFactory
	{
		MapData CreateMapData();

		/// <summary>Null for a type that the factory does not make.</summary>
		MapItem CreateMapItem(MapData data, MapItemType type);
	}

	public abstract class MapData : ICloneable
	{
		protected MapData()
		{
			Bounds = new Rect(0, 0, 1000, 1000);
			Items = new List<MapItem>();
		}

		/// <summary>Clones the items into the copy.</summary>
		protected MapData(MapData other)
			: this()
		{
			Bounds = other.Bounds;
			foreach (var item in other.Items)
			{
				var copy = (MapItem)item.Clone();
				copy.SceneData = this;
				Items.Add(copy);
			}
		}

		/// <summary>The scene's extent in scene units.</summary>
		public Rect Bounds { get; set; }

		public IList<MapItem> Items { get; }

		public IEnumerable<MapItem> GetAllItems()
		{
			return Items;
		}

		public abstract object Clone();
	}
}

namespace Garvanex.D2D.Maps.ImageMap
{
	public class ImageMapData : MapData
	{
		public ImageMapData()
		{
		}

		public ImageMapData(ImageMapData other)
			: base(other)
		{
		}

		public override object Clone()
		{
			return new ImageMapData(this);
		}
	}
}
