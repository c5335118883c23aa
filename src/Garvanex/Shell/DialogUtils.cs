using System;
using System.Windows.Forms;

namespace Garvanex.Shell
{
    public static class DialogUtils
    {
        /// <summary>
        /// Shows a message box (text, caption, buttons, icon); a test may put a recorder in its place.
        /// </summary>
        public static Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Show =
            ( text, caption, buttons, icon ) => MessageBox.Show( text, caption, buttons, icon );

        public static void ShowError( string message )
        {
            Show( message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error );
        }

        public static DialogResult ShowConfirmation( string question, string description, string caption, MessageBoxIcon icon, IWin32Window owner )
        {
            return Show( string.IsNullOrEmpty( description ) ? question : question + Environment.NewLine + Environment.NewLine + description,
                         caption, MessageBoxButtons.YesNo, icon );
        }
    }
}
