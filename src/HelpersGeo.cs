namespace Garvanex.Shell.Views
{
	using System.Windows;
	using Garvanex.D2D.Maps.GeoMap;

	// A type named Helpers here is what `Helpers.X` inside Garvanex.Shell.Views.* binds to,
	// ahead of the namespace Garvanex.Shell.Helpers.
	public static partial class Helpers
	{
		public static GeoCoordinate PointToGeoCoordinate(this Point point, Rect bounds)
		{
			return GeoProjection.PointToGeoCoordinate(point, bounds);
		}

		public static Point GeoCoordinateToPoint(this GeoCoordinate coordinate, Rect bounds)
		{
			return GeoProjection.GeoCoordinateToPoint(coordinate, bounds);
		}
	}
}
