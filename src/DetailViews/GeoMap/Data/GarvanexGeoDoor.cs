/*
 * Represents a map door tied to a central-server map item, built like the camera: Initialize
 * numbers a default title from the doors in the scene, sets the title and applies stored UI data,
 * and UpdateCsObject writes fresh UI data back. A new door starts locked and closed. The nested
 * properties class shows six state icons as BitmapInfoUiProperties rows, each seeded from the
 * owner's BitmapInfo or a default and written back as a new BitmapInfo whenever the row changes,
 * alongside title, title color, linked resource and coordinate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.GeoMap;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Ui;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Shared.Editors;
using Clt.DomainResources;
using DevExpress.XtraEditors.Repository;
using SharpDX;

namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
  public class GarvanexGeoDoor : Door, IGarvanexGeoMapObject
	{
    /// <summary>
    /// Only a newly constructed door gets these starting states; the copy constructor does not set
    /// them.
    /// </summary>
    public GarvanexGeoDoor()
    {
      LockState = DoorLockStates.Locked;
      DoorState = DoorOpenStates.Closed;
    }
    public GarvanexGeoDoor(GarvanexGeoDoor other)
      : base(other)
    {
      DefaultTitle = other.DefaultTitle;
      MapItem = other.MapItem;
    }

    public String DefaultTitle { get; set; }

    /// <summary>
    /// Like the camera, this goes straight to MapItem, so the door must have been initialized or
    /// copied first; setting it recomputes Title.
    /// </summary>
    public Int32 LinkedResourceId
    {
      get { return MapItem.LinkedResourceId; }
      set
      {
        MapItem.LinkedResourceId = value;
        UpdateTitle();
      }
    }

    #region IGarvanexMapObject

    public CentralServer.MapItem MapItem { get; private set; }

    public bool Initialize(GeoMapData data, CentralServer.MapItem mapItem)
    {
      MapItem = mapItem;

      // OfType<Door> counts every Door the scene returns, not only this subclass; adding one
      // numbers the new door, so three doors returned give 4.
      Int32 count = data.GetAllItems()
        .OfType<Door>()
        .Count() + 1;
      DefaultTitle = String.Format(Resources.GarvanexMapData_Door_DefaultTitle_Format, count);

      UpdateTitle();

      // Blank UI data keeps the defaults and counts as success. Only a false from SetUiData
      // fails.
      if (String.IsNullOrWhiteSpace(mapItem.UIData)) return true;
      
      if (!SetUiData(data, mapItem.UIData))
        return false;

      return true;
    }

    #region Public Methods

    public CentralServer.ICSObject CsObject => MapItem;

    /// <summary>
    /// The door has no trackable flag to copy, so only UIData is rewritten.
    /// </summary>
    public void UpdateCsObject(GeoMapData scene)
    {
      MapItem.UIData = GetUiData(scene);
    }

    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Goes through the copy constructor, so the copy has the same MapItem and DefaultTitle.
    /// </summary>
    public override object Clone()
    {
      return new GarvanexGeoDoor(this);
    }

    protected override IUiProperties CreateUiProperties()
    {
      return new GarvanexGeoDoorUiProperties(this);
    }

    private void UpdateTitle()
    {
      // Same rule as the camera: a non-zero link gives the resource's display name, zero gives
      // DefaultTitle.
      Title = MapItem.LinkedResourceId != 0
        ? MapItem.LinkedResourceId.FormatWith(Globals.Formatters.ResourceDisplayNameFormatter)
        : DefaultTitle;
    }
    #endregion

    #region UIPropertyClass

    public class GarvanexGeoDoorUiProperties : UiProperties<GarvanexGeoDoor>
    {
      #region Constructor
    

      public GarvanexGeoDoorUiProperties(GarvanexGeoDoor owner) : base(owner)
      {
        // Each row is seeded before its handler is attached, so filling it in does not write back
        // to the owner or call OnUpdated. Rows use DefaultBitmapInfos entries 1 to 6, matching
        // BitmapInfo1 to BitmapInfo6.
        BitmapInfoUiProperties1 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties1, owner.BitmapInfo1, DefaultBitmapInfos[1]);

        // The lambda binds this row to owner.BitmapInfo1, so any change to the row's id or color
        // replaces that one BitmapInfo; the five rows below follow the same pattern with their own
        // index.
        BitmapInfoUiProperties1.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo1 = x);

        BitmapInfoUiProperties2 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties2, owner.BitmapInfo2, DefaultBitmapInfos[2]);

        BitmapInfoUiProperties2.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo2 = x);

        BitmapInfoUiProperties3 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties3, owner.BitmapInfo3, DefaultBitmapInfos[3]);

        BitmapInfoUiProperties3.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo3 = x);

        BitmapInfoUiProperties4 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties4, owner.BitmapInfo4, DefaultBitmapInfos[4]);

        BitmapInfoUiProperties4.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo4 = x);

        BitmapInfoUiProperties5 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties5, owner.BitmapInfo5, DefaultBitmapInfos[5]);

        BitmapInfoUiProperties5.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo5 = x);

        BitmapInfoUiProperties6 = new BitmapInfoUiProperties();
        SetBitmapInfo(BitmapInfoUiProperties6, owner.BitmapInfo6, DefaultBitmapInfos[6]);

        BitmapInfoUiProperties6.PropertyChanged += (o, e) =>
          UpdateBitmapInfo((BitmapInfoUiProperties) o, x => owner.BitmapInfo6 = x);
      }

      /// <summary>
      /// The stored icon is kept only when its BitmapId is non-blank and the cache holds its Id;
      /// otherwise the default's Id is shown. A null color becomes Color.Empty.
      /// </summary>
      private void SetBitmapInfo(BitmapInfoUiProperties p, BitmapInfo info, BitmapInfo defaultInfo)
      {
        if (!String.IsNullOrWhiteSpace(info.BitmapId) && UiGlobals.BitmapCache.ContainsKey(info.Id))
          p.IconId = info.Id;
        else p.IconId = defaultInfo.Id;

        p.IconColor = info.Color != null ? info.Color.Value.ToColor() : System.Drawing.Color.Empty;
      }

      /// <summary>
      /// Builds a whole new BitmapInfo from both row values on each change. If the row was showing
      /// a default icon, changing only the color stores that default's id as well.
      /// </summary>
      private void UpdateBitmapInfo(BitmapInfoUiProperties source, Action<BitmapInfo> udpater)
      {
        Color? color = !source.IconColor.IsEmpty ? source.IconColor.ToColor() : null as Color?;
        String bitmapId = source.IconId;

        BitmapInfo info = new BitmapInfo(bitmapId, color);

        udpater(info);

        OnUpdated();
      }

      #endregion

      #region Public Properties


      /// <summary>
      /// Rows are declared out of order; the grid sorts by Order, giving closed, open, door
      /// unknown, locked, unlocked, lock unknown. Name is literal text here, with no ResourceType.
      /// </summary>
      [Display(Name = "Door closed", Order = 3),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties2 { get; private set; }

      [Display(Name = "Door open", Order = 4),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties1 { get; private set; }

      [Display(Name = "Door locked", Order = 6),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties3 { get; private set; }

      [Display(Name = "Door unlocked", Order = 7),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties4 { get; private set; }

      [Display(Name = "Door unknown", Order = 5),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties5 { get; private set; }

      [Display(Name = "Lock unknown", Order = 8),
       UsedImplicitly,
       EditorControl(typeof (CustomRepositoryItem<BitmapInfoEditor>), true),
       Category("Appearance")
      ]
      public BitmapInfoUiProperties BitmapInfoUiProperties6 { get; private set; }

      /// <summary>
      /// Converts between the scene Location and a geographic coordinate through the scene bounds,
      /// so SceneData must be set.
      /// </summary>
      [Display(Name = "UiProperties_Coordinate", ResourceType = typeof(Resources), Order = 9),
      UsedImplicitly,
      Category("Appearance")
      ]
      public GeoCoordinate Coordinate
      {
        get
        {
          return Helpers.PointToGeoCoordinate(Owner.Location, Owner.SceneData.Bounds);
        }
        set
        {
          Owner.Location = Helpers.GeoCoordinateToPoint(value, Owner.SceneData.Bounds);
        }
      }

      [Display(Name = "GarvanexDoorUiProperties_LinkedResource", ResourceType = typeof(Resources), Order = 1),
      UsedImplicitly,
      EditorControl(typeof(CustomRepositoryItem<Map.Editors.DoorEditor>), true),
      Category("Appearance")
      ]
      public Int32 LinkedResourceId
      {
        get { return Owner.LinkedResourceId; }
        // The owner recomputes Title inside this set, before OnUpdated runs.
        set { Owner.LinkedResourceId = value; OnUpdated(); }
      }

      [Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Resources), Order = 0),
      UsedImplicitly,
      Category("Appearance")
      ]
      public String Title
      {
        get { return Owner.Title; }
      }

      [Display(Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof(Resources), Order = 2),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemColorEdit), true),
      Category("Appearance")
      ]
      public System.Drawing.Color TitleColor
      {
        get
        {
          // Null is shown as Color.Empty and Empty is stored back as null, so clearing the picker
          // removes the title color.
          Color? result = Owner.TitleColor;
          if (result == null)
            return System.Drawing.Color.Empty;
          return result.Value.ToColor();
        }
        set
        {
          Owner.TitleColor = !value.IsEmpty ? value.ToColor() : (Color?)null;
          OnUpdated();
        }
      }

      
      
      #endregion
    }
    #endregion
  } // CLASS: GarvanexGeoDoor
} // NAMESPACE
