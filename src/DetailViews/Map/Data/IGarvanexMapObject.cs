namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
	using Garvanex.D2D.Maps.ImageMap;

	/// <summary>An image map's item kept in a server MapItem.</summary>
	public interface IGarvanexMapObject
	{
		/// <summary>
		/// Binds the item to its record: a default title numbered after the items already in data, the title (the
		/// linked resource's name when linked), the look from UIData. False on UIData that can't be read.
		/// </summary>
		bool Initialize(ImageMapData data, CentralServer.MapItem mapItem);

		CentralServer.ICSObject CSObject { get; }

		/// <summary>Writes the item's look into its record's UIData.</summary>
		void UpdateCSObjectUiData(ImageMapData scene);
	}
}
