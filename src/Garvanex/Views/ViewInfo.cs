using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garvanex.Views
{
    /// <summary>
    /// A page of an editor: its caption and icon in the page list, and how the page is built when first shown.
    /// </summary>
    public class ViewInfo
    {
        public string Text { get; set; }
        public Image Image { get; set; }
        public Func<Control> Activator { get; set; }
    }

    /// <summary>
    /// Shows a view under a caption.
    /// </summary>
    public class ViewWrapper : UserControl
    {
        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font( SystemFonts.DefaultFont, FontStyle.Bold ) };
        private Control _view;

        public ViewWrapper()
        {
            Controls.Add( _caption );
        }

        public string Caption
        {
            get { return _caption.Text; }
            set { _caption.Text = value; }
        }

        public Control View
        {
            get { return _view; }
            set
            {
                if ( _view != null ) Controls.Remove( _view );
                _view = value;
                if ( _view == null ) return;
                _view.Dock = DockStyle.Fill;
                Controls.Add( _view );
                _view.BringToFront();
            }
        }
    }
}
