/*
 * Presents a server-side map item as a link object on an image map and keeps the item's linked
 * resource id and UI data in step with what is drawn. Initialize, or the copy constructor, must
 * set MapItem first, because LinkedResourceId reads and writes straight through to it. The shown
 * title follows the link: a nonzero resource id gives that resource's display name, and zero gives
 * a numbered default title. A nested property set puts the icon, colours, title and linked
 * resource on the property grid. Its setters write to the link and then call OnUpdated.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;

using CentralServer;

using Garvanex.Controls;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.ImageMap;
using Garvanex.Infrastructure;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Types;

using SharpDX;

using Garvanex.Controls.CustomRepositoryItem.Generic;
using DevExpress.XtraEditors.Repository;
using MapItem = CentralServer.MapItem;

namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
  /// <summary>
  /// Koneksiya üçün <see cref="MapLink" />
  /// </summary>
  public class GarvanexMapLink : MapLink, IGarvanexMapObject
  {
    /// <summary>
    ///   Инициализация
    /// </summary>
    public GarvanexMapLink()
    {

    }

    /// <summary>
    ///   Копирование
    /// </summary>
    public GarvanexMapLink(GarvanexMapLink other)
      : base(other)
    {
      // Set after the base copy so the clone points at the same map item and shows the same titles
      // as the source.
      DefaultTitle = other.DefaultTitle;
      MapItem = other.MapItem;
      Title = other.Title;
    }

    /// <summary>
    /// Numbered fallback title for when no resource is linked; Initialize fills it in.
    /// </summary>
    public string DefaultTitle { get; set; }

    /// <summary>
    ///   Привязаный ресурс
    /// </summary>
    public int LinkedResourceId
    {
      get
      {
        // Reads from MapItem, so it is only usable once Initialize or the copy constructor has set
        // it.
        return MapItem.LinkedResourceId;
      }

      set
      {
        MapItem.LinkedResourceId = value;
        // Refreshing here makes the title switch between the resource name and the default as soon
        // as the link changes.
        UpdateTitle();
      }
    }

    /// <summary>
    ///   MapItem in the server data base.
    ///   С++ эквивалент : m_bsmapitem
    /// </summary>
    public MapItem MapItem { get; private set; }

    public bool Initialize(ImageMapData data, MapItem mapItem)
    {
      // Counts the links already in the scene plus one, so with two links present the default
      // title is formatted with 3.
      var linksCount = data.GetAllItems().OfType<MapLink>().Count() + 1;
      MapItem = mapItem;
      DefaultTitle = string.Format(Resources.GarvanexMapData_MapLink_DefaultTitle_Format, linksCount);
      UpdateTitle();

      // Blank UIData means nothing was stored, which counts as success. Otherwise the result is
      // whether SetUiData could apply the stored data to the scene.
      if (string.IsNullOrWhiteSpace(mapItem.UIData)) return true;

      if (SetUiData(data, mapItem.UIData)) return true;

      return false;
    }

    public ICSObject CSObject { get { return MapItem; } }

    public void UpdateCSObjectUiData(ImageMapData scene)
    {
      // Writes the object's current scene state into UIData, the same string Initialize later
      // passes to SetUiData.
      MapItem.UIData = GetUiData(scene);
    }


    #region CopyFrom & Clone Support

    public override object Clone()
    {
      // Cloning goes through the copy constructor, so the map item and both titles come along.
      return new GarvanexMapLink(this);
    }

    #endregion

    #region UiProperties

    protected override IUiProperties CreateUiProperties()
    {
      return new GarvanexMapLinkUiProperties(this);
    }

    #endregion

    #region Methods

    private void UpdateTitle()
    {
      // Id 0 gives DefaultTitle. Any other id is passed through the resource display-name
      // formatter.
      Title = MapItem.LinkedResourceId != 0 ? MapItem.LinkedResourceId.FormatWith(
              Globals.Formatters.ResourceDisplayNameFormatter) : DefaultTitle;
    }

    #endregion

    #region Classes

    /// <summary>
    /// Property-grid view of a link. Each setter writes to the owner and then calls OnUpdated so
    /// the change is picked up.
    /// </summary>
    public class GarvanexMapLinkUiProperties : UiProperties<GarvanexMapLink>
    {
      #region Constructor

      public GarvanexMapLinkUiProperties(GarvanexMapLink owner)
        : base(owner)
      {

      }

      #endregion

      [Category("Appearance"),
      Display(
          ResourceType = typeof(Resources),
        Name = "GarvanexUiProperties_Icon", Order = 2), UsedImplicitly, EditorControl(typeof(CustomRepositoryItem<Editors.DynamicIconEditor>), true)]
      public string IconId
      {
        get
        {
          // An id that is blank or missing from the bitmap cache is shown as the fallback icon.
          return string.IsNullOrWhiteSpace(Owner.IconId) ||
            !UiGlobals.BitmapCache.ContainsKey(Owner.IconId) ?
            "_" + (int)OIcon.Links_Default : Owner.IconId;
        }
        set
        {
          // The fallback id is turned back into null, so picking the default icon stores no icon
          // at all. The getter maps null back to the fallback id.
          if (value == "_" + (int)OIcon.Links_Default)
            value = null;

          Owner.IconId = value;
          OnUpdated();
        }
      }

      [Category("Appearance"),
      Display(ResourceType = typeof(Resources), Name = "GarvanexUiProperties_IconColor", Order = 3), EditorControl(typeof(RepositoryItemColorEdit), true),
      UsedImplicitly]
      public System.Drawing.Color IconColor
      {
        get
        {
          var value = Owner.IconColor;

          // An unset colour appears in the grid as Color.Empty.
          return !value.HasValue ? System.Drawing.Color.Empty : value.Value.ToColor();
        }
        set
        {
          // Clearing the colour in the editor (Color.Empty) stores null rather than a concrete
          // colour.
          Owner.IconColor = (!value.IsEmpty) ? value.ToColor() : (SharpDX.Color?)null;
          OnUpdated();
        }
      }

      [Category("Appearance"),
      Display(
        ResourceType = typeof(Resources),
        Name = "GarvanexUiProperties_Title", Order = 0), UsedImplicitly]
      public string Title
      {
        // This property has no setter. The title follows LinkedResourceId and DefaultTitle.
        get
        {
          return Owner.Title;
        }
      }

      [Category("Appearance"),
      Display(
        ResourceType = typeof(Resources),
        Name = "GarvanexUiProperties_TitleColor", Order = 4), EditorControl(typeof(RepositoryItemColorEdit), true), UsedImplicitly]
      public System.Drawing.Color TitleColor
      {
        get
        {
          var value = Owner.TitleColor;

          return !value.HasValue ? System.Drawing.Color.Empty : value.Value.ToColor();
        }
        set
        {
          Owner.TitleColor = (!value.IsEmpty) ? value.ToColor() : (SharpDX.Color?)null;
          OnUpdated();
        }
      }

      /// <summary>
      /// Привязанный ресурс
      /// </summary>
      [Category("Appearance"),
      Display(
        ResourceType = typeof(Resources),
        Name = "GarvanexMapLinkUiProperties_LinkedResource", Order = 1), EditorControl(typeof(CustomRepositoryItem <Editors.MapLinkEditor>), true), UsedImplicitly]
      public int LinkedResourceId
      {
        get
        {
          return Owner.LinkedResourceId;
        }
        set
        {
          // The owner's setter also refreshes the title, so the grid sees the new title after
          // OnUpdated.
          Owner.LinkedResourceId = value;
          OnUpdated();
        }
      }
    }

    #endregion
  }
}
