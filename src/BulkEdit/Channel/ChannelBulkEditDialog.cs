/*
 * Shows a small modal dialog that lists every MotionDetectorUpdateMode by the caption from its
 * DisplayAttribute, and returns the mode the user picks. Ask builds the dialog, shows it, casts
 * the combo box's selected key back to a mode on OK, and disposes the dialog. Each combo box item
 * pairs a mode with its caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Garvanex.Shell.Views.BulkEdit.Channel
{
    /// <summary>
    /// Asks for the motion detector mode that a bulk edit gives the selected channels.
    /// </summary>
    public class ChannelBulkEditDialog : Form
    {
        private readonly ComboBox _modes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };

        public ChannelBulkEditDialog()
        {
            Text = Properties.Resources.ChannelBulkEdit_Text;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // The items are KeyValuePair pairs, so the caption (Value) is what the user sees and
            // SelectedValue gives the mode (Key) that Ask casts back.
            _modes.DisplayMember = "Value";
            _modes.ValueMember = "Key";
            _modes.DataSource = Enum.GetValues( typeof( MotionDetectorUpdateMode ) ).Cast<MotionDetectorUpdateMode>()
                                    .Select( x => new KeyValuePair<MotionDetectorUpdateMode, string>( x, GetCaption( x ) ) ).ToList();
            // Clicking a button that has a DialogResult closes the modal dialog with that result.
            // AcceptButton and CancelButton below also tie OK to Enter and Cancel to Escape.
            var ok = new Button { Text = Properties.Resources.StorageDialogView_OkButtonText, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Properties.Resources.StorageDialogView_CancelButtonText, DialogResult = DialogResult.Cancel };
            var layout = new FlowLayoutPanel { AutoSize = true, Padding = new Padding( 8 ) };
            layout.Controls.AddRange( new Control[] { new Label { Text = Properties.Resources.ChannelBulkEdit_MotionDetector, AutoSize = true }, _modes, ok, cancel } );
            // Breaking the flow after the combo box puts the label and combo box on the first row
            // and the OK and Cancel buttons on the second.
            layout.SetFlowBreak( _modes, true );
            Controls.Add( layout );
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static string GetCaption( MotionDetectorUpdateMode mode )
        {
            // Reads the DisplayAttribute of the enum field that the mode names, so each mode
            // passed in must be a defined value whose field has that attribute. GetName returns
            // the attribute's name, localized when the attribute names a resource type.
            return typeof( MotionDetectorUpdateMode ).GetField( mode.ToString() ).GetCustomAttribute<DisplayAttribute>().GetName();
        }

        /// <summary>
        /// The mode picked, or null when the user cancels.
        /// </summary>
        public static MotionDetectorUpdateMode? Ask()
        {
            using ( var dialog = new ChannelBulkEditDialog() )
            {
                return dialog.ShowDialog() == DialogResult.OK ? (MotionDetectorUpdateMode)dialog._modes.SelectedValue : null;
            }
        }
    }
}
