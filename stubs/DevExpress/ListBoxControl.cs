// Stand-in for the DevExpress list box and its appearance and skin settings (DevExpress can't be had here): a plain
// Windows Forms list box.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Appearance.BackColor is its background while Appearance.Options.UseBackColor holds; skins are not drawn.
    /// </summary>
    public class ListBoxControl : ListBox
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if ( Appearance.Options.UseBackColor ) BackColor = Appearance.BackColor;
        }
    }
}

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }
}
