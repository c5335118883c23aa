/*
 * Stacks a caption, a text edit and a grey description in a top-docked, auto-sized column. The
 * properties only forward to those inner controls.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace Garvanex.Controls.UserControls
{
    /// <summary>
    /// A captioned text box with a description below it.
    /// </summary>
    public class GarvanexTextBox : UserControl
    {
        private readonly Label _caption = new Label { AutoSize = true, Dock = DockStyle.Top };
        private readonly Label _description = new Label { AutoSize = true, Dock = DockStyle.Top, ForeColor = SystemColors.GrayText };
        // Narrower than the box: the error icon goes beside it.
        private readonly TextEdit _textEdit = new TextEdit { Dock = DockStyle.Top, MaximumSize = new Size( 380, 0 ) };
        private readonly RepositoryItemTextEdit _textEditProperties = new RepositoryItemTextEdit();

        public GarvanexTextBox()
        {
            AutoSize = true;
            // Docking works from the last added control to the first. The caption, added last,
            // ends up on top and the description, added first, ends up at the bottom.
            Controls.Add( _description );
            Controls.Add( _textEdit );
            Controls.Add( _caption );
        }

        public string Caption
        {
            get { return _caption.Text; }
            set { _caption.Text = value; }
        }

        public string Description
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }

        /// <summary>
        /// A height of 0 leaves the height unlimited, so the default limit only caps the width, at
        /// 380.
        /// </summary>
        public Size EditMaximumSize
        {
            get { return _textEdit.MaximumSize; }
            set { _textEdit.MaximumSize = value; }
        }

        public TextEdit TextEdit
        {
            get { return _textEdit; }
        }

        public RepositoryItemTextEdit TextEditProperties
        {
            get { return _textEditProperties; }
        }
    }
}
