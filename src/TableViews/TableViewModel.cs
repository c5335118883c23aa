/*
 * Keeps a filterable, selectable table of items for a view. Data is loaded by running the abstract
 * GetData and the optional SortData on a task, then placed in a bound list; afterwards each item's
 * visibility is worked out again from the search string and the active filters. A one-slot
 * semaphore stops two reloads from overlapping. OnBeginUpdate and OnEndUpdate keep a nesting
 * counter, so BeginUpdate and EndUpdate fire only at the outermost level. Changes to selection,
 * the current item and filter activation flow into RefreshFilters or the command-state refresh,
 * and CSV export passes a chosen file path to ExportToCsv subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Infrastructure.Exceptions;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.TableViews
{
    /// <summary>
    /// T must be a reference type implementing ITableItem, because this class writes each item's
    /// own IsSelected and IsVisible flags rather than keeping separate sets.
    /// </summary>
    public abstract class TableViewModel<T> : CommandViewModel, ITableViewModel
        where T : class, ITableItem
    {
        /// <summary>
        /// Holds the commands shown for the table; UpdateActions raises CanExecuteChanged on every
        /// non-null entry.
        /// </summary>
        private readonly ObservableCollection<UserAction> _actions;
        private readonly UserAction _clearAllFiltersCommand;
        private readonly UserAction _clearSelectionCommand;
        private readonly ObservableCollection<TableFilter<T>> _filters;
        private readonly ICommand _itemDefaultCommand;
        private readonly UiBindingList<T> _items;
        /// <summary>
        /// RefreshFilters skips its work while this reports IsBusy. ExecuteClearAllFiltersCommand
        /// takes its Lock around the loop that clears IsActive, then calls RefreshFilters once
        /// itself.
        /// </summary>
        private readonly SimpleMonitor _refreshMonitor;
        /// <summary>
        /// Initial and maximum count of one let only one RefreshDataAsync run at a time; a second
        /// call waits and then reloads again.
        /// </summary>
        private readonly SemaphoreSlim _refreshSemaphoreSlim;

        private T _current;
        private bool _isEnabled;
        /// <summary>
        /// Set after awaits inside RefreshDataAsync and read through IsError; true when the last
        /// load returned null or threw.
        /// </summary>
        private volatile bool _isError;
        private string _searchString;
        /// <summary>
        /// Nesting depth of OnBeginUpdate/OnEndUpdate pairs; every begin must be matched by an end.
        /// </summary>
        private int _updateCounter;

        protected TableViewModel()
        {
            _actions = new NonResetableObservableCollection<UserAction>();
            _items = new UiBindingList<T>();
            _refreshMonitor = new SimpleMonitor();
            _refreshSemaphoreSlim = new SemaphoreSlim( 1, 1 );
            _isEnabled = true;

            RegisterProperty<TableViewModel<T>, bool>( x => x.IsUpdating, false );
            // Not placed in Actions; it is exposed through ClearAllFiltersCommand, and
            // RefreshFilters rewrites its text with the visible-item count.
            _clearAllFiltersCommand = new UserAction( ExecuteClearAllFiltersCommand, CanExecuteClearAllFiltersCommand )
                                          { Text = Resources.TableViewModel_ClearAllFilters_Text };
            // The only action the base adds; SetSelectedItems replaces its text with the selected
            // count whenever the selection is not empty.
            _clearSelectionCommand = new UserAction( ExecuteClearSelectionCommand, CanExectuteClearSelectionCommand )
                                         {
                                             Text = Resources.TableViewModel_ClearSelection_Text,
                                             ActionType = UserActionType.ClearSelection,
                                             IsDefault = true
                                         };
            _itemDefaultCommand = new HardCommand( ExecuteNavigateToItemCommand, CanExecuteNavigateToItemCommand );
            Actions.Add( _clearSelectionCommand );
            _filters = new NonResetableObservableCollection<TableFilter<T>>();
            // Hooks each filter added later, so toggling its IsActive recomputes visibility.
            _filters.CollectionChanged += FiltersCollectionChanged;

            // Any state change re-evaluates CanExecute for every action.
            StateChanged += TableViewModel_Updating;
        }

        private void TableViewModel_Updating( object sender, EventArgs e )
        {
            UpdateActions();
        }

        public ObservableCollection<TableFilter<T>> Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// Number of items with IsVisible set after the last RefreshFilters.
        /// </summary>
        public int FilteredCount { get; protected set; }

        [NotifyPropertyChanged( false )]
        public int SelectedCount { get; private set; }

        public ObservableCollection<UserAction> Actions
        {
            get { return _actions; }
        }

        public UiCommand ClearAllFiltersCommand
        {
            get { return _clearAllFiltersCommand; }
        }

        public bool IsError
        {
            get { return _isError; }
        }

        public ICommand ItemDefaultCommand
        {
            get { return _itemDefaultCommand; }
        }

        public BindingList<T> Items
        {
            get { return _items; }
        }


        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty2( ref _isEnabled, value, "IsEnabled" ); }
        }

        public T Current
        {
            get { return _current; }
            set
            {
                // When SetProperty reports no change, neither commands nor CurrentChanged are
                // notified.
                if ( !SetProperty( ref _current, value, "Current" ) )
                {
                    return;
                }

                // Command notification and CurrentChanged share one begin/end pair, so listeners
                // see a single update batch.
                OnBeginUpdate();
                NotifyCommands();
                OnCurrentChanged();
                OnEndUpdate();
            }
        }

        object ICurrent.Current
        {
            get { return Current; }
            // Throws InvalidCastException when value is not a T; null passes because T is a class.
            set { Current = (T)value; }
        }


        public event EventHandler CurrentChanged;

        public IEnumerable<T> GetSelectedItems()
        {
            return _items.Where( x => x.IsSelected );
        }

        IEnumerable ISelectItems.GetSelectedItems()
        {
            return GetSelectedItems();
        }

        public void SetSelectedItems( IEnumerable items )
        {
            // Every item is deselected first, so the given set replaces the old selection rather
            // than adding to it.
            foreach ( T item in _items )
            {
                item.IsSelected = false;
            }

            // Null means clear the selection; Cast throws on elements that are not T. Items
            // outside _items are still flagged and counted.
            List<T> selectedItems = items != null ? items.Cast<T>().ToList() : new List<T>();
            foreach ( T item in selectedItems )
            {
                item.IsSelected = true;
            }

            // Example: passing three items gives SelectedCount 3, and the button text is formatted
            // with "3" using the invariant culture.
            SelectedCount = selectedItems.Count;
            _clearSelectionCommand.Text = SelectedCount == 0 ? Resources.TableViewModel_ClearSelection_Text
                                          : string.Format( Resources.TableViewModel_SelectedCount_Format,
                                                         SelectedCount.ToString( CultureInfo.InvariantCulture ) );

            OnBeginUpdate();
            OnSelectedItemsChanged();
            UpdateState();
            OnEndUpdate();
        }

        public event EventHandler SelectedItemsChanged;

        public async void Refresh()
        {
            // Does nothing while disabled. Otherwise the method returns to its caller at the first
            // incomplete await, so callers cannot wait for the reload to finish.
            if ( IsEnabled )
            {
                await RefreshDataAsync();
            }
        }

        public void Reset()
        {
            // Only the items are cleared; FilteredCount, filter texts and the error flag keep
            // their values until the next RefreshFilters.
            Items.Clear();
        }

        public virtual IList<string> GetPath()
        {
            // Without a context an empty new list is returned instead of null.
            if ( Context == null )
            {
                return new List<string>();
            }
            return Context.Path;
        }

        public TableViewContext Context { get; set; }

        public void Search( string criteria )
        {
            SetSearchString( criteria, true );
        }

        public void SetSearchString( string search, bool shouldRefresh )
        {
            // When shouldRefresh is false the string is only stored and takes effect on the next
            // RefreshFilters, such as after a reload or a filter toggle.
            _searchString = search;
            if ( shouldRefresh )
            {
                RefreshFilters();
            }
        }

        [NotifyPropertyChanged( false )]
        public bool IsUpdating { get; private set; }

        [NotifyPropertyChanged( false )]
        public string Notification { get; protected set; }

        [NotifyPropertyChanged( false )]
        public bool SupportsNotification { get; protected set; }


        public event EventHandler BeginUpdate;
        public event EventHandler EndUpdate;

        void FiltersCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            // Only Add and Remove are handled; subscribing on add and unsubscribing on remove
            // keeps FilterPropertyChanged attached only to filters in the collection.
            switch ( e.Action )
            {
                case NotifyCollectionChangedAction.Add:
                    foreach ( TableFilter<T> filter in e.NewItems.Cast<TableFilter<T>>() )
                    {
                        filter.PropertyChanged += FilterPropertyChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach ( TableFilter<T> filter in e.OldItems.Cast<TableFilter<T>>() )
                    {
                        filter.PropertyChanged -= FilterPropertyChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    throw new GarvanexException( "Unsupported operation" );
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void FilterPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only IsActive triggers a recompute. UpdateFilters writes Text and IsEnabled during
            // RefreshFilters, and ignoring those keeps the writes from re-entering it.
            if ( e.PropertyName == ReflectionHelpers.GetPropertyName<TableFilter<T>, bool>( f => f.IsActive ) )
            {
                RefreshFilters();
            }
        }

        /// <summary>
        /// By default no item can be navigated to; derived classes override this and
        /// ExecuteNavigateToItemCommand together.
        /// </summary>
        protected virtual bool CanExecuteNavigateToItemCommand( object item )
        {
            return false;
        }

        protected virtual void ExecuteNavigateToItemCommand( object item )
        {
        }

        protected async Task<bool> RefreshDataAsync()
        {
            try
            {
                // Waits for any running reload; the outer finally always releases the slot once it
                // is taken.
                await _refreshSemaphoreSlim.WaitAsync();
                IsUpdating = true;
                UpdateState();

                try
                {
                    // List-changed notifications stay suspended for the whole replace-and-filter
                    // step and resume when the using block disposes.
                    using ( Helpers.SuspendListChangedEvents( _items ) )
                    {
                        try
                        {
                            // Loading and sorting run through Task.Factory.StartNew; the rest of
                            // this method continues after the await.
                            IList<T> data = await GetDataCore();

                            if ( data == null )
                            {
                                // A null result marks an error but leaves the previous items in
                                // the list.
                                _isError = true;
                            }
                            else
                            {
                                _items.Reset( data );
                                _isError = false;
                            }
                        }
                        catch ( Exception e )
                        {
                            // Walks down to the innermost exception, so an AggregateException or
                            // other wrapper shows the underlying message.
                            while ( e.InnerException != null )
                            {
                                e = e.InnerException;
                            }

                            DialogUtils.ShowError( e.Message );
                            _items.Clear();
                            _isError = true;
                        }

                        // Runs after success and failure alike, so after an exception the filter
                        // counts reflect the emptied list.
                        OnData();
                        RefreshFilters();
                    }
                }
                finally
                {
                    IsUpdating = false;
                    UpdateState();
                }
            }
            finally
            {
                _refreshSemaphoreSlim.Release();
            }

            // True only when GetData returned a non-null list without throwing.
            return !_isError;
        }

        protected virtual void OnData()
        {
        }

        protected bool CanExectuteClearSelectionCommand()
        {
            return SelectedCount > 0;
        }

        void ExecuteClearSelectionCommand()
        {
            SetSelectedItems( null );
        }

        public event EventHandler<SearchingEventArgs> Searching;

        private void ProcessFilters()
        {
            bool hasSearchString = !string.IsNullOrWhiteSpace( _searchString );

            string[] searchStrings = new string[0];
            IList<Func<object, string>> searchDelegates = null;

            if ( hasSearchString )
            {
                // Example: "  foo bar " becomes ["foo", "bar"]; because the split is on a single
                // space, "foo  bar" yields ["foo", "", "bar"].
                searchStrings = _searchString.Trim().Split( ' ' );

                var e = new SearchingEventArgs();
                // Searching subscribers supply the delegates that turn an item into strings to
                // match; with no subscriber this may stay null.
                OnSearching( e );
                searchDelegates = e.SearchDelegates;
            }

            foreach ( T item in Items )
            {
                bool isVisible = true;

                if ( hasSearchString )
                {
                    // Each delegate's output for this item is collected and checked against every
                    // search term.
                    List<string> data = searchDelegates != null ? searchDelegates.Select( x => x( item ) ).ToList() : null;
                    isVisible = SearchHelpers.GetIsVisibleAll( data, searchStrings );
                }

                // Filters are consulted only when the search passed, and the first active filter
                // that rejects the item stops the loop; a visible item passes the search and all
                // active filters.
                if ( isVisible )
                {
                    foreach ( TableFilter<T> filter in Filters.Where( x => x.IsActive ) )
                    {
                        isVisible = filter.GetIsItemVisible( item );
                        if ( !isVisible )
                        {
                            break;
                        }
                    }
                }

                item.IsVisible = isVisible;
            }
        }

        protected virtual void OnSearching( SearchingEventArgs e )
        {
            EventHandler<SearchingEventArgs> handler = Searching;
            if ( handler != null ) handler( this, e );
        }

        private void RefreshFilters()
        {
            if ( _refreshMonitor.IsBusy )
            {
                return;
            }

            // The order matters: ProcessFilters must set IsVisible before FilteredCount and
            // UpdateFilters count visible items.
            OnBeginUpdate();
            ProcessFilters();
            FilteredCount = _items.Count( x => x.IsVisible );
            UpdateFilters();
            _clearAllFiltersCommand.Text = string.Format( Resources.TableViewModel_RefreshFilters_Text_Format,
                                                          FilteredCount );
            // The clear-all command's availability depends on whether any filter is active, so it
            // is re-queried after each recompute.
            _clearAllFiltersCommand.RaiseCanExecuteChanged();
            OnFilterChanged();
            OnEndUpdate();
        }

        protected void UpdateFilters()
        {
            foreach ( TableFilter<T> filter in Filters )
            {
                // Counts visible items that this filter counts, whether or not the filter is
                // active. Example: 10 visible items of which 4 are counted gives ComposeText(4)
                // and an enabled filter; 0 disables it.
                int count = Items.Count( x => x.IsVisible && filter.GetIsItemCounted( x ) );
                filter.Text = filter.ComposeText( count );
                filter.IsEnabled = count > 0;
            }
        }

        public event EventHandler FilterChanged;

        protected virtual void OnFilterChanged()
        {
            EventHandler handler = FilterChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        private void ExecuteClearAllFiltersCommand()
        {
            // Holding the monitor keeps each IsActive change from recomputing; one RefreshFilters
            // follows after the lock is released.
            using ( _refreshMonitor.Lock() )
            {
                foreach ( TableFilter<T> filter in Filters )
                {
                    filter.IsActive = false;
                }
            }
            RefreshFilters();
        }

        private bool CanExecuteClearAllFiltersCommand()
        {
            // Enabled only while at least one filter is active.
            return Filters.Any( filter => filter.IsActive );
        }

        private async Task<IList<T>> GetDataCore()
        {
            // StartNew uses the current task scheduler, and the sorted list becomes the task
            // result.
            return await Task.Factory.StartNew<IList<T>>( GetSortedData );
        }

        private IList<T> GetSortedData()
        {
            IList<T> data = GetData();
            // SortData takes the list by ref, so an override may sort in place or substitute a new
            // list.
            SortData( ref data );
            return data;
        }

        protected abstract IList<T> GetData();
        protected virtual void SortData( ref IList<T> data )
        {
        }

        void UpdateActions()
        {
            // Wrapping the loop lets all the CanExecuteChanged notifications count as one update.
            OnBeginUpdate();
            foreach ( UserAction action in Actions )
            {
                if ( action != null )
                {
                    action.RaiseCanExecuteChanged();
                }
            }
            OnEndUpdate();
        }

        protected virtual void OnCurrentChanged()
        {
            EventHandler handler = CurrentChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        protected virtual void OnSelectedItemsChanged()
        {
            EventHandler handler = SelectedItemsChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        protected void OnBeginUpdate()
        {
            // Example: outer begin 0→1 fires BeginUpdate, inner begin 1→2 is silent, inner end 2→1
            // is silent, and outer end 1→0 fires EndUpdate.
            if ( ++_updateCounter != 1 )
            {
                return;
            }

            EventHandler handler = BeginUpdate;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        protected void OnEndUpdate()
        {
            if ( --_updateCounter != 0 )
            {
                return;
            }

            EventHandler handler = EndUpdate;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        #region Exporting to CSV

        /// <summary>
        /// Carries the file path chosen in the save dialog to ExportToCsv subscribers.
        /// </summary>
        public class ExportToCsvEventArgs : EventArgs
        {
            public string Path { get; set; }
        }


        bool CanExecuteExportToCsvCommand()
        {
            return true;
        }

        void ExecuteExportToCsvCommand()
        {
            // The file is not written here; after a confirmed dialog the path goes to ExportToCsv
            // subscribers, and a cancelled dialog ends the command silently.
            string csvFilename = null;
            if ( !SelectSaveAsCsvFilename( ref csvFilename ) )
            {
                return;
            }

            var args = new ExportToCsvEventArgs { Path = csvFilename };
            OnExportToCsv( args );
        }

        protected UserAction CreateExportToCsvAction()
        {
            // Not added to Actions here; derived classes decide where the returned action goes.
            return new UserAction( ExecuteExportToCsvCommand, CanExecuteExportToCsvCommand )
            {
                Text = Resources.AuditJournal_Export_to_CSV,
                ActionType = UserActionType.Other,
                Tag = "Export",
            };
        }

        private static bool SelectSaveAsCsvFilename( ref string fileName )
        {
            // Disposed when the method exits; fileName is assigned only when the dialog returns
            // OK, and stays unchanged otherwise.
            using var saveFileDialog = new SaveFileDialog
            {
                Filter = Resources.Csv_Filename_Filter,
                Title = Resources.Csv_Filename_SaveAs,
            };
            bool result = saveFileDialog.ShowDialog() == DialogResult.OK;
            if ( result )
            {
                fileName = saveFileDialog.FileName;
            }
            return result;
        }

        #endregion Exporting to CSV

        public event EventHandler<ExportToCsvEventArgs> ExportToCsv;


        /// <summary>
        /// Derived classes can override this to handle or extend the export request before or
        /// instead of the event.
        /// </summary>
        protected virtual void OnExportToCsv( ExportToCsvEventArgs eventArgs )
        {
            EventHandler<ExportToCsvEventArgs> handler = ExportToCsv;
            if ( handler != null ) handler( this, eventArgs );
        }
    }
}
