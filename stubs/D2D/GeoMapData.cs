// Stand-in for the renderer Garvanex.D2D: the geographic map scene (Web Mercator over the scene bounds).
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Garvanex.D2D.Maps.GeoMap
{
	[TypeConverter(typeof(GeoCoordinateConverter))]
	public struct GeoCoordinate
	{
		public GeoCoordinate(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		/// <summary>Degrees, north positive.</summary>
		public double Latitude { get; set; }

		/// <summary>Degrees, east positive.</summary>
		public double Longitude { get; set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", Latitude, Longitude);
		}
	}

	/// <summary>Edits a coordinate as "latitude, longitude" text or by its parts.</summary>
	public class GeoCoordinateConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var parts = (value as string)?.Split(',');
			if (parts?.Length != 2)
				return base.ConvertFrom(context, culture, value);
			return new GeoCoordinate(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new GeoCoordinate((double)propertyValues["Latitude"], (double)propertyValues["Longitude"]);
		}
	}

	/// <summary>The map tiles' credits.</summary>
	public class Attribution
	{
	}

	public class GeoMapData : MapData
	{
		public GeoMapData()
		{
			// One zoom-0 tile: the width spans the Earth's circumference.
			Bounds = new Rect(0, 0, 256, 256);
		}

		public GeoMapData(GeoMapData other)
			: base(other)
		{
			HomePosition = other.HomePosition;
			LockPosition = other.LockPosition;
			CenterCoordinate = other.CenterCoordinate;
			Attribution = other.Attribution;
		}

		/// <summary>Where the map opens.</summary>
		public GeoCoordinate HomePosition { get; set; }

		/// <summary>Whether the view is kept at HomePosition.</summary>
		public bool LockPosition { get; set; }

		/// <summary>The centre of the current view.</summary>
		public GeoCoordinate CenterCoordinate { get; set; }

		public Attribution Attribution { get; set; }

		public override object Clone()
		{
			return new GeoMapData(this);
		}
	}

	/// <summary>The editor's view of a geo map, opened at its home position; the lock writes through to the scene.</summary>
	public class GeoMapMapEditorController
	{
		private readonly GeoMapData _scene;

		public GeoMapMapEditorController(GeoMapData scene)
		{
			_scene = scene;
			scene.CenterCoordinate = scene.HomePosition;
		}

		public int ZoomLevel { get; set; }

		public bool LockPosition
		{
			get { return _scene.LockPosition; }
			set { _scene.LockPosition = value; }
		}
	}

	/// <summary>Web Mercator between scene points and coordinates.</summary>
	public static class GeoProjection
	{
		private const double MaxLatitude = 85.0511287798;

		public static GeoCoordinate PointToGeoCoordinate(Point point, Rect bounds)
		{
			double x = (point.X - bounds.X) / bounds.Width, y = (point.Y - bounds.Y) / bounds.Height;
			return new GeoCoordinate(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI, x * 360 - 180);
		}

		public static Point GeoCoordinateToPoint(GeoCoordinate coordinate, Rect bounds)
		{
			double latitude = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, coordinate.Latitude)) * Math.PI / 180;
			double y = (1 - Math.Log(Math.Tan(latitude) + 1 / Math.Cos(latitude)) / Math.PI) / 2;
			return new Point(bounds.X + (coordinate.Longitude + 180) / 360 * bounds.Width, bounds.Y + y * bounds.Height);
		}
	}
}
