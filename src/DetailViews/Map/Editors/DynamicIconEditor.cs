using System;
using System.Drawing;
using System.Windows.Forms;

using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Map.Editors
{
  /// <summary>
  /// Property-grid editor that picks an icon: the item's built-in one (listed first) or one of UiGlobals.BitmapCache.
  /// EditValue is the icon id; the built-in entry gives back the id the editor was given when that is no cache key,
  /// else null, which the map items take as their built-in icon too.
  /// </summary>
  public class DynamicIconEditor : ListBox, IEditValue
  {
    private string _builtIn;
    private bool _filling;

    public DynamicIconEditor()
    {
      DrawMode = DrawMode.OwnerDrawFixed;
      ItemHeight = 20;
      IntegralHeight = false;
    }

    public object EditValue
    {
      get { return SelectedIndex > 0 ? (string)SelectedItem : _builtIn; }
      set
      {
        var id = value as string;
        _filling = true;
        Items.Clear();
        Items.Add(Resources.DynamicIconEditor_BuiltIn);
        foreach (var key in UiGlobals.BitmapCache.Keys)
          Items.Add(key);
        _builtIn = id != null && UiGlobals.BitmapCache.ContainsKey(id) ? null : id;
        SelectedIndex = _builtIn != null || id == null ? 0 : Items.IndexOf(id);
        Height = ItemHeight * Math.Min(Items.Count, 12) + 4;
        _filling = false;
      }
    }

    public event EventHandler EditValueChanged;

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      if (!_filling)
        EditValueChanged?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index < 0)
        return;
      var text = (string)Items[e.Index];
      Image image;
      if (e.Index > 0 && UiGlobals.BitmapCache.TryGetValue(text, out image))
        e.Graphics.DrawImage(image, e.Bounds.X + 2, e.Bounds.Y + 2, 16, 16);
      TextRenderer.DrawText(e.Graphics, text, e.Font, new Point(e.Bounds.X + 22, e.Bounds.Y + 3), e.ForeColor);
    }
  }
}
