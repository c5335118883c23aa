/*
 * Builds a modal picker over the server's resources. It fetches objects of every CSObjectTypes
 * value, keeps those the filter accepts, puts the optional default resource first, and shows them
 * by title in a list with OK and Cancel. SelectOrganization reaches it through SelectResource,
 * which supplies a type filter and a none entry.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.Common
{
    public static partial class Utils
    {
        /// <summary>
        /// Lets the user pick, in a modal dialog, defaultResource (when given) or one of the server's resources that filter
        /// passes, starting at resource. False, leaving resource as it is, when the user cancels.
        /// </summary>
        public static bool SelectAddableResource( ref IResource resource, string caption, string tableCaption, Func<IResource, bool> filter,
                                                  IResource defaultResource )
        {
            // Every object type is requested, so the filter alone decides which resources are
            // offered.
            var request = new ObjectRequestEx( (CSObjectTypes[])Enum.GetValues( typeof( CSObjectTypes ) ) );
            var resources = new[] { defaultResource }.Where( x => x != null ).Concat( Globals.CurrentSession.DataManager.Do( x => x.GetObjects( request ) )
                .GetCsObjects<IResource>().Where( filter ) ).ToList();
            var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Title", IntegralHeight = false };
            var ok = new Button { Text = Resources.Utils_SelectAddableResource_Ok, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Resources.Utils_SelectAddableResource_Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.AddRange( new Control[] { cancel, ok } );
            using ( var form = new Form
            {
                Text = caption, Size = new Size( 400, 450 ), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false,
                MinimizeBox = false, MaximizeBox = false, AcceptButton = ok, CancelButton = cancel
            } )
            {
                // The fill list is added first so that the label and buttons added after it are
                // docked to their edges before the list takes the rest.
                form.Controls.AddRange( new Control[] { list, buttons, new Label { Text = tableCaption, Dock = DockStyle.Top } } );
                list.Items.AddRange( resources.ToArray<object>() );
                int id = resource != null ? resource.Id : 0;
                // Example: with items [None, A (id 5), B (id 9)] and resource B, FindIndex gives
                // 2. A resource not in the list gives -1, which Math.Max turns into 0, the first
                // item. An empty list selects nothing.
                list.SelectedIndex = resources.Count == 0 ? -1 : Math.Max( 0, resources.FindIndex( x => x.Id == id ) );
                // A double click accepts like OK and closes the modal dialog.
                list.DoubleClick += ( s, e ) => form.DialogResult = DialogResult.OK;
                if ( form.ShowDialog() != DialogResult.OK ) return false;
            }
            resource = (IResource)list.SelectedItem;
            return true;
        }

        public static bool SelectOrganization( ref IResource resource )
        {
            return SelectResource( ref resource, Resources.Utils_SelectOrganization_Caption, true, CSObjectTypes.Organization );
        }
    }
}
