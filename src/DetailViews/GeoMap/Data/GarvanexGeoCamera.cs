/*
 * Represents a map camera tied to a central-server map item. Initialize binds the item, numbers a
 * default title from the cameras already in the scene, copies the item's trackable flag and
 * applies any stored UI data; UpdateCsObject later writes the flag and fresh UI data back. The
 * title shows the linked resource's display name when one is set and the default title otherwise.
 * The nested properties class exposes the camera to the property grid, turning nullable colors
 * into Color.Empty and back, substituting a fallback icon and converting the radius between scene
 * units and the grid's figure.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.GeoMap;
using Garvanex.Data;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Ui;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Data;
using Garvanex.Shell.EntityImage;
using Garvanex.Shell.Properties;
using DevExpress.XtraEditors.Repository;
using SharpDX;

namespace Garvanex.Shell.Views.DetailViews.GeoMap.Data
{
  public class GarvanexGeoCamera : Camera, IGarvanexGeoMapObject
  {
    #region Constructors

    public GarvanexGeoCamera()
    {
    }

    /// <summary>
    /// The base constructor carries the Camera state; only the two members this class adds are
    /// copied here, so a clone keeps the same default title and map item.
    /// </summary>
    public GarvanexGeoCamera(GarvanexGeoCamera other)
      : base(other)
    {
      DefaultTitle = other.DefaultTitle;
      MapItem = other.MapItem;
    }

    #endregion

    #region Properties

    public String DefaultTitle { get; set; }

    /// <summary>
    /// Reads and writes MapItem directly, so it needs a camera that has been through Initialize or
    /// was copied from one; setting it recomputes Title.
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
    #endregion

    #region IGarvanexMapObject

    public CentralServer.MapItem MapItem { get; private set; }

    public bool Initialize(GeoMapData data, CentralServer.MapItem mapItem)
    {
      MapItem = mapItem;

      // Counts whatever cameras the scene returns and adds one; with two returned, the format
      // receives 3.
      Int32 count = data.GetAllItems()
        .OfType<Garvanex.D2D.Maps.Camera>()
        .Count() + 1;
      DefaultTitle = String.Format(Resources.GarvanexMapData_Camera_DefaultTitle_Format, count);

      // Runs after DefaultTitle is set because an unlinked camera falls back to it.
      UpdateTitle();

      IsLocationTrackacble = mapItem.Trackable;

      // With no stored UI data the camera keeps its current appearance and Initialize still
      // succeeds.
      if (String.IsNullOrWhiteSpace(mapItem.UIData)) return true;

      if (!SetUiData(data, mapItem.UIData))
        return false;

      return true;
    }

    #region Public Methods

    public CentralServer.ICSObject CsObject => MapItem;

    /// <summary>
    /// Counterpart of Initialize: copies the trackable flag back and replaces UIData with the
    /// scene's current serialization of this camera.
    /// </summary>
    public void UpdateCsObject(GeoMapData scene)
    {
      MapItem.Trackable = IsLocationTrackacble;
      MapItem.UIData = GetUiData(scene);
    }

    #endregion

    #endregion

    #region Public Methods

    [SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
    public override object Clone()
    {
      return new GarvanexGeoCamera(this);
    }

    #endregion

    #region Non-Public Methods

    /// <summary>
    /// Caps the radius vector's length at Bounds.Width / 40075.016685578485 scene units without
    /// changing its direction; a scene 80150.03337115697 wide allows length 2, and a vector of
    /// length 5 is normalized and rescaled to 2. Shorter vectors pass through unchanged. At that
    /// cap the Radius property reads 1000, the same as its setter's upper limit.
    /// </summary>
    protected override void CheckRadiusVector(ref Vector vector)
    {
      // If SceneData == null we can not get Map dimensions so we do nothing
      if (SceneData == null) return;

      // Make sure it's between 0 and the map (in scene-coordinates).
      Double maxSceneRadius = SceneData.Bounds.Width / 40075.016685578485;
      if (vector.Length > maxSceneRadius)
      {
        vector.Normalize();
        vector = vector * maxSceneRadius;
      }
    }

    protected override IUiProperties CreateUiProperties()
    {
      return new GarvanexGeoCameraUiProperties(this);
    }

    /// <summary>
    /// A non-zero LinkedResourceId is formatted as the resource's display name; zero means no link
    /// and gives DefaultTitle.
    /// </summary>
    private void UpdateTitle()
    {
      Title = MapItem.LinkedResourceId != 0
        ? MapItem.LinkedResourceId.FormatWith(Globals.Formatters.ResourceDisplayNameFormatter)
        : DefaultTitle;
    }
    #endregion

    #region UIPropertyClass

    /// <summary>
    /// Wraps a camera for the property grid; each property reads or writes the owner, and the
    /// Display Order values, not declaration order, set the row sequence.
    /// </summary>
    public class GarvanexGeoCameraUiProperties : UiProperties<GarvanexGeoCamera>
    {

      #region Constructor
      public GarvanexGeoCameraUiProperties(GarvanexGeoCamera owner):base(owner)
      {
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Read-only here; it changes when LinkedResourceId is set.
      /// </summary>
      [Display(Name = "GarvanexUiProperties_Title", ResourceType = typeof(Resources), Order = 0),
      UsedImplicitly,
      Category("Appearance")
      ]
      public String Title
      {
        get { return Owner.Title; }
      }
      [Display(Name = "GarvanexCameraUiProperties_LinkedResource", ResourceType = typeof(Resources), Order = 1),
      UsedImplicitly,
      EditorControl(typeof(CustomRepositoryItem<Map.Editors.ChannelEditor>), true),
      Category("Appearance")
      ]
      public Int32 LinkedResourceId
      {
        get { return Owner.LinkedResourceId; }
        set { Owner.LinkedResourceId = value; OnUpdated(); }
      }

      [Display(Name = "GarvanexUiProperties_IconColor", ResourceType = typeof(Resources), Order = 3),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemColorEdit), true),
      Category("Appearance")
      ]
      public System.Drawing.Color IconColor
      {
        get
        {
          // A null owner color is shown as Color.Empty, and the setter turns Empty back into null,
          // so clearing the picker removes the color rather than storing one.
          Color? result = Owner.IconColor;
          if (result == null)
            return System.Drawing.Color.Empty;
          return result.Value.ToColor();
        }
        set
        {
          Owner.IconColor = !value.IsEmpty ? value.ToColor() : (Color?)null;
          OnUpdated();
        }
      }

      [Display(Name = "GarvanexUiProperties_Icon", ResourceType = typeof(Resources), Order = 2),
      UsedImplicitly,
      EditorControl(typeof(CustomRepositoryItem<Map.Editors.DynamicIconEditor>), true),
      Category("Appearance")
      ]
      public String IconId
      {
        get
        {
          // If the icon is unset or not in the bitmap cache, the built-in camera icon is reported so
          // the editor always has a selectable icon.
          if (!String.IsNullOrWhiteSpace(Owner.IconId) && UiGlobals.BitmapCache.ContainsKey(Owner.IconId))
            return Owner.IconId;

          return "_" + Icon.Camera;
        }
        set
        {
          // The built-in camera icon is only the fallback display value. Picking it stores null, so
          // the owner keeps no explicit icon.
          if (value == "_" + Icon.Camera)
            value = null;

          Owner.IconId = value;
          OnUpdated();
        }
      }

      /// <summary>
      /// Angle and ViewAngle are display only; neither has a setter here.
      /// </summary>
      [Display(Name = "GarvanexCameraUiProperties_RotationAngle", ResourceType = typeof(Resources), Order = 5),
      UsedImplicitly,
      Category("Appearance")
      ]
      public Double Angle
      {
        get
        {
          return Owner.Angle;
        }
      }

      [Display(Name = "GarvanexCameraUiProperties_Radius", ResourceType = typeof(Resources), Order = 7),
      UsedImplicitly,
      Category("Appearance")
      ]
      public Double Radius
      {
        get
        {
          // Converts the vector length by 40075016.68557849 / Bounds.Width and rounds to one
          // decimal; with Bounds.Width equal to that number the factor is 1 and a length of 12.34
          // reads 12.3. Unlike CheckRadiusVector, this needs SceneData to be set.
          Double value = Owner.RadiusVector.Length * (40075016.68557849 / Owner.SceneData.Bounds.Width);

          return Math.Round(value, 1);
        }
        set
        {
          // Limit to [0, 1000m]
          if (value <= 0) value = 0;
          if (value > 1000) value = 1000;

          // Only the length changes. The direction of the existing vector is kept by normalizing
          // it and then rescaling; a zero vector has none, so it takes a new camera's diagonal.
          Vector normalized = Owner.RadiusVector.Length > 0 ? Owner.RadiusVector : new Vector(1, 1);
          normalized.Normalize();

          // Dividing by the getter's factor makes this the inverse conversion, so a value set here
          // reads back the same up to that rounding.
          normalized = normalized * value / (40075016.68557849 / Owner.SceneData.Bounds.Width);

          Owner.RadiusVector = normalized;
        }
      }

      [Display(Name = "GarvanexCameraUiProperties_RotateImage", ResourceType = typeof(Resources), Order = 9),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemCheckEdit)),
      Category("Appearance")
      ]
      public Boolean IsIconRotatable
      {
        get
        {
          return Owner.IsIconRotatable;
        }
        set
        {
          Owner.IsIconRotatable = value;
        }
      }
      [Display(Name = "GarvanexCameraUiProperties_ShowSector", ResourceType = typeof(Resources), Order = 8),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemCheckEdit)),
      Category("Appearance")]
      public Boolean IsSectorVisible
      {
        get
        {
          return Owner.IsSectorVisible;
        }
        set
        {
          Owner.IsSectorVisible = value;
        }
      }
      [Display(Name = "GarvanexCameraUiProperties_ViewAngle", ResourceType = typeof(Resources), Order = 6),
      UsedImplicitly,
      Category("Appearance")
      ]
      public Double ViewAngle
      {
        get { return Owner.ViewAngle; }
      }

      [Display(Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof(Resources), Order = 4),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemColorEdit), true),
      Category("Appearance")
      ]
      public System.Drawing.Color TitleColor
      {
        get
        {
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

      [Display(Name = "UiProperties_Coordinate", ResourceType = typeof(Resources), Order = 10),
      UsedImplicitly,
      Category("Appearance")
      ]
      public GeoCoordinate Coordinate
      {
        get
        {
          // Location is in scene coordinates; the helpers map it to and from a geographic
          // coordinate through the scene bounds, so SceneData must be set.
          return Helpers.PointToGeoCoordinate(Owner.Location, Owner.SceneData.Bounds);
        }
        set
        {
          Owner.Location = Helpers.GeoCoordinateToPoint(value, Owner.SceneData.Bounds);
        }
      }

      /// <summary>
      /// Only the flag on the camera changes here; UpdateCsObject copies it to MapItem.Trackable.
      /// </summary>
      [Display(Name = "GarvanexCameraUiProperties_TrackLocation", ResourceType = typeof(Resources), Order = 11),
      UsedImplicitly,
      EditorControl(typeof(RepositoryItemCheckEdit)),
      RequiredFeature(Feature.Tracking),
      Category("Tracking")
      ]
      public Boolean IsLocationTrackacble
      {
        get { return Owner.IsLocationTrackacble; }
        set { Owner.IsLocationTrackacble = value; }
      }


      #endregion
    }
    #endregion
  } // CLASS: GarvanexGeoCamera

} // NAMESPACE
