/*
 * Holds one icon choice, an icon id plus a color, as an expandable property-grid row. Both setters
 * go through SetProperty, and GarvanexGeoDoor's property class listens to PropertyChanged on each
 * row to build a new BitmapInfo from these two values.
 */
using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Shell.Properties;
using DevExpress.XtraEditors.Repository;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

namespace Garvanex.Shell.Views.DetailViews
{
  /// <summary>
  /// The converter lets the grid unfold the row into its browsable members, here only IconColor.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class BitmapInfoUiProperties : PropertyChangedNotifier
  {
    #region Properties

    [Display(Name = "GarvanexUiProperties_IconColor", ResourceType = typeof(Resources), Order = 1),
    UsedImplicitly,
    EditorControl(typeof(RepositoryItemColorEdit), true),
    Category("Appearance")
    ]
    public Color IconColor
    {
      get { return _iconColor; }
      set { SetProperty(ref _iconColor, value); }
    }
    private Color _iconColor;

    [Display(Name = "GarvanexUiProperties_Icon", ResourceType = typeof(Resources), Order = 0),
    Browsable(false),
    UsedImplicitly,
    EditorControl(typeof(CustomRepositoryItem<Map.Editors.DynamicIconEditor>), true),
    Category("Appearance")
    ]
    public String IconId
    {
      get { return _iconId; }
      set { SetProperty(ref _iconId, value); }
    }
    private String _iconId;

    #endregion

    /// <summary>
    /// What the door-state row shows as its value.
    /// </summary>
    public override string ToString()
    {
      return IconId;
    }
  } // CLASS: BitmapInfoUiProperties
} // NAMESPACE
