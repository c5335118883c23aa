/*
 * Holds what a geo map saves, its home position and whether that position is locked, and turns any
 * value into XML text and back with an XmlSerializer built for the type T.
 */
namespace Garvanex.Maps.GeoMap
{
	using Garvanex.D2D.Maps.GeoMap;

	/// <summary>What a geo map keeps in its UIData.</summary>
	public class GeoMapUiData
	{
		public GeoCoordinate HomePosition { get; set; }

		public bool LockPosition { get; set; }
	}
}

namespace Garvanex.Infrastructure.Serialization
{
	using System;
	using System.IO;
	using System.Xml.Serialization;

	public static class XmlSerializationExtensions
	{
		public static string SerializeXml<T>(this T value)
		{
			using (var writer = new StringWriter())
			{
				// The serializer is built for T, the static type, rather than for value's runtime
				// type.
				new XmlSerializer(typeof(T)).Serialize(writer, value);
				return writer.ToString();
			}
		}

		/// <summary>False, not an exception, on text that isn't a T.</summary>
		public static bool TryDeserializeXml<T>(this string xml, out T result)
		{
			try
			{
				using (var reader = new StringReader(xml))
					result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
				return true;
			}
			catch (InvalidOperationException)
			{
				// An out parameter must be set on every path, so a failed read gives default(T).
				result = default(T);
				return false;
			}
		}
	}
}
