/*
 * Lets the user edit a server's storage directories and eraser time window in a two-page dialog,
 * leaving the server untouched until OK. The constructor clones the server into Server, builds
 * both pages and loads the directories table with rows that wrap the clone's directories, sorted
 * by PriorityIndex. DirectoryEditorViewModel follows the table's current row. On Save it writes
 * the path and quota into that row's directory and adds a new row to the table. Apply then copies
 * the table's order and the clone's eraser settings back into the original server.
 */
using System;
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// The storage of the server being edited. The dialog's pages edit a copy (Server); Apply writes its directories,
    /// in their order, and its eraser window back into the server.
    /// </summary>
    public class StorageViewModel
    {
        /// <summary>
        /// The server passed in; it is read once in the constructor and written only by Apply.
        /// </summary>
        private readonly CentralServer.Server _server;

        public StorageViewModel( CentralServer.Server server )
        {
            _server = server;
            Server = (CentralServer.Server)server.Clone();
            Directories = new DirectoriesPageViewModel( this );
            RetentionQuota = new RetentionQuotaPageViewModel( this );
            // Each row's drive type comes from the original directory's path: a path starting with
            // \\ or // (such as \\host\share) is Shared, and any other path, or a null path, is
            // Local.
            Directories.Table.Load( Globals.CurrentSession, Server, server.StorageDirectories
                .Select( ( x, i ) => new StorageDirectoryData( x, x.Path != null && ( x.Path.StartsWith( @"\\" ) || x.Path.StartsWith( "//" ) ) ? StorageDriveType.Shared : StorageDriveType.Local )
                {
                    // The row's Directory is set to the entry at the same index in Server's list,
                    // so edits land on the clone's list; this relies on the clone keeping the
                    // list's order and length.
                    Directory = Server.StorageDirectories[i]
                } ).OrderBy( x => x.Directory.PriorityIndex ).ToList() );
        }

        public CentralServer.Server Server { get; private set; }
        public DirectoriesPageViewModel Directories { get; private set; }
        public RetentionQuotaPageViewModel RetentionQuota { get; private set; }

        /// <summary>
        /// A directory was edited.
        /// </summary>
        public event EventHandler StoragesChanged;

        public void OnStoragesChanged()
        {
            EventHandler handler = StoragesChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        public void Apply()
        {
            // The table's rows, in their displayed order, become the server's directory list,
            // including any rows the editor added.
            _server.StorageDirectories = Directories.Table.Items.Select( x => x.Directory ).ToList();
            // Priorities are renumbered from 1 in that order: three rows get 1, 2 and 3, whatever
            // values they held before.
            for ( var i = 0; i < _server.StorageDirectories.Count; i++ ) _server.StorageDirectories[i].PriorityIndex = i + 1;
            // Only the three eraser window fields are taken from the clone; other changes to
            // Server are not copied back.
            _server.EraserTimeIntervalFromTime = Server.EraserTimeIntervalFromTime;
            _server.EraserTimeIntervalToTime = Server.EraserTimeIntervalToTime;
            _server.IsEraserTimeIntervalAvailable = Server.IsEraserTimeIntervalAvailable;
        }

        /// <summary>
        /// Shows the storage dialog; its OK applies.
        /// </summary>
        public bool ShowDialog()
        {
            var dialog = new StorageDialogViewModel();
            dialog.Pages.Add( Directories );
            dialog.Pages.Add( RetentionQuota );
            // Cancelling returns false and leaves the server unchanged; Apply runs only when the
            // dialog returns true.
            if ( !new StorageDialogView { ViewModel = dialog }.ShowDialog() ) return false;
            Apply();
            return true;
        }
    }

    [View( typeof( DirectoriesPageView ) )]
    public class DirectoriesPageViewModel : PageViewModel
    {
        public DirectoriesPageViewModel( StorageViewModel parent )
        {
            Parent = parent;
            EditorViewModel = new DirectoryEditorViewModel( this );
            Table = new DirectoriesTableViewModel( this );
            // The editor always shows the table's current row; the editor is created before the
            // table, so the handler has a target.
            Table.CurrentChanged += ( s, e ) => EditorViewModel.TableItem = Table.Current;
        }

        public StorageViewModel Parent { get; private set; }
        public DirectoriesTableViewModel Table { get; private set; }
        public DirectoryEditorViewModel EditorViewModel { get; private set; }

        /// <summary>
        /// Where a new shared directory points on its share.
        /// </summary>
        public string DefaultPath
        {
            get { return "Recordings"; }
        }
    }

    /// <summary>
    /// Edits the path and quota of TableItem, the table's current row or a new directory. Save writes them into it,
    /// and a new directory joins the table.
    /// </summary>
    public class DirectoryEditorViewModel : CommandViewModel
    {
        private readonly DirectoriesPageViewModel _parent;
        private DirectoriesTableItem _tableItem;
        private string _path;
        private long _quotaSpace;

        public DirectoryEditorViewModel( DirectoriesPageViewModel parent )
        {
            _parent = parent;
            // Both rules pass while no row is selected, so an empty editor shows no errors.
            AddValidationRule( () => Path, () => this, x => x.TableItem == null || !string.IsNullOrWhiteSpace( x.Path ),
                               x => Resources.GenericValidation_FieldCannotBeEmptyOrSpaces_ErrorFormat );
            // QuotaSpace is in MB and must be at least 1.
            AddValidationRule( () => QuotaSpace, () => this, x => x.TableItem == null || x.QuotaSpace > 0,
                               x => string.Format( Resources.Validation_FieldValueMustBeInRangeFormat, 1, long.MaxValue ) );
            // Save is offered only for a selected or new row whose fields pass both rules.
            this.SetCommand( x => x.SaveCommand, new HardCommand( Save, () => TableItem != null && IsValid ) );
        }

        public DirectoriesTableItem TableItem
        {
            get { return _tableItem; }
            set
            {
                _tableItem = value;
                // Switching rows discards unsaved edits: the fields are reloaded from the new
                // row's directory, or cleared to null and 0.
                Path = value == null ? null : value.Directory.Path;
                QuotaSpace = value == null ? 0 : value.Directory.QuotaSpace;
                OnPropertyChanged( "TableItem" );
                UpdateState();
            }
        }

        public string Path
        {
            get { return _path; }
            set { SetProperty2( ref _path, value ); }
        }

        /// <summary>
        /// MB.
        /// </summary>
        public long QuotaSpace
        {
            get { return _quotaSpace; }
            set { SetProperty2( ref _quotaSpace, value ); }
        }

        public ICommand SaveCommand { get; private set; }

        private void Save()
        {
            DirectoriesTableItem item = TableItem;
            item.Directory.Path = Path;
            item.Directory.QuotaSpace = QuotaSpace;
            // A new directory joins the table only on its first Save; later Saves update it in
            // place.
            if ( item.IsNew )
            {
                item.IsNew = false;
                _parent.Table.Items.Add( item );
                _parent.Table.Current = item;
            }
            // Subscribers are told of every Save, whether the row is new or not.
            _parent.Parent.OnStoragesChanged();
        }
    }

    /// <summary>
    /// A row of the directories table; FreeSpace and TotalSpace are bytes, of the directory's disk.
    /// </summary>
    public class DirectoriesTableItem
    {
        public DirectoriesTableItem( StorageDirectoryData data )
        {
            DirectoryData = data;
        }

        public StorageDirectoryData DirectoryData { get; private set; }

        public StorageDirectory Directory
        {
            get { return DirectoryData.Directory; }
        }

        public bool IsNew { get; set; }

        /// <summary>
        /// Path and QuotaSpace read through to the directory, so a row shows what Save wrote
        /// without being rebuilt.
        /// </summary>
        public string Path
        {
            get { return Directory.Path; }
        }

        public StorageDriveType DriveType
        {
            get { return DirectoryData.DriveType; }
        }

        public long QuotaSpace
        {
            get { return Directory.QuotaSpace; }
        }

        /// <summary>
        /// Unlike the other columns, these are not derived from the directory; whoever sets them
        /// supplies bytes.
        /// </summary>
        public long FreeSpace { get; set; }
        public long TotalSpace { get; set; }
    }
}
