/*
 * Represents a shared layout placed on a geo map, bound to a CentralServer.MapItem record that
 * stores the linked resource id and the serialized UI data. Initialize sets MapItem, so it must
 * come before LinkedResourceId, CsObject or UpdateCsObject. Title is derived: a nonzero linked
 * resource gives that resource's display name, zero gives a numbered default title. UpdateCsObject
 * stores the item's state back into the record as the counterpart of SetUiData in Initialize. The
 * nested property-grid class edits the owner directly, and each setter except Coordinate raises
 * OnUpdated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Garvanex.Shell.Types;

namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
    using Garvanex.D2D;
    using Garvanex.D2D.Maps;
    using Garvanex.D2D.Maps.GeoMap;
    using Garvanex.Infrastructure.Annotations;
    using Garvanex.Infrastructure.Ui;
    using Garvanex.Infrastructure.Utililities;
    using SharpDX;

    using Garvanex.Controls;

    public class GarvanexGeoSharedLayout : SharedLayout, IGarvanexGeoMapObject
    {
        /// <summary>
        /// Grid rows appear in the Display Order given on each property, 0 through 5.
        /// </summary>
        public class GarvanexGeoSharedLayoutUiProperties : UiProperties<GarvanexGeoSharedLayout>
        {
            public GarvanexGeoSharedLayoutUiProperties(GarvanexGeoSharedLayout owner)
                : base(owner)
            {
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Properties.Resources), Order = 0)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            public string Title
            {
                // No setter, so the grid shows it read only; UpdateTitle keeps it current.
                get { return Owner.Title; }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexSharedLayoutUiProperties_LinkedResource", ResourceType = typeof(Properties.Resources), Order = 1)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(Garvanex.Controls.CustomRepositoryItem.Generic.CustomRepositoryItem<Garvanex.Shell.Views.DetailViews.Map.Editors.SharedLayoutEditor>), true)]
            public int LinkedResourceId
            {
                get { return Owner.LinkedResourceId; }
                // The owner's setter recomputes Title first, so the grid sees the new name when
                // OnUpdated fires.
                set { Owner.LinkedResourceId = value; OnUpdated(); }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexUiProperties_Icon", ResourceType = typeof(Properties.Resources), Order = 2)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(Garvanex.Controls.CustomRepositoryItem.Generic.CustomRepositoryItem<Garvanex.Shell.Views.DetailViews.Map.Editors.DynamicIconEditor>), true)]
            public string IconId
            {
                get
                {
                    // Falls back to the shared-layout default icon, an underscore plus the integer
                    // of OIcon.SharedLayouts_Default, when the id is blank or BitmapCache has no
                    // bitmap under it.
                    if (!string.IsNullOrWhiteSpace(Owner.IconId)
                        && UiGlobals.BitmapCache.ContainsKey(Owner.IconId)) return Owner.IconId;
                    return "_" + (int)OIcon.SharedLayouts_Default;
                }
                set
                {
                    // The default icon is stored as null rather than as its id, so the owner holds
                    // no explicit icon and the getter yields the same default again.
                    if (value == "_" + (int)OIcon.SharedLayouts_Default) value = null;
                    Owner.IconId = value;
                    OnUpdated();
                }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexUiProperties_IconColor", ResourceType = typeof(Properties.Resources), Order = 3)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(DevExpress.XtraEditors.Repository.RepositoryItemColorEdit), true)]
            public System.Drawing.Color IconColor
            {
                get
                {
                    if (!Owner.IconColor.HasValue) return System.Drawing.Color.Empty;
                    return Owner.IconColor.Value.ToColor();
                }
                set
                {
                    // Color.Empty clears the color to null; any other value is converted to a
                    // SharpDX color.
                    Owner.IconColor = !value.IsEmpty ? value.ToColor() : new SharpDX.Color?();
                    OnUpdated();
                }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof(Properties.Resources), Order = 4)]
            [System.ComponentModel.Category("Appearance")]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(DevExpress.XtraEditors.Repository.RepositoryItemColorEdit), true)]
            [UsedImplicitly]
            public System.Drawing.Color TitleColor
            {
                get
                {
                    // No title color is shown as Color.Empty, matching what the setter maps back
                    // to null.
                    if (!Owner.TitleColor.HasValue) return System.Drawing.Color.Empty;
                    return Owner.TitleColor.Value.ToColor();
                }
                set
                {
                    Owner.TitleColor = !value.IsEmpty ? value.ToColor() : new SharpDX.Color?();
                    OnUpdated();
                }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "UiProperties_Coordinate", ResourceType = typeof(Properties.Resources), Order = 5)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            public GeoCoordinate Coordinate
            {
                get
                {
                    // Converts the scene-space Location using the scene Bounds, so the result
                    // depends on SceneData being set.
                    return Owner.Location.PointToGeoCoordinate(Owner.SceneData.Bounds);
                }
                set
                {
                    // Changes Location only; unlike the other setters it raises no OnUpdated.
                    Owner.Location = value.GeoCoordinateToPoint(Owner.SceneData.Bounds);
                }
            }
        }

        public GarvanexGeoSharedLayout()
        {
        }

        /// <summary>
        /// The base copy is followed by copying the title fields and the record reference, so the
        /// clone keeps the same title without calling Initialize.
        /// </summary>
        public GarvanexGeoSharedLayout(GarvanexGeoSharedLayout other)
        : base(other)
        {
            DefaultTitle = other.DefaultTitle;
            MapItem = other.MapItem;
            Title = other.Title;
        }
        
        public string DefaultTitle
        {
            get;
            set;
        }

        public int LinkedResourceId
        {
            // Lives on the record; the setter rebuilds Title right away.
            get { return MapItem.LinkedResourceId; }
            set
            {
                MapItem.LinkedResourceId = value;
                UpdateTitle();
            }
        }

        public CentralServer.MapItem MapItem { get; private set; }

        public bool Initialize(Garvanex.D2D.Maps.GeoMap.GeoMapData data, CentralServer.MapItem mapItem)
        {
            MapItem = mapItem;

            // Taken before this layout joins the scene: with one shared layout present the count
            // is 2 and the default title carries that number.
            var count = data.GetAllItems().OfType<SharedLayout>().Count() + 1;
            DefaultTitle = string.Format(Properties.Resources.GarvanexMapData_SharedLayout_DefaultTitle_Format, count);
            UpdateTitle();

            if (string.IsNullOrWhiteSpace(mapItem.UIData)) return true;
            // Blank UIData returns true with the current state kept; false comes only from
            // SetUiData rejecting stored data.
            if (SetUiData(data, mapItem.UIData)) return true;
            return false;
        }

        public CentralServer.ICSObject CsObject
        {
            get { return MapItem; }
        }

        public void UpdateCsObject(Garvanex.D2D.Maps.GeoMap.GeoMapData scene)
        {
            // Overwrites the record's UIData with the item's state serialized against the given
            // scene.
            MapItem.UIData = GetUiData(scene);
        }
        #region Public Methods

        #region Overrides

        public override object Clone()
        {
            return new GarvanexGeoSharedLayout(this);
        }

        protected override IUiProperties CreateUiProperties()
        {
            return new GarvanexGeoSharedLayoutUiProperties(this);
        }

        #endregion

        #endregion

        #region Private Methods

        private void UpdateTitle()
        {
            // For example, a LinkedResourceId of 7 shows the formatter's display name for 7, and 0
            // shows DefaultTitle.
            Title = MapItem.LinkedResourceId != 0
                ? MapItem.LinkedResourceId.FormatWith(Globals.Formatters.ResourceDisplayNameFormatter)
                : DefaultTitle;
        }

        #endregion
    }
}
