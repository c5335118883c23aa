using System.Collections.Generic;
using System.Drawing;
using Garvanex.Shell;

namespace Garvanex.Controls
{
    public static class UiGlobals
    {
        /// <summary>The custom icons by id: the program's one store, Globals.BitmapCache.</summary>
        public static IDictionary<string, Image> BitmapCache
        {
            get { return Globals.BitmapCache; }
        }
    }

    /// <summary>Built-in icons, by the number of their "_&lt;n&gt;" id.</summary>
    public enum UiBitmap
    {
        Layout = 62
    }
}

namespace Garvanex.Controls.CustomRepositoryItem
{
    using System;

    /// <summary>A property-grid editor control: the value it holds and when the user changes it.</summary>
    public interface IEditValue
    {
        object EditValue { get; }
        event EventHandler EditValueChanged;
    }
}

namespace Garvanex.Controls.CustomRepositoryItem.Generic
{
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Repository;

    /// <summary>In [EditorControl]: the property is edited with a TEditor.</summary>
    public class CustomRepositoryItem<TEditor> : RepositoryItem where TEditor : Control, IEditValue, new()
    {
    }
}
