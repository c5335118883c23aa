/*
 * Adapts a GeoMap record to the editor's geo map scene. The constructor restores the home and lock
 * positions from the record's XML UIData, and UpdateCsObject serializes the same two fields back,
 * so the two methods must agree on what they carry. Create builds a scene from a record plus its
 * stored item records: it asks the factory for each item and binds the item to its record before
 * adding it. A nested property-grid class exposes center, zoom and lock, where zoom and lock go
 * through the editor controller rather than the scene.
 */
namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
    using System.Collections.Generic;
    using System.Windows;
    using CentralServer;
    using Garvanex.D2D;
    using Garvanex.D2D.Maps;
    using Garvanex.D2D.Maps.GeoMap;
    using Garvanex.Infrastructure.Annotations;
    using Garvanex.Infrastructure.Ui;
    using Garvanex.Infrastructure.Serialization;
    public class GarvanexGeoGeoMapData : GeoMapData, IGarvanexGeoMapObject, IUiPropertiesProvider
    {
        #region Properties
        public int Id
        {
            get { return Map.Id; }
        }

        public GeoMap Map { get; private set; }
        
        public ICSObject CsObject
        {
            get { return Map; }
        }

        #endregion

        #region Constructors

        public GarvanexGeoGeoMapData(GeoMap map)
        {
            // Map is assigned before the early returns, so a record without usable UIData stays
            // attached and UpdateCsObject can still write into it later.
            Map = map;
            Attribution = new Attribution();

            // A null map or blank UIData leaves the base class defaults for home and lock
            // positions.
            if (map == null || string.IsNullOrWhiteSpace(map.UIData)) return;

            Garvanex.Maps.GeoMap.GeoMapUiData geoMapUiData;

            // XML that does not deserialize into GeoMapUiData is ignored silently, again keeping
            // the defaults.
            if (!map.UIData.TryDeserializeXml(out geoMapUiData)) return;
            
            HomePosition = geoMapUiData.HomePosition;
            LockPosition = geoMapUiData.LockPosition;
        }

        /// <summary>
        /// Copy constructor used by Clone; the Map record is shared, not copied.
        /// </summary>
        public GarvanexGeoGeoMapData(GarvanexGeoGeoMapData other)
            : base(other)
        {
            Map = other.Map;
        }

        #endregion

        /// <summary>
        /// Built on the first GetUiProperties call and reused afterwards, so the controller passed
        /// as context that first time is the one every later request sees.
        /// </summary>
        private GarvanexGeoMapUiProperties _uiProperties;

        #region Public Methods

        public class GarvanexGeoMapUiProperties : UiProperties<GarvanexGeoGeoMapData>
        {
            private readonly GeoMapMapEditorController _controller;

            public GarvanexGeoMapUiProperties(GarvanexGeoGeoMapData geoGeoMapOwner, object controller)
                : base(geoGeoMapOwner)
            {
                // Holds null when the context is not a GeoMapMapEditorController; ZoomLevel and
                // Locked both read and write through this field.
                _controller = controller as GeoMapMapEditorController;
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "UiProperties_Center", ResourceType = typeof(Properties.Resources), Order = 0)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            public GeoCoordinate Center
            {
                get { return Owner.CenterCoordinate; }
                set { Owner.CenterCoordinate = value; }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "UiProperties_Zoom", ResourceType = typeof(Properties.Resources), Order = 1)]
            [System.ComponentModel.Category("Appearance")]
            [UsedImplicitly]
            public int ZoomLevel
            {
                get { return _controller.ZoomLevel; }
                set { _controller.ZoomLevel = value; }
            }

            [System.ComponentModel.DataAnnotations.Display(Name = "UiProperties_Locked", ResourceType = typeof(Properties.Resources), Order = 2)]
            [System.ComponentModel.Category("Appearance")]
            [Garvanex.Controls.Grids.CustomPropertyGrid.EditorControl(typeof(DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit))]
            [UsedImplicitly]
            public bool Locked
            {
                // Reads the controller's lock state, not the scene's LockPosition that
                // UpdateCsObject persists.
                get { return _controller.LockPosition; }
                set { _controller.LockPosition = value; }
            }
        }

        /// <summary>
        /// Writes only HomePosition and LockPosition; the new XML replaces whatever UIData the
        /// record held.
        /// </summary>
        public void UpdateCsObject(Garvanex.D2D.Maps.GeoMap.GeoMapData scene)
        {
            var geoMapUiData = new Garvanex.Maps.GeoMap.GeoMapUiData
                                   {
                                       HomePosition = HomePosition,
                                       LockPosition = LockPosition,
                                   };

            Map.UIData = geoMapUiData.SerializeXml();
        }

        #endregion

        #region IGarvanexGeoMapObject Members

        /// <summary>
        /// Reports success without using its arguments; the scene's own state was already read from
        /// the GeoMap record in the constructor.
        /// </summary>
        bool IGarvanexGeoMapObject.Initialize(Garvanex.D2D.Maps.GeoMap.GeoMapData data, CentralServer.MapItem mapItem)
        {
            return true;
        }

        #endregion

        #region IUiPropertiesProvider Members

        IUiProperties IUiPropertiesProvider.GetUiProperties(object context)
        {
            return _uiProperties ?? (_uiProperties = new GarvanexGeoMapUiProperties(this, context));
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            return new GarvanexGeoGeoMapData(this);
        }

        #endregion
        /// <summary>
        /// Items are initialized against the scene before being added, so an item that counts the
        /// scene's items of its kind sees only those added earlier; the third stored map link
        /// counts two and takes number 3 in its default title.
        /// </summary>
        public static GarvanexGeoGeoMapData Create(IMapDataFactory factory, GeoMap map, IEnumerable<CentralServer.MapItem> mapitems)
        {
            var geoMapData = new GarvanexGeoGeoMapData(map);
            foreach (var csMapItem in mapitems)
            {
                // The stored integer is cast straight to MapItemType; types the factory has no
                // case for come back null and are skipped.
                var type = (MapItemType)csMapItem.Type;
                var mapItem = factory.CreateMapItem(geoMapData, type);

                if (mapItem != null)
                {
                    // Every item the factory returns must implement IGarvanexGeoMapObject; the
                    // cast throws otherwise.
                    var garvanexMapItem = (IGarvanexGeoMapObject)mapItem;
                    // Rebinds the item to the loaded record, replacing the fresh record the
                    // factory created for it.
                    garvanexMapItem.Initialize(geoMapData, csMapItem);
                    geoMapData.Items.Add(mapItem);
                }
            }

            return geoMapData;
        }
    }
}
