namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
	using Garvanex.D2D.Maps.GeoMap;

	/// <summary>A geo map, or one of its items, kept in a server object.</summary>
	public interface IGarvanexGeoMapObject
	{
		/// <summary>Binds an item to its record as IGarvanexMapObject.Initialize does.</summary>
		bool Initialize(GeoMapData data, CentralServer.MapItem mapItem);

		CentralServer.ICSObject CsObject { get; }

		/// <summary>Writes what the server keeps of the object (its look as UIData) into CsObject.</summary>
		void UpdateCsObject(GeoMapData scene);
	}
}
