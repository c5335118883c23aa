// Stand-in for the renderer Garvanex.D2D: the items placed on a map, with their appearance as XML UI data.
using System;
using System.Globalization;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Clt.DomainResources;

namespace Garvanex.D2D.Maps
{
	public abstract class MapItem : ICloneable, IUiPropertiesProvider
	{
		protected MapItem()
		{
		}

		protected MapItem(MapItem other)
		{
			Title = other.Title;
			TitleColor = other.TitleColor;
			Location = other.Location;
			SceneData = other.SceneData;
		}

		public string Title { get; set; }

		public SharpDX.Color? TitleColor { get; set; }

		/// <summary>In scene units, within SceneData.Bounds.</summary>
		public Point Location { get; set; }

		public MapData SceneData { get; set; }

		public abstract object Clone();

		protected virtual IUiProperties CreateUiProperties()
		{
			return null;
		}

		IUiProperties IUiPropertiesProvider.GetUiProperties(object context)
		{
			return CreateUiProperties();
		}

		/// <summary>The item's appearance (not its title or link) as XML.</summary>
		public string GetUiData(MapData scene)
		{
			var data = new XElement("UiData");
			WriteUiData(data);
			return data.ToString(SaveOptions.DisableFormatting);
		}

		/// <summary>Applies what GetUiData wrote; false when the text can't be read.</summary>
		public bool SetUiData(MapData data, string uiData)
		{
			try
			{
				var element = XElement.Parse(uiData);
				if (element.Name != "UiData")
					return false;
				ReadUiData(element);
				return true;
			}
			catch (Exception e) when (e is XmlException || e is FormatException || e is OverflowException)
			{
				return false;
			}
		}

		protected virtual void WriteUiData(XElement data)
		{
			data.SetAttributeValue("X", Location.X);
			data.SetAttributeValue("Y", Location.Y);
			data.SetAttributeValue("TitleColor", ToText(TitleColor));
		}

		protected virtual void ReadUiData(XElement data)
		{
			Location = new Point((double?)data.Attribute("X") ?? Location.X, (double?)data.Attribute("Y") ?? Location.Y);
			TitleColor = ReadColor(data, "TitleColor");
		}

		/// <summary>AARRGGBB in hex; null for none.</summary>
		protected static string ToText(SharpDX.Color? color)
		{
			return color?.ToBgra().ToString("X8");
		}

		protected static SharpDX.Color? ReadColor(XElement data, string name)
		{
			var text = (string)data.Attribute(name);
			if (text == null)
				return null;
			return SharpDX.Color.FromBgra(int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}
	}

	public abstract class MapIconItem : MapItem
	{
		protected MapIconItem()
		{
		}

		protected MapIconItem(MapIconItem other)
			: base(other)
		{
			IconId = other.IconId;
			IconColor = other.IconColor;
		}

		/// <summary>A UiGlobals.BitmapCache key; null for the built-in icon of the item's type.</summary>
		public string IconId { get; set; }

		public SharpDX.Color? IconColor { get; set; }

		protected override void WriteUiData(XElement data)
		{
			base.WriteUiData(data);
			data.SetAttributeValue("IconId", IconId);
			data.SetAttributeValue("IconColor", ToText(IconColor));
		}

		protected override void ReadUiData(XElement data)
		{
			base.ReadUiData(data);
			IconId = (string)data.Attribute("IconId");
			IconColor = ReadColor(data, "IconColor");
		}
	}

	public class Camera : MapIconItem
	{
		private Vector _radiusVector;

		public Camera()
		{
		}

		public Camera(Camera other)
			: base(other)
		{
			Angle = other.Angle;
			ViewAngle = other.ViewAngle;
			_radiusVector = other._radiusVector;
			IsIconRotatable = other.IsIconRotatable;
			IsSectorVisible = other.IsSectorVisible;
			IsLocationTrackacble = other.IsLocationTrackacble;
		}

		/// <summary>Direction of view, in degrees.</summary>
		public double Angle { get; set; }

		/// <summary>Width of the view sector, in degrees.</summary>
		public double ViewAngle { get; set; }

		/// <summary>Reach of the view sector, in scene units; CheckRadiusVector may limit it.</summary>
		public Vector RadiusVector
		{
			get { return _radiusVector; }
			set
			{
				CheckRadiusVector(ref value);
				_radiusVector = value;
			}
		}

		public bool IsIconRotatable { get; set; }

		public bool IsSectorVisible { get; set; }

		/// <summary>Kept by the server's MapItem.Trackable, so not part of the UI data.</summary>
		public bool IsLocationTrackacble { get; set; }

		protected virtual void CheckRadiusVector(ref Vector vector)
		{
		}

		public override object Clone()
		{
			return new Camera(this);
		}

		protected override void WriteUiData(XElement data)
		{
			base.WriteUiData(data);
			data.SetAttributeValue("Angle", Angle);
			data.SetAttributeValue("ViewAngle", ViewAngle);
			data.SetAttributeValue("RadiusX", RadiusVector.X);
			data.SetAttributeValue("RadiusY", RadiusVector.Y);
			data.SetAttributeValue("IconRotatable", IsIconRotatable);
			data.SetAttributeValue("SectorVisible", IsSectorVisible);
		}

		protected override void ReadUiData(XElement data)
		{
			base.ReadUiData(data);
			Angle = (double?)data.Attribute("Angle") ?? Angle;
			ViewAngle = (double?)data.Attribute("ViewAngle") ?? ViewAngle;
			RadiusVector = new Vector((double?)data.Attribute("RadiusX") ?? RadiusVector.X, (double?)data.Attribute("RadiusY") ?? RadiusVector.Y);
			IsIconRotatable = (bool?)data.Attribute("IconRotatable") ?? IsIconRotatable;
			IsSectorVisible = (bool?)data.Attribute("SectorVisible") ?? IsSectorVisible;
		}
	}

	/// <summary>One icon of a door state: a bitmap key and an optional tint.</summary>
	public class BitmapInfo
	{
		public BitmapInfo(string id, SharpDX.Color? color)
		{
			Id = id;
			Color = color;
		}

		/// <summary>A UiGlobals.BitmapCache key; null for the slot's default.</summary>
		public string Id { get; }

		public string BitmapId
		{
			get { return Id; }
		}

		public SharpDX.Color? Color { get; }
	}

	/// <summary>Shows one of six icons by its lock and open state.</summary>
	public class Door : MapItem
	{
		/// <summary>Built-in icons of the slots 1..6: open, closed, locked, unlocked, door unknown, lock unknown.</summary>
		protected static readonly BitmapInfo[] DefaultBitmapInfos =
		{
			null, new BitmapInfo("_101", null), new BitmapInfo("_102", null), new BitmapInfo("_103", null),
			new BitmapInfo("_104", null), new BitmapInfo("_105", null), new BitmapInfo("_106", null),
		};

		private readonly BitmapInfo[] _bitmapInfos = new BitmapInfo[7];

		public Door()
		{
			for (int i = 1; i < 7; i++)
				_bitmapInfos[i] = new BitmapInfo(null, null);
		}

		public Door(Door other)
			: base(other)
		{
			LockState = other.LockState;
			DoorState = other.DoorState;
			other._bitmapInfos.CopyTo(_bitmapInfos, 0);
		}

		public DoorLockStates LockState { get; set; }

		public DoorOpenStates DoorState { get; set; }

		public BitmapInfo BitmapInfo1 { get { return _bitmapInfos[1]; } set { _bitmapInfos[1] = value; } }

		public BitmapInfo BitmapInfo2 { get { return _bitmapInfos[2]; } set { _bitmapInfos[2] = value; } }

		public BitmapInfo BitmapInfo3 { get { return _bitmapInfos[3]; } set { _bitmapInfos[3] = value; } }

		public BitmapInfo BitmapInfo4 { get { return _bitmapInfos[4]; } set { _bitmapInfos[4] = value; } }

		public BitmapInfo BitmapInfo5 { get { return _bitmapInfos[5]; } set { _bitmapInfos[5] = value; } }

		public BitmapInfo BitmapInfo6 { get { return _bitmapInfos[6]; } set { _bitmapInfos[6] = value; } }

		public override object Clone()
		{
			return new Door(this);
		}

		protected override void WriteUiData(XElement data)
		{
			base.WriteUiData(data);
			for (int i = 1; i < 7; i++)
			{
				data.SetAttributeValue("Bitmap" + i, _bitmapInfos[i].Id);
				data.SetAttributeValue("Bitmap" + i + "Color", ToText(_bitmapInfos[i].Color));
			}
		}

		protected override void ReadUiData(XElement data)
		{
			base.ReadUiData(data);
			for (int i = 1; i < 7; i++)
				_bitmapInfos[i] = new BitmapInfo((string)data.Attribute("Bitmap" + i), ReadColor(data, "Bitmap" + i + "Color"));
		}
	}

	public class MapLink : MapIconItem
	{
		public MapLink()
		{
		}

		public MapLink(MapLink other)
			: base(other)
		{
		}

		public override object Clone()
		{
			return new MapLink(this);
		}
	}

	public class UserButton : MapIconItem
	{
		public UserButton()
		{
		}

		public UserButton(UserButton other)
			: base(other)
		{
		}

		public override object Clone()
		{
			return new UserButton(this);
		}
	}

	public class SharedLayout : MapIconItem
	{
		public SharedLayout()
		{
		}

		public SharedLayout(SharedLayout other)
			: base(other)
		{
		}

		public override object Clone()
		{
			return new SharedLayout(this);
		}
	}
}
