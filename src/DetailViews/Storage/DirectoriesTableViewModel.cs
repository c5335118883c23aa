/*
 * Holds the ordered, bindable table of recording directories for one server, along with the
 * commands that create, delete and reorder its rows. Load fills Items from the supplied directory
 * data and then asks the server connection for disk information. That information sets each row's
 * free and total space and also decides which local disk paths no row uses yet. The create
 * commands build a new unsaved row and hand it to the parent's editor instead of adding it to
 * Items, while delete and move change Items directly. Load must run first, since it sets the
 * connection and disk information that other members read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Data;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Views.DetailViews.Server;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// ViewModel for managing saving directories.
    /// </summary>
    public class DirectoriesTableViewModel : CommandViewModel
                                           , ISearchable
                                           , ISelectItems
                                           , ICurrent
                                           , IDeleteItems
    {
        #region " Private variables "
        /// <summary>
        /// Items
        /// </summary>
        private readonly UiBindingList<DirectoriesTableItem> _items = new UiBindingList<DirectoriesTableItem>();
        /// <summary>
        /// Current connection
        /// </summary>
        private GarvanexConnection _connection;
        /// <summary>
        /// Current item.
        /// </summary>
        private DirectoriesTableItem _current;
        /// <summary>
        /// Information about storage.
        /// </summary>
        private List<RecordingDiskInformation> _infos;
        /// <summary>
        /// Selected items.
        /// </summary>
        private IEnumerable _selectedItems;
        /// <summary>
        /// Current server.
        /// </summary>
        private CentralServer.Server _server;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public DirectoriesTableViewModel(DirectoriesPageViewModel parent)
        {
            this.Parent = parent;

            // Each command pairs an execute method with a can-execute check that reads Current,
            // Items or the cached disk information.
            this.SetCommand(x => x.DeleteCommand, new HardCommand(this.ExecuteDeleteCommand, this.CanExecuteDeleteCommand));
            this.SetCommand(x => x.MoveUpCommand, new HardCommand(this.ExecuteMoveUpCommand, this.CanExecuteMoveUpCommand));
            this.SetCommand(x => x.MoveDownCommand, new HardCommand(this.ExecuteMoveDownCommand, this.CanExecuteMoveDownCommand));
            this.SetCommand(x => x.CreateSharedDirectoryCommand, new HardCommand(this.ExecuteCreateSharedDirectoryCommand, this.CanExecuteCreateSharedDirectoryCommand));
            this.SetCommand(x => x.CreateLocalDirectoryCommand, new HardCommand(this.ExecuteCreateLocalDirectoryCommand, this.CanExecuteCreateLocalDirectoryCommand));

            // The grandparent is reached through Parent, so the parent passed in must be non-null
            // and already have its own Parent set, or this line throws.
            this.Parent.Parent.StoragesChanged += Parent_StoragesChanged;
        }

        /// <summary>
        /// Create local directory command.
        /// </summary>
        public ICommand CreateLocalDirectoryCommand { get; private set; }
        /// <summary>
        /// Create shared directory command.
        /// </summary>
        public ICommand CreateSharedDirectoryCommand { get; private set; }
        /// <summary>
        /// Current item.
        /// </summary>
        public DirectoriesTableItem Current
        {
            get { return _current; }
            set
            {   
                // UpdateState and CurrentChanged run only when SetField reports a change, so
                // assigning the item that is already current raises nothing.
                if(this.SetField(ref _current, value))
                {
                    this.UpdateState();
                    this.OnCurrentChanged();
                }
            }
        }
        /// <summary>
        /// Delete command.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }
        /// <summary>
        /// Items.
        /// </summary>
        public BindingList<DirectoriesTableItem> Items
        {
            get { return _items; }
        }
        /// <summary>
        /// Move item down command.
        /// </summary>
        public ICommand MoveDownCommand { get; private set; }
        /// <summary>
        /// Move item up command.
        /// </summary>
        public ICommand MoveUpCommand { get; private set; }
        /// <summary>
        /// Parent model.
        /// </summary>
        public DirectoriesPageViewModel Parent { get; private set; }

        #region ICurrent Members
        object ICurrent.Current
        {
            get{ return this.Current; }
            // The cast lets null through but throws InvalidCastException for any object that is
            // not a DirectoriesTableItem.
            set{ this.Current = (DirectoriesTableItem)value;}
        }
        
        public event EventHandler CurrentChanged;
        #endregion
        #region IDeleteItems Members
        public event EventHandler<DeleteEventArgs> Deleted;
        #endregion
        #region ISearchable Members
        public void Search(string criteria)
        {
        }
        #endregion
        #region ISelectItems Members
        public IEnumerable GetSelectedItems()
        {
            // Before any selection is set, or after null is set, callers get an empty sequence
            // rather than null.
            return _selectedItems ?? Enumerable.Empty<DirectoriesTableItem>();
        }

        public void SetSelectedItems(IEnumerable items)
        {
            // The sequence reference is stored as given, without being enumerated.
            _selectedItems = items;

            this.OnSelectedItemsChanged();
        }
        public event EventHandler SelectedItemsChanged;
        #endregion
        
        /// <summary>
        /// Returns available local directories.
        /// </summary>
        /// <returns></returns>
        public IList<RecordingDiskInformation> GetAvailableLocalDirectores()
        {
            // Returns the disk entries whose Path equals no row's Directory.Path. With no disk
            // information loaded the list is empty, which also disables
            // CreateLocalDirectoryCommand.
            var result = new List<RecordingDiskInformation>();

            if(_infos == null)
            {
                return result;
            }

            foreach(var info in _infos)
            {
                // Matching here is by exact path string, unlike UpdateRecordingInfo, which matches
                // by path root. For example, a row at "D:\Rec" does not hide a disk entry "D:\",
                // and the string == comparison is ordinal and case-sensitive.
                DirectoriesTableItem item = this.Items.FirstOrDefault(x => x.Directory.Path == info.Path);
                
                if(item == null)
                {
                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads storages.
        /// </summary>
        /// <param name="dirs"></param>
        public void Load(GarvanexConnection connection, CentralServer.Server server, IList<StorageDirectoryData> dirs)
        {
            // The connection and server are kept for later calls, and UpdateRecordingInfo at the
            // end of this method reads _connection.
            _connection = connection;
            _server = server;

            using(this.Items.SuspendListChangedEvents())
            {
                this.Items.Clear();

                foreach(StorageDirectoryData dir in dirs)
                {
                    // PriorityIndex is taken from the count before the Add, so rows are numbered
                    // from 1 in the order of dirs: the first gets 1 and the third gets 3.
                    var item = new DirectoriesTableItem(dir)
                    {
                        Directory = { PriorityIndex = this.Items.Count + 1 }
                    };

                    this.Items.Add(item);
                }

                // This runs after all rows exist, because it attaches disk space to rows by
                // matching path roots.
                this.UpdateRecordingInfo();
            }
        }

        #region " Event invoking "
        /// <summary>
        /// Raises the <see cref="CurrentChanged"/> event.
        /// </summary>
        protected virtual void OnCurrentChanged()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = this.CurrentChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Raises the <see cref="Deleted"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnDeleted(DeleteEventArgs e)
        {
            var handler = this.Deleted;
            if (handler != null) handler(this, e);
        }
        /// <summary>
        /// Raises the <see cref="SelectedItemsChanged"/> event.
        /// </summary>
        protected virtual void OnSelectedItemsChanged()
        {
            var handler = this.SelectedItemsChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
        #endregion
        #region " Command execution "
        /// <summary>
        /// Returns <c>true</c> if <see cref="CreateLocalDirectoryCommand"/> can be executed, 
        /// otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCreateLocalDirectoryCommand()
        {
            // The command is enabled only while at least one disk entry from the last
            // UpdateRecordingInfo has a path that no row uses.
            return GetAvailableLocalDirectores().Any();
        }
        /// <summary>
        /// Returns <c>true</c> if <see cref="CreateSharedDirectoryCommand"/> can be executed, 
        /// otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCreateSharedDirectoryCommand()
        {
            return true;
        }
        /// <summary>
        /// Returns <c>true</c> if <see cref="DeleteCommand"/> can be executed, 
        /// otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteDeleteCommand()
        {
            return _current != null;
        }
        /// <summary>
        /// Returns <c>true</c> if <see cref="MoveDownCommand"/> can be executed, 
        /// otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteMoveDownCommand()
        {
            // Current is checked first, so Last() is evaluated only when a row is current, and the
            // last row cannot move further down.
            return _current != null && this.Items.Last() != _current;
        }
        /// <summary>
        /// Returns <c>true</c> if <see cref="MoveUpCommand"/> can be executed, 
        /// otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteMoveUpCommand()
        {
            // This mirrors the rule for moving down: the first row cannot move up.
            return this.Current != null && this.Items.First() != this.Current;
        }
        /// <summary>
        /// Executes <see cref="CreateLocalDirectoryCommand"/>.
        /// </summary>
        private void ExecuteCreateLocalDirectoryCommand()
        {
            // Takes the last unused disk entry; when none is left, the new directory gets a null
            // Path.
            RecordingDiskInformation info = GetAvailableLocalDirectores().LastOrDefault();

            // The Id comes from the session's id generator, and PriorityIndex Items.Count + 1
            // ranks the new directory after every existing row, for example 4 when three rows
            // exist.
            var directory = new StorageDirectory
                                {
                                    Path = info == null? null : info.Path,
                                    StorageId = 0,
                                    QuotaSpace = 20480,
                                    Id = Globals.CurrentSession.IdGenerator.GetNextId(),
                                    PriorityIndex = Items.Count + 1
                                };
            var data = new StorageDirectoryData(null, StorageDriveType.Local)
                          {
                              Directory = directory
                          };

            var item = new DirectoriesTableItem(data) {IsNew = true};

            // The new row is only handed to the parent's editor, flagged IsNew; this method does
            // not add it to Items.
            this.Parent.EditorViewModel.TableItem = item;
        }
        /// <summary>
        /// Executes <see cref="CreateSharedDirectoryCommand"/>.
        /// </summary>
        private void ExecuteCreateSharedDirectoryCommand()
        {
            // GetFullPath normalizes the UNC path built from the fixed prefix and the parent's
            // DefaultPath, for example by collapsing "." and ".." segments; the other fields match
            // the local directory case.
            var directory = new StorageDirectory
                                {
                                    Path = System.IO.Path.GetFullPath(@"\\Server\Share\" + Parent.DefaultPath),
                                    StorageId = 0,
                                    QuotaSpace = 20480,
                                    Id = Globals.CurrentSession.IdGenerator.GetNextId(),
                                    PriorityIndex = Items.Count + 1
                                };
            var data = new StorageDirectoryData(null, StorageDriveType.Shared)
                          {
                              Directory = directory
                          };

            var item = new DirectoriesTableItem(data) {IsNew = true};

            this.Parent.EditorViewModel.TableItem = item;
        }
        /// <summary>
        /// Executes <see cref="DeleteCommand"/>.
        /// </summary>
        private void ExecuteDeleteCommand()
        {
            // Confirmation is asked only when the row has an original directory with encryption
            // enabled; rows without an original directory are removed without asking.
            if (_current.DirectoryData.OriginalDirectory != null
                    && _current.DirectoryData.OriginalDirectory.IsEncryptionEnabled)
            {
                DialogResult result = DialogUtils.ShowConfirmation(
                        Resources.DirectoriesTableViewModel_DeleteEncryptedDirectoryQuestion,
                        Resources.DirectoriesTableViewModel_DeleteEncryptedDirectoryDescription,
                        Resources.Dialog_Caption_Confirmation,
                        MessageBoxIcon.Question,
                        null);

                // Any answer other than Yes leaves Items unchanged.
                if(result != DialogResult.Yes)
                {
                    return;
                }
            }
            Items.Remove(_current);
        }
        /// <summary>
        /// Executes <see cref="MoveDownCommand"/>.
        /// </summary>
        private void ExecuteMoveDownCommand()
        {
            MoveItem(1);
        }
        /// <summary>
        /// Executes <see cref="MoveUpCommand"/>.
        /// </summary>
        private void ExecuteMoveUpCommand()
        {
            MoveItem(-1);
        }
        /// <summary>
        /// Moves item.
        /// </summary>
        /// <param name="delta"></param>
        private void MoveItem(int delta)
        {
            // The move relies on the can-execute checks keeping Current in Items and idx + delta
            // in range. For example, idx 2 with delta -1 puts the item at 1 and shifts the former
            // row 1 down to 2.
            int idx = this.Items.IndexOf(this.Current);
            DirectoriesTableItem item = this.Items[idx];


            using (this.Items.SuspendListChangedEvents(false))
            {
                this.Items.RemoveAt(idx);
                this.Items.Insert(idx + delta, item);
            }

            // ResetItem raises an item-changed notification at each of the two swapped positions,
            // so bound controls redraw both rows.
            this.Items.ResetItem(idx);
            this.Items.ResetItem(idx + delta);
            this.UpdateState();
        }
        #endregion
        #region " Events handlers "
        /// <summary>
        /// Handles <see cref="Parent.StoragesChanged"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Parent_StoragesChanged(object sender, EventArgs e)
        {
            // ResetBindings raises a Reset ListChanged event, so bound controls reread every row.
            this.Items.ResetBindings();
        }
        #endregion

        /// <summary>
        /// Updates recording information.
        /// </summary>
        private void UpdateRecordingInfo()
        {
            // Load must have set _connection first; the result is cached in _infos, which also
            // feeds GetAvailableLocalDirectores.
            this._infos = _connection.DataManager.Do(x => x.GetRecordingDiskInformation());

            // A null result leaves the rows' space values as they were and keeps the available
            // local directory list empty.
            if(this._infos == null)
            {
                return;
            }

            using(this.Items.SuspendListChangedEvents())
            {
                foreach(var info in this._infos)
                {
                    // Rows are matched to a disk by path root, so a row at D:\Rec gets the figures
                    // of disk D:\; only the first matching row per disk is updated.
                    DirectoriesTableItem item = this.Items.FirstOrDefault(x => System.IO.Path.GetPathRoot(x.Directory.Path)==System.IO.Path.GetPathRoot(info.Path));

                    if(item != null)
                    {
                        // Multiplying by 1048576 (1024 × 1024) turns megabytes into bytes. The
                        // long literal makes the arithmetic 64-bit, so 4096 MB gives 4294967296
                        // without overflow.
                        item.FreeSpace = info.FreeSpaceMB * 1048576L;
                        item.TotalSpace = info.TotalSpaceMB * 1048576L;
                    }
                }
            }
        }
    }
}
