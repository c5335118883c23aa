/*
 * Places a camera on an image map and ties it to a CentralServer.MapItem. Initialize stores the
 * item, gives the camera a numbered default title and restores its layout from the item's UIData,
 * while UpdateCSObjectUiData writes the current layout back. The title follows the item's linked
 * resource when one is set and falls back to the default title otherwise. The nested
 * GarvanexCameraUiProperties class exposes the camera to a property grid, converting between
 * nullable SharpDX colours and System.Drawing colours and hiding the built-in camera icon behind a
 * fixed id.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.CompilerServices;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.ImageMap;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.EntityImage;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Map.Editors;
using DevExpress.XtraEditors.Repository;
using SharpDX;
using Color = System.Drawing.Color;

namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
	public class GarvanexCamera : Garvanex.D2D.Maps.Camera, IGarvanexMapObject
	{
		/// <summary>
		/// The numbered fallback title set by Initialize, shown while no resource is linked.
		/// </summary>
		public string DefaultTitle { get; set; }

		public int LinkedResourceId
		{
			get
			{
				return this.MapItem.LinkedResourceId;
			}
			// Writes through to MapItem and then refreshes the title, so MapItem must already be
			// set.
			set
			{
				this.MapItem.LinkedResourceId = value;
				this.UpdateTitle();
			}
		}

		public CentralServer.MapItem MapItem { get; private set; }

		public GarvanexCamera()
		{
		}

		/// <summary>
		/// Copies the two members defined here; the base constructor copies the rest. Clone uses
		/// this constructor.
		/// </summary>
		public GarvanexCamera(GarvanexCamera other) : base(other)
		{
			this.DefaultTitle = other.DefaultTitle;
			this.MapItem = other.MapItem;
		}

		public bool Initialize(Garvanex.D2D.Maps.ImageMap.ImageMapData data, CentralServer.MapItem mapItem)
		{
			this.MapItem = mapItem;
			// The number comes from counting the Camera items already in the map data: with two
			// present, the default title gets 3.
			Int32 number = data.GetAllItems().OfType<Garvanex.D2D.Maps.Camera>().Count() + 1;
			DefaultTitle = string.Format(Resources.GarvanexMapData_Camera_DefaultTitle_Format, number);
			UpdateTitle();
			// Blank UIData leaves the layout as it is and counts as success; otherwise the result
			// of SetUiData decides.
			if (string.IsNullOrWhiteSpace(mapItem.UIData))
			{
				return true;
			}
			else
			{
				if (SetUiData(data, mapItem.UIData))
				{
					return true;	
				}
				else
				{
					return false;
				}
			}
		}

		protected override IUiProperties CreateUiProperties()
		{
			return new GarvanexCamera.GarvanexCameraUiProperties(this);
		}

		public CentralServer.ICSObject CSObject
		{
			get { return MapItem; }
		}

		public void UpdateCSObjectUiData(ImageMapData scene)
		{
			// The counterpart of SetUiData in Initialize; MapItem must already be set.
			MapItem.UIData = GetUiData(scene);
		}

		public override object Clone()
		{
			return new GarvanexCamera(this);
		}

		private void UpdateTitle()
		{
			// A linked resource id of 0 means none, so the default title is shown; any other id is
			// formatted as a resource display name.
			base.Title = (this.MapItem.LinkedResourceId != 0 ? this.MapItem.LinkedResourceId.FormatWith(Globals.Formatters.ResourceDisplayNameFormatter, null) : this.DefaultTitle);
		}

		public class GarvanexCameraUiProperties : UiProperties<GarvanexCamera>
		{
			/// <summary>
			/// This property has no setter, so the grid shows the angle but cannot edit it here;
			/// Radius, Title and ViewAngle behave the same way.
			/// </summary>
			[UsedImplicitly]
			[Display(Name = "GarvanexCameraUiProperties_RotationAngle", ResourceType = typeof(Resources), Order = 5)]
			[Category("Appearance")]
			public double Angle
			{
				get
				{
					return base.Owner.Angle;
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexUiProperties_IconColor", ResourceType = typeof(Resources), Order = 3)]
			[EditorControl(typeof(RepositoryItemColorEdit), true)]
			[UsedImplicitly]
			public Color IconColor
			{
				get
				{
					// A null colour maps to Color.Empty and back, so clearing the colour in the
					// grid removes it from the camera.
					SharpDX.Color? iconColor = base.Owner.IconColor;
					return (iconColor.HasValue ? HelpersD2D.ToColor(iconColor.Value) : Color.Empty);
				}
				set
				{
					base.Owner.IconColor = (value.IsEmpty ? null : new SharpDX.Color?(HelpersD2D.ToColor(value)));
					base.OnUpdated();
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexUiProperties_Icon", ResourceType = typeof(Resources), Order = 2)]
			[EditorControl(typeof(CustomRepositoryItem<Garvanex.Shell.Views.DetailViews.Map.Editors.DynamicIconEditor>), true)]
			[UsedImplicitly]
			public string IconId
			{
				get
				{
					// Falls back to the built-in camera icon id, an underscore followed by
					// Icon.Camera, when the owner's id is blank or missing from the bitmap cache.
					return (string.IsNullOrWhiteSpace(base.Owner.IconId) || !Garvanex.Controls.UiGlobals.BitmapCache.ContainsKey(base.Owner.IconId) ? string.Concat("_", Icon.Camera) : base.Owner.IconId);
				}
				set
				{
					// Choosing the built-in id stores null, so the default is never saved as an
					// explicit icon.
					if (value == string.Concat("_", Icon.Camera))
					{
						value = null;
					}
					base.Owner.IconId = value;
					base.OnUpdated();
				}
			}

			[EditorControl(typeof(RepositoryItemCheckEdit))]
			[Category("Appearance")]
			[Display(Name = "GarvanexCameraUiProperties_RotateImage", ResourceType = typeof(Resources), Order = 9)]
			[UsedImplicitly]
			public bool IsIconRotatable
			{
				get
				{
					return base.Owner.IsIconRotatable;
				}
				set
				{
					base.Owner.IsIconRotatable = value;
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexCameraUiProperties_ShowSector", ResourceType = typeof(Resources), Order = 8)]
			[EditorControl(typeof(RepositoryItemCheckEdit))]
			[UsedImplicitly]
			public bool IsSectorVisible
			{
				get
				{
					return base.Owner.IsSectorVisible;
				}
				set
				{
					base.Owner.IsSectorVisible = value;
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexCameraUiProperties_LinkedResource", ResourceType = typeof(Resources), Order = 1)]
			[UsedImplicitly]
			[EditorControl(typeof(CustomRepositoryItem<Garvanex.Shell.Views.DetailViews.Map.Editors.ChannelEditor>), true)]
			public int LinkedResourceId
			{
				get
				{
					return base.Owner.LinkedResourceId;
				}
				set
				{
					// Goes through the camera's own setter, which also updates its title.
					base.Owner.LinkedResourceId = value;
					base.OnUpdated();
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexCameraUiProperties_Radius", ResourceType = typeof(Resources), Order = 7)]
			[UsedImplicitly]
			public double Radius
			{
				get
				{
					// Computed as the length of the radius vector rather than read from a stored
					// value.
					return base.Owner.RadiusVector.Length;
				}
			}

			[Category("Appearance")]
			[Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Resources), Order = 0)]
			[UsedImplicitly]
			public string Title
			{
				get
				{
					// Shows the linked-resource title or the default title; it changes only
					// through LinkedResourceId.
					return base.Owner.Title;
				}
			}

			[Display(Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof(Resources), Order = 4)]
			[EditorControl(typeof(RepositoryItemColorEdit), true)]
			[Category("Appearance")]
			[UsedImplicitly]
			public Color TitleColor
			{
				get
				{
					SharpDX.Color? titleColor = base.Owner.TitleColor;
					return (titleColor.HasValue ? HelpersD2D.ToColor(titleColor.Value) : Color.Empty);
				}
				set
				{
					// As with IconColor, choosing Color.Empty clears the title colour to null.
					base.Owner.TitleColor = (value.IsEmpty ? null : new SharpDX.Color?(HelpersD2D.ToColor(value)));
					base.OnUpdated();
				}
			}

			[Display(Name = "GarvanexCameraUiProperties_ViewAngle", ResourceType = typeof(Resources), Order = 6)]
			[UsedImplicitly]
			[Category("Appearance")]
			public double ViewAngle
			{
				get
				{
					return base.Owner.ViewAngle;
				}
			}

			public GarvanexCameraUiProperties(GarvanexCamera owner) : base(owner)
			{
			}
		}
	}
}
