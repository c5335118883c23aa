/*
 * Builds a read-only value picker. GarvanexIconTextEditButton docks an icon picture box, a
 * read-only IconTextEdit and a "..." button into one row, and GarvanexIconEditBox puts a caption
 * above that row and passes its size and button-visibility settings through to it. The icon is not
 * drawn by the edit itself: the picture box copies RepositoryItemIconTextEdit.Image each time that
 * item raises ImageChanged. GarvanexSimpleButton lets the owner run the button's Click handlers
 * from code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Editors.CustomIconTextEdit;
using Garvanex.Controls.Helpers;

namespace Garvanex.Controls.UserControls
{
    /// <summary>
    /// A read-only text with its icon, and a button beside it that the owner handles (e.g. to pick a value).
    /// </summary>
    public class GarvanexIconTextEditButton : UserControl
    {
        /// <summary>
        /// The icon takes a fixed 20-pixel strip on the left, and CenterImage shows it centred at
        /// its own size, without scaling.
        /// </summary>
        private readonly PictureBox _icon = new PictureBox { Dock = DockStyle.Left, Width = 20, SizeMode = PictureBoxSizeMode.CenterImage };

        public GarvanexIconTextEditButton()
        {
            IconTextEdit = new IconTextEdit { Dock = DockStyle.Fill, ReadOnly = true };
            SimpleButton = new GarvanexSimpleButton { Dock = DockStyle.Right, Text = "...", Width = 30 };
            // IconTextEdit.Image and IconTextEditProperties.Image both write the same
            // RepositoryItemIconTextEdit, whose setter raises ImageChanged, so setting either one
            // updates the picture box.
            IconTextEditProperties.ImageChanged += ( s, e ) => _icon.Image = IconTextEditProperties.Image;
            // Docking lays out controls from the last added to the first. The icon and button
            // therefore claim their edges before the Fill edit takes the space left between them.
            Controls.Add( IconTextEdit );
            Controls.Add( SimpleButton );
            Controls.Add( _icon );
        }

        public IconTextEdit IconTextEdit { get; private set; }

        public GarvanexSimpleButton SimpleButton { get; private set; }

        public RepositoryItemIconTextEdit IconTextEditProperties
        {
            get { return IconTextEdit.Properties; }
        }

        /// <summary>
        /// Each control gets its own instance when it is created, so ControlStyle starts at
        /// Default.
        /// </summary>
        public GarvanexControlProperties GarvanexControlProperties { get; } = new GarvanexControlProperties();
    }

    public class GarvanexSimpleButton : Button
    {
        /// <summary>Clicks the button from code, whether or not it is shown.</summary>
        public void RaiseClick()
        {
            OnClick( EventArgs.Empty );
        }
    }

    /// <summary>
    /// A captioned GarvanexIconTextEditButton.
    /// </summary>
    public class GarvanexIconEditBox : UserControl
    {
        private readonly Label _caption = new Label { AutoSize = true, Dock = DockStyle.Top };

        public GarvanexIconEditBox()
        {
            AutoSize = true;
            // Both children dock Top. The caption is added last, so it is laid out first and sits
            // above this 24-pixel row.
            GarvanexIconTextEditButton = new GarvanexIconTextEditButton { Dock = DockStyle.Top, Height = 24 };
            Controls.Add( GarvanexIconTextEditButton );
            Controls.Add( _caption );
        }

        public string Caption
        {
            get { return _caption.Text; }
            set { _caption.Text = value; }
        }

        public GarvanexIconTextEditButton GarvanexIconTextEditButton { get; private set; }

        public RepositoryItemIconTextEdit IconTextEditProperties
        {
            get { return GarvanexIconTextEditButton.IconTextEditProperties; }
        }

        /// <summary>
        /// This limits the text edit alone, while IconTextEditButtonMaximumSize limits the whole
        /// row, including the icon and the button.
        /// </summary>
        public Size EditMaximumSize
        {
            get { return GarvanexIconTextEditButton.IconTextEdit.MaximumSize; }
            set { GarvanexIconTextEditButton.IconTextEdit.MaximumSize = value; }
        }

        public Size IconTextEditButtonMaximumSize
        {
            get { return GarvanexIconTextEditButton.MaximumSize; }
            set { GarvanexIconTextEditButton.MaximumSize = value; }
        }

        /// <summary>
        /// When the button is hidden, the Fill edit widens into the space it leaves.
        /// </summary>
        public bool IsButtonVisible
        {
            get { return GarvanexIconTextEditButton.SimpleButton.Visible; }
            set { GarvanexIconTextEditButton.SimpleButton.Visible = value; }
        }
    }
}

namespace Garvanex.Controls.Editors.CustomIconTextEdit
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;

    public enum ImageHorizontalAlignment
    {
        Default
    }

    public class RepositoryItemIconTextEdit : RepositoryItem
    {
        private Image _image;

        public Image Image
        {
            get { return _image; }
            // ImageChanged is raised on every set, even when the same image or null is assigned
            // again.
            set
            {
                _image = value;
                ImageChanged?.Invoke( this, EventArgs.Empty );
            }
        }

        public ImageHorizontalAlignment ImageHorizontalAlignment { get; set; }

        public event EventHandler ImageChanged;
    }

    /// <summary>
    /// A text with an icon (Properties.Image, shown by the control that holds it); EditValue is the text.
    /// </summary>
    public class IconTextEdit : TextEdit
    {
        /// <summary>
        /// A RepositoryItemIconTextEdit owned by this edit. Code that reaches the edit through a
        /// TextEdit reference gets the base Properties instead, not this one.
        /// </summary>
        public RepositoryItemIconTextEdit Properties { get; } = new RepositoryItemIconTextEdit();

        public Image Image
        {
            get { return Properties.Image; }
            set { Properties.Image = value; }
        }
    }
}

namespace Garvanex.Controls.Helpers
{
    public enum ControlStyleKind
    {
        Default,
        NullableButtonEdit
    }

    /// <summary>
    /// Holds a style kind per control, and it starts at Default.
    /// </summary>
    public class GarvanexControlProperties
    {
        public ControlStyleKind ControlStyle { get; set; }
    }
}
