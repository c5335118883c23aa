/*
 * Represents a link placed on a geo map and binds it to a CentralServer.MapItem record, which
 * holds the linked resource id and the serialized UI data. Initialize must run before
 * LinkedResourceId, CsObject or UpdateCsObject are used, because it is what sets MapItem. The
 * title is derived: a nonzero linked resource shows that resource's display name, otherwise a
 * numbered default title. UpdateCsObject writes the item's state back into the record, the inverse
 * of the SetUiData call in Initialize. The nested property-grid class edits the owner directly and
 * raises OnUpdated after each change except Coordinate.
 */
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

    public class GarvanexGeoGeoMapLink : MapLink, IGarvanexGeoMapObject
    {
        /// <summary>
        /// Property-grid view of one link; the Display Order on each property fixes the row order
        /// from 0 to 5.
        /// </summary>
        public class GarvanexGeoMapLinkUiProperties : UiProperties<GarvanexGeoGeoMapLink>
        {
            public GarvanexGeoMapLinkUiProperties(GarvanexGeoGeoMapLink owner)
                : base(owner)
            {
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Properties.Resources), Order = 0)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            public string Title
            {
                // Read only in the grid; the value comes from UpdateTitle whenever the linked
                // resource changes.
                get { return Owner.Title; }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "GarvanexMapLinkUiProperties_LinkedResource", ResourceType = typeof(Properties.Resources), Order = 1)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(Garvanex.Controls.CustomRepositoryItem.Generic.CustomRepositoryItem<Garvanex.Shell.Views.DetailViews.Map.Editors.MapLinkEditor>), true)]
            public int LinkedResourceId
            {
                get { return Owner.LinkedResourceId; }
                // Goes through the owner's setter, so Title is refreshed before OnUpdated is
                // raised.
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
                    // An icon id that is blank or missing from BitmapCache shows as the default
                    // link icon, written as an underscore followed by the integer of
                    // OIcon.Links_Default.
                    if (!string.IsNullOrWhiteSpace(Owner.IconId)
                        && UiGlobals.BitmapCache.ContainsKey(Owner.IconId)) return Owner.IconId;
                    return "_" + (int)OIcon.Links_Default;
                }
                set
                {
                    // Choosing the default icon stores null, so the owner keeps no explicit icon
                    // and the getter falls back to the same default.
                    if (value == "_" + (int)OIcon.Links_Default) value = null;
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
                    // A missing color is shown as Color.Empty, and the setter maps Empty back to
                    // null, so clearing the color in the grid round-trips.
                    if (!Owner.IconColor.HasValue) return System.Drawing.Color.Empty;
                    return Owner.IconColor.Value.ToColor();
                }
                set
                {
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
                    // Location is in scene coordinates; the conversion uses the scene Bounds, so
                    // SceneData must be set before the grid reads this.
                    return Owner.Location.PointToGeoCoordinate(Owner.SceneData.Bounds);
                }
                set
                {
                    Owner.Location = value.GeoCoordinateToPoint(Owner.SceneData.Bounds);
                }
            }
        }

        public GarvanexGeoGeoMapLink()
        {
        }

        /// <summary>
        /// Besides the base copy, the title fields and the record reference are copied so the clone
        /// shows the same title without rerunning Initialize.
        /// </summary>
        public GarvanexGeoGeoMapLink(GarvanexGeoGeoMapLink other)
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

        /// <summary>
        /// Stored on the record, not on the item; setting it recomputes Title straight away.
        /// </summary>
        public int LinkedResourceId
        {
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
            // Counted before this link is added to the scene, so with two links already present
            // the count is 3 and the default title gets that number.
            var count = data.GetAllItems().OfType<MapLink>().Count() + 1;
            MapItem = mapItem;
            DefaultTitle = string.Format(Properties.Resources.GarvanexMapData_MapLink_DefaultTitle_Format, count);
            UpdateTitle();

            // Blank UIData keeps the item's current state and counts as success; false comes only
            // from SetUiData failing on stored data.
            if (string.IsNullOrWhiteSpace(mapItem.UIData)) return true;
            if (SetUiData(data, mapItem.UIData)) return true;
            return false;
        }

        public CentralServer.ICSObject CsObject
        {
            get { return MapItem; }
        }

        /// <summary>
        /// Serializes the item's current state against the given scene and overwrites the record's
        /// UIData.
        /// </summary>
        public void UpdateCsObject(Garvanex.D2D.Maps.GeoMap.GeoMapData scene)
        {
            MapItem.UIData = GetUiData(scene);
        }
        #region Public Methods

        #region Overrides

        public override object Clone()
        {
            return new GarvanexGeoGeoMapLink(this);
        }

        protected override IUiProperties CreateUiProperties()
        {
            return new GarvanexGeoMapLinkUiProperties(this);
        }

        #endregion

        #endregion

        #region Private Methods

        private void UpdateTitle()
        {
            // For example, a LinkedResourceId of 42 takes the name the display-name formatter
            // gives that id, while 0 falls back to DefaultTitle.
            Title = MapItem.LinkedResourceId != 0
                ? MapItem.LinkedResourceId.FormatWith(Globals.Formatters.ResourceDisplayNameFormatter)
                : DefaultTitle;
        }

        #endregion
    }
}
