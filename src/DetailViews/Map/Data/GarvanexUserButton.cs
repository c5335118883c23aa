/*
 * Presents a server-side map item as a user button on an image map and keeps the item's linked
 * resource id and UI data in step with the drawn button. MapItem has to be set, by Initialize or
 * by copying, before LinkedResourceId is used, since that property goes straight to the map item.
 * The title shows the linked resource's display name when the id is nonzero, and otherwise a
 * default title numbered by how many buttons the scene holds. A nested property set exposes icon,
 * colours, title and linked resource to the property grid. Each of its setters writes to the
 * button and then calls OnUpdated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.ImageMap;
using Garvanex.Infrastructure;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Map.Editors;

using CentralServer;
using MapItem = CentralServer.MapItem;
using ResourceType = CentralServer.ResourceType;
using SharpDX;

namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
  using UserButton = Garvanex.D2D.Maps.UserButton;
  /// <summary>
  /// Пользовательская кнопка
  /// </summary>
  public class GarvanexUserButton : UserButton, IGarvanexMapObject
  {

    /// <summary>
    ///   Инициализация
    /// </summary>
    public GarvanexUserButton()
      : base()
    {
    }

    /// <summary>
    ///   Копирование
    /// </summary>
    public GarvanexUserButton(GarvanexUserButton other)
      : base(other)
    {
      // Copied after the base copy so the clone shares the source's map item and keeps its titles.
      DefaultTitle = other.DefaultTitle;
      MapItem = other.MapItem;
      Title = other.Title;
    }

    /// <summary>
    /// Title used while no resource is linked; Initialize numbers it.
    /// </summary>
    public string DefaultTitle { get; set; }

    /// <summary>
    ///   Привязаный ресурс
    /// </summary>
    public int LinkedResourceId
    {
      get
      {
        // Depends on MapItem having been set by Initialize or the copy constructor.
        return MapItem.LinkedResourceId;
      }

      set
      {
        MapItem.LinkedResourceId = value;
        // Keeps the title matched to the new link straight away.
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
      MapItem = mapItem;
      // Counts existing user buttons plus one, so in a scene with none the first default title is
      // formatted with 1.
      var buttonsCount = data.GetAllItems().OfType<UserButton>().Count() + 1;
      DefaultTitle = string.Format(Resources.GarvanexMapData_UserButton_DefaultTitle_Format, buttonsCount);
      UpdateTitle();

      // No stored UI data is a success. Otherwise success depends on SetUiData accepting the
      // stored string.
      if (string.IsNullOrWhiteSpace(mapItem.UIData)) return true;

      if (SetUiData(data, mapItem.UIData)) return true;

      return false;
    }

    public ICSObject CSObject { get { return MapItem; } }

    public void UpdateCSObjectUiData(ImageMapData scene)
    {
        // Stores the button's current scene state in UIData, which Initialize reads back on the
        // next load.
        MapItem.UIData = GetUiData(scene);
    }


    #region CopyFrom & Clone

    public override object Clone()
    {
      // The copy constructor carries over the map item and titles as well as the base state.
      return new GarvanexUserButton(this);
    }

    #endregion

    #region UiProperties

    protected override IUiProperties CreateUiProperties()
    {
      return new GarvanexUserButtonUiProperties(this);
    }

    #endregion

    #region Methods

    private void UpdateTitle()
    {
      // Zero means no resource, so DefaultTitle is used. A nonzero id is formatted as the
      // resource's display name.
      Title = MapItem.LinkedResourceId != 0 ? MapItem.LinkedResourceId.FormatWith(
           Globals.Formatters.ResourceDisplayNameFormatter) : DefaultTitle;
    }

    #endregion

    #region Classes

    /// <summary>
    /// Grid-facing wrapper for a user button. Setters update the owner first and then call
    /// OnUpdated.
    /// </summary>
    public class GarvanexUserButtonUiProperties : UiProperties<GarvanexUserButton>
    {
      #region Constructor

      public GarvanexUserButtonUiProperties(GarvanexUserButton owner)
        : base(owner)
      {

      }

      #endregion

      [Category("Appearance"),
      Display(
       ResourceType = typeof(Resources),
        Name = "GarvanexUiProperties_Icon", Order = 2), EditorControl(typeof(CustomRepositoryItem<Editors.DynamicIconEditor>), true), UsedImplicitly]
      public string IconId
      {
        get
        {
          // A blank id, or one the bitmap cache does not hold, is shown as the fallback icon id.
          return string.IsNullOrWhiteSpace(Owner.IconId) ||
            !UiGlobals.BitmapCache.ContainsKey(Owner.IconId) ?
              "_" + 61 : Owner.IconId;
        }
        set
        {
          // Choosing the fallback id stores null, so the default icon is kept as "no icon set" and
          // not saved as an id.
          if (value == "_" + 61)
            value = null;

          Owner.IconId = value;
          OnUpdated();
        }
      }

      [Category("Appearance"),
      Display(ResourceType = typeof(Resources), Name = "GarvanexUiProperties_IconColor", Order = 3), EditorControl(typeof(DevExpress.XtraEditors.Repository.RepositoryItemColorEdit), true),
      UsedImplicitly]
      public System.Drawing.Color IconColor
      {
        get
        {
          var value = Owner.IconColor;

          // Null is shown as Color.Empty.
          return !value.HasValue ? System.Drawing.Color.Empty : value.Value.ToColor();
        }
        set
        {
          // Color.Empty from the editor clears the stored colour to null.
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
        // Read-only. The title is derived from the linked resource or the default title.
        get
        {
          return Owner.Title;
        }
      }

      [Category("Appearance"),Display(ResourceType = typeof(Resources),
        Name = "GarvanexUiProperties_TitleColor", Order = 4), EditorControl(typeof(DevExpress.XtraEditors.Repository.RepositoryItemColorEdit), true), UsedImplicitly]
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
        Name = "GarvanexUserButtonUiProperties_LinkedResource", Order = 1), EditorControl(typeof(CustomRepositoryItem<Editors.UserButtonEditor>), true), UsedImplicitly]
      public int LinkedResourceId
      {
        get
        {
          return Owner.LinkedResourceId;
        }
        set
        {
          // The owner's setter refreshes the title before OnUpdated tells the grid.
          Owner.LinkedResourceId = value;
          OnUpdated();
        }
      }
    }

    #endregion
  }
}
