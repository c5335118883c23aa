using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.Common
{
    /// <summary>
    /// Pickers of the server's resources.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Lets the user pick one of the server's mail servers, or none when allowNone; resource gets the pick.
        /// Returns false when the user cancels.
        /// </summary>
        public static bool SelectMailServer( ref IResource resource, bool allowNone )
        {
            return SelectResource( ref resource, Resources.Utils_SelectMailServer_Caption, allowNone, CSObjectTypes.MailServer );
        }

        /// <summary>
        /// A modal list of the server's resources of the given kinds, the current one selected.
        /// </summary>
        public static bool SelectResource( ref IResource resource, string caption, bool allowNone, params CSObjectTypes[] types )
        {
            var resources = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( types ) ) )
                                   .GetCsObjects<IResource>().OrderBy( x => x.Title ).ToList();
            if ( allowNone )
            {
                resources.Insert( 0, new Resource { Title = Resources.Utils_None_Text } );
            }
            using ( var form = new Form { Text = caption, Width = 360, Height = 420, StartPosition = FormStartPosition.CenterParent,
                                          MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false } )
            {
                var list = new ListView { Dock = DockStyle.Fill, View = View.List, MultiSelect = false, HideSelection = false, SmallImageList = new ImageList() };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                var ok = new Button { Text = Resources.StorageDialogView_OkButtonText, DialogResult = DialogResult.OK };
                buttons.Controls.Add( new Button { Text = Resources.StorageDialogView_CancelButtonText, DialogResult = DialogResult.Cancel } );
                buttons.Controls.Add( ok );
                form.Controls.Add( list );
                form.Controls.Add( buttons );
                form.AcceptButton = ok;
                int currentId = resource == null ? 0 : resource.Id;
                foreach ( IResource item in resources )
                {
                    list.SmallImageList.Images.Add( ImageHelper.GetImage16( item ) );
                    list.Items.Add( new ListViewItem( item.Title, list.SmallImageList.Images.Count - 1 ) { Tag = item, Selected = item.Id == currentId } );
                }
                list.DoubleClick += ( s, e ) => form.DialogResult = DialogResult.OK;
                if ( form.ShowDialog() != DialogResult.OK || list.SelectedItems.Count != 1 )
                {
                    return false;
                }
                resource = (IResource)list.SelectedItems[0].Tag;
                return true;
            }
        }
    }
}
