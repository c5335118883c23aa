/*
 * Builds the server editor from a Details page and an Audit Policy page, plus a bottom bar whose
 * Storage button runs StorageCommand. No page edits the storage settings, so ServerViewModel
 * tracks them itself through a snapshot string. Load and ResetChanges record the string, and
 * IsChanged compares the server's current string against it. The storage dialog writes into
 * Resource, so its edits go to the server with the rest of the object in ApplyChanges.
 */
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Storage;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.Server
{
    /// <summary>
    /// The server editor: its details, its audit policy, and a button that opens its storage dialog.
    /// </summary>
    public class ServerView : ResourceView<CentralServer.Server>
    {
        public ServerView()
        {
            // The Audit Policy view is created by its Activator only when that page is needed.
            ViewInfos.Add( PageViewType.AuditPolicy, new ViewInfo
            {
                Text = Resources.ServerView_AuditPolicy_Text,
                Image = ImageHelper.GetImage16( ImageType.Event ),
                Activator = () => new AuditPolicyView()
            } );
            var viewModel = new ServerViewModel();
            viewModel.PageViewModelInfos.Register( new PageViewModelInfo( PageViewType.Details ) );
            viewModel.PageViewModelInfos.Register( new PageViewModelInfo( PageViewType.AuditPolicy ) );
            ViewModel = viewModel;
            var storage = new Button { Text = Resources.ServerView_Storage_Text, AutoSize = true };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.Add( storage );
            Controls.Add( bar );
            ControlBindings.AddCommandBinding( storage, viewModel.StorageCommand );
        }
    }

    /// <summary>
    /// StorageCommand edits the server's storage in the storage dialog; what its OK writes into the server counts
    /// as a change, which Save sends with the server.
    /// </summary>
    public class ServerViewModel : ResourceViewModel<CentralServer.Server>
    {
        /// <summary>
        /// Snapshot of GetStorage at the last load or reset.
        /// </summary>
        private string _storage;

        public ServerViewModel()
        {
            StorageCommand = new HardCommand( () =>
            {
                // The state is refreshed only when the dialog returns true, so IsChanged is
                // re-evaluated and Apply can enable.
                if ( new StorageViewModel( Resource ).ShowDialog() ) UpdateState();
            }, () => Resource != null );
            RegisterCommand( StorageCommand );
            // Counts as changed when the current string differs from the snapshot; never changed
            // while no server is loaded.
            RegisterGetIsChangedDelegate( () => Resource != null && GetStorage( Resource ) != _storage );
            // Re-snapshots after a save; null while no server is loaded.
            RegisterResetChangesDelegate( () => _storage = Resource == null ? null : GetStorage( Resource ) );
        }

        public ICommand StorageCommand { get; private set; }

        protected override void Load( CentralServer.Server resource, ObjectResult response )
        {
            // Show calls Load but not this view model's own ResetChanges, so the snapshot has to
            // be taken here after each load.
            _storage = GetStorage( resource );
        }

        private static string GetStorage( CentralServer.Server server )
        {
            // Builds one comparable string from every storage field. For example, directories (1,
            // D:\Rec, 500) and (2, E:\Rec, 0) with the window on give
            // "1;D:\Rec;500|2;E:\Rec;0|from;to;True". Any change of order, path, quota or window
            // changes it, and an empty directory list makes it start with "|".
            return string.Join( "|", server.StorageDirectories.Select( x => x.Id + ";" + x.Path + ";" + x.QuotaSpace ) ) + "|" +
                   server.EraserTimeIntervalFromTime + ";" + server.EraserTimeIntervalToTime + ";" + server.IsEraserTimeIntervalAvailable;
        }
    }
}
