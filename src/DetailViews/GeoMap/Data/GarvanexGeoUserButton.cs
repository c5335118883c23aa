/*
 * Wraps a map user button so it can be stored as a server map item and edited in a property grid.
 * Initialize binds the button to a MapItem, gives it a numbered default title and restores any
 * saved UI data. UpdateCsObject later writes the UI data back into that same MapItem. The title
 * shows the linked resource's display name when a resource is linked and falls back to the default
 * title otherwise. A nested properties class exposes coordinate, icon, colors, linked resource and
 * the read-only title to the editor.
 */
namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Drawing;
	using System.Linq;
	using System.Windows;
	using CentralServer;
	using MapItem = CentralServer.MapItem;
	using Garvanex.Controls;
	using Garvanex.Controls.CustomRepositoryItem.Generic;
	using Garvanex.Controls.Editors.CustomIconTextEdit;
	using Garvanex.Controls.Grids.CustomPropertyGrid;
	using Garvanex.D2D;
	using Garvanex.D2D.Maps;
	using Garvanex.D2D.Maps.GeoMap;
	using Garvanex.Infrastructure.Annotations;
	using Garvanex.Infrastructure.Ui;
	using Garvanex.Infrastructure.Utililities;
	using Garvanex.Shell.Properties;
	using Garvanex.Shell.Views.DetailViews.Map.Editors;
	using DevExpress.XtraEditors.Repository;

	public class GarvanexGeoUserButton : UserButton, IGarvanexGeoMapObject
	{
		public GarvanexGeoUserButton()
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: the MapItem reference is shared rather than copied, so
		/// both buttons read and write the same LinkedResourceId and UIData.
		/// </summary>
		public GarvanexGeoUserButton(GarvanexGeoUserButton other)
			: base(other)
		{
			this.DefaultTitle = other.DefaultTitle;
			this.MapItem = other.MapItem;
			this.Title = other.Title;
		}

		public string DefaultTitle { get; set; }

		public int LinkedResourceId
		{
			get
			{
				return this.MapItem.LinkedResourceId;
			}
			// Writes the id into the MapItem, then recomputes Title so a change of link shows in
			// the title at once; MapItem must already be set by Initialize.
			set
			{
				this.MapItem.LinkedResourceId = value;
				this.UpdateTitle();
			}
		}

		public MapItem MapItem { get; private set; }

		/// <summary>
		/// Must run before LinkedResourceId, UpdateCsObject or UpdateTitle are used, since they all
		/// dereference MapItem. Returns true when the item carries no UI data, otherwise whatever
		/// SetUiData reports.
		/// </summary>
		public bool Initialize(GeoMapData data, MapItem mapItem)
		{
			this.MapItem = mapItem;
			// Counts user buttons already in the scene and adds one: with two existing buttons the
			// default title is formatted with index 3.
			var index = data.GetAllItems().OfType<UserButton>().Count() + 1;
			this.DefaultTitle = string.Format(Resources.GarvanexMapData_UserButton_DefaultTitle_Format, index);
			// Runs before UI data is restored, so the button has a title even when the item has no
			// UI data.
			this.UpdateTitle();
			if (string.IsNullOrWhiteSpace(mapItem.UIData))
			{
				return true;
			}

			return this.SetUiData(data, mapItem.UIData);
		}

		public ICSObject CsObject
		{
			get
			{
				return this.MapItem;
			}
		}

		public void UpdateCsObject(GeoMapData scene)
		{
			// Fills the same UIData field that Initialize reads back, so saving and reloading
			// round-trip through it.
			this.MapItem.UIData = this.GetUiData(scene);
		}

		public override object Clone()
		{
			return new GarvanexGeoUserButton(this);
		}

		protected override IUiProperties CreateUiProperties()
		{
			return new GarvanexGeoUserButtonUiProperties(this);
		}

		private void UpdateTitle()
		{
			// Zero means no linked resource: id 0 yields DefaultTitle, while any other id, e.g.
			// 42, is formatted through the resource display name formatter.
			this.Title = this.MapItem.LinkedResourceId != 0
				? this.MapItem.LinkedResourceId.FormatWith(
					Globals.Formatters.ResourceDisplayNameFormatter,
					null)
				: this.DefaultTitle;
		}

		public class GarvanexGeoUserButtonUiProperties : UiProperties<GarvanexGeoUserButton>
		{
			public GarvanexGeoUserButtonUiProperties(GarvanexGeoUserButton owner)
				: base(owner)
			{
			}

			[Display(Name = "UiProperties_Coordinate", ResourceType = typeof(Resources), Order = 5)]
			[Category("Appearance")]
			[UsedImplicitly]
			public GeoCoordinate Coordinate
			{
				get
				{
					// Converts between the owner's Location and a geographic coordinate using the
					// scene's bounds, so both directions need SceneData to be set.
					return this.Owner.Location.PointToGeoCoordinate(this.Owner.SceneData.Bounds);
				}
				set
				{
					this.Owner.Location = value.GeoCoordinateToPoint(this.Owner.SceneData.Bounds);
				}
			}

			[UsedImplicitly]
			[Display(Name = "GarvanexUiProperties_IconColor", ResourceType = typeof(Resources), Order = 3)]
			[Category("Appearance")]
			[EditorControl(typeof(RepositoryItemColorEdit), true)]
			public Color IconColor
			{
				get
				{
					// A null owner color is shown as Color.Empty, and the setter maps Color.Empty
					// back to null, so the editor's empty choice means no custom color.
					return this.Owner.IconColor == null ? Color.Empty : this.Owner.IconColor.Value.ToColor();
				}
				set
				{
					this.Owner.IconColor = !value.IsEmpty ? value.ToColor() : (SharpDX.Color?)null;
					this.OnUpdated();
				}
			}

			[EditorControl(typeof(CustomRepositoryItem<DynamicIconEditor>), true)]
			[Category("Appearance")]
			[UsedImplicitly]
			[Display(Name = "GarvanexUiProperties_Icon", ResourceType = typeof(Resources), Order = 2)]
			public string IconId
			{
				get
				{
					// A blank id, or one absent from the bitmap cache, is reported as a fixed
					// sentinel value. The setter turns that same sentinel back into null, so
					// choosing it clears the owner's icon.
					if (string.IsNullOrWhiteSpace(this.Owner.IconId) ||
						!UiGlobals.BitmapCache.ContainsKey(this.Owner.IconId))
					{
						return "_" + 61;
					}

					return this.Owner.IconId;
				}
				set
				{
					if (value == "_" + 61)
					{
						value = null;
					}

					this.Owner.IconId = value;
					this.OnUpdated();
				}
			}

			[EditorControl(typeof(CustomRepositoryItem<UserButtonEditor>), true)]
			[UsedImplicitly]
			[Category("Appearance")]
			[Display(Name = "GarvanexUserButtonUiProperties_LinkedResource", ResourceType = typeof(Resources), Order = 1)]
			public int LinkedResourceId
			{
				get
				{
					return this.Owner.LinkedResourceId;
				}
				set
				{
					// Goes through the owner's LinkedResourceId, which also refreshes Title before
					// OnUpdated notifies listeners.
					this.Owner.LinkedResourceId = value;
					this.OnUpdated();
				}
			}

			/// <summary>
			/// Read-only here: the title follows the linked resource or the default title.
			/// </summary>
			[UsedImplicitly]
			[Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Resources), Order = 0)]
			[Category("Appearance")]
			public string Title
			{
				get
				{
					return this.Owner.Title;
				}
			}

			[Display(Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof(Resources), Order = 4)]
			[Category("Appearance")]
			[EditorControl(typeof(RepositoryItemColorEdit), true)]
			[UsedImplicitly]
			public Color TitleColor
			{
				get
				{
					return this.Owner.TitleColor == null ? Color.Empty : this.Owner.TitleColor.Value.ToColor();
				}
				set
				{
					this.Owner.TitleColor = !value.IsEmpty ? value.ToColor() : (SharpDX.Color?)null;
					this.OnUpdated();
				}
			}
		}
	}
}
