/*
 * Edits a BitmapInfoUiProperties by changing that same object: picking an icon writes IconId, and
 * the colour button writes IconColor through a ColorDialog. Each change then raises
 * EditValueChanged to tell the host. Setting EditValue stores the object, shows its icon and sizes
 * the control.
 */
using System;
using System.Windows.Forms;

using Garvanex.Controls.CustomRepositoryItem;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Map.Editors;

namespace Garvanex.Shell.Views.DetailViews.Shared.Editors
{
  /// <summary>
  /// Property-grid editor of one door state's look, changed in place: its icon from the list, its colour with the
  /// button below. EditValue is the BitmapInfoUiProperties.
  /// </summary>
  public class BitmapInfoEditor : UserControl, IEditValue
  {
    private readonly DynamicIconEditor _icon = new DynamicIconEditor { Dock = DockStyle.Fill };
    private readonly Button _color = new Button { Dock = DockStyle.Bottom, Text = Resources.GarvanexUiProperties_IconColor };
    private BitmapInfoUiProperties _value;

    public BitmapInfoEditor()
    {
      Controls.Add(_icon);
      Controls.Add(_color);
      _icon.EditValueChanged += (s, e) =>
      {
        _value.IconId = (string)_icon.EditValue;
        OnEditValueChanged();
      };
      _color.Click += (s, e) =>
      {
        // The dialog opens on the current colour; when cancelled, nothing is changed and no event
        // is raised.
        using (var dialog = new ColorDialog { Color = _value.IconColor })
        {
          if (dialog.ShowDialog(this) != DialogResult.OK)
            return;
          _value.IconColor = dialog.Color;
          OnEditValueChanged();
        }
      };
    }

    public object EditValue
    {
      get { return _value; }
      set
      {
        _value = (BitmapInfoUiProperties)value;
        _icon.EditValue = _value.IconId;
        // Sized so that the icon editor and the button both fit.
        Height = _icon.Height + _color.Height;
      }
    }

    public event EventHandler EditValueChanged;

    private void OnEditValueChanged()
    {
      EditValueChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
