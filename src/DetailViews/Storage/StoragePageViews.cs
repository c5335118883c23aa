/*
 * DirectoriesPageView shows the table's Items in a read-only grid, with a toolbar of its commands
 * and path and quota fields bound to EditorViewModel. The grid's current row and table.Current are
 * kept in step in both directions. RetentionQuotaPageView binds a check box and two time pickers
 * to the eraser window, and the pickers are enabled only while the box is ticked.
 */
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Controls.Helpers;
using Garvanex.Controls.UserControls;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// The server's recording directories in priority order, their commands, and below them the directory editor.
    /// </summary>
    public class DirectoriesPageView : GarvanexXtraView
    {
        private readonly FlowLayoutPanel _toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// Read-only: directories change only through the commands and the editor below.
        /// </summary>
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private readonly GarvanexTextBox _path = new GarvanexTextBox { Caption = Resources.DirectoriesPageView_Path, Dock = DockStyle.Top };
        private readonly GarvanexTextBox _quota = new GarvanexTextBox { Caption = Resources.DirectoriesPageView_Quota, Dock = DockStyle.Top };
        private readonly Button _save = new Button { Text = Resources.DirectoriesPageView_Save, AutoSize = true, Dock = DockStyle.Top };

        public DirectoriesPageView()
        {
            Text = Resources.DirectoriesPageView_Text;
            AddColumn( "Path", Resources.DirectoriesPageView_Path );
            AddColumn( "DriveType", Resources.DirectoriesPageView_DriveType );
            AddColumn( "QuotaSpace", Resources.DirectoriesPageView_Quota );
            AddColumn( "FreeSpace", Resources.DirectoriesPageView_FreeSpace );
            AddColumn( "TotalSpace", Resources.DirectoriesPageView_TotalSpace );
            _grid.CellFormatting += ( s, e ) =>
            {
                // Columns 0 to 2 (path, drive type, quota) are shown as they are; FreeSpace and
                // TotalSpace are converted only when they hold a long. For example, 536870912000
                // bytes / 1073741824 gives "500.0 GB".
                if ( e.ColumnIndex < 3 || !( e.Value is long ) ) return;
                e.Value = ( (long)e.Value / 1073741824.0 ).ToString( "N1" ) + " GB";
                e.FormattingApplied = true;
            };
            var editor = new Panel { Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding( 5 ) };
            editor.Controls.Add( _save );
            editor.Controls.Add( _quota );
            editor.Controls.Add( _path );
            // The control added last is docked first: the toolbar takes the top and the editor the
            // bottom, and the grid fills what is left. Inside the editor the same rule puts path,
            // then quota, then the Save button from top to bottom.
            Controls.Add( _grid );
            Controls.Add( editor );
            Controls.Add( _toolbar );
            ViewModelBinding += ( s, e ) =>
            {
                var page = (DirectoriesPageViewModel)ViewModel;
                DirectoriesTableViewModel table = page.Table;
                AddCommand( Resources.DirectoriesPageView_CreateLocal, table.CreateLocalDirectoryCommand, null );
                AddCommand( Resources.DirectoriesPageView_CreateShared, table.CreateSharedDirectoryCommand, null );
                // After a delete, the table takes the grid's new current row; after a move, the
                // grid reselects the moved item at its new index.
                AddCommand( Resources.DirectoriesPageView_Delete, table.DeleteCommand, () => table.Current = CurrentRowItem() );
                AddCommand( Resources.DirectoriesPageView_MoveUp, table.MoveUpCommand, () => SelectRow( table.Current ) );
                AddCommand( Resources.DirectoriesPageView_MoveDown, table.MoveDownCommand, () => SelectRow( table.Current ) );
                _grid.DataSource = table.Items;
                // SelectRow changes the cell only when the row differs, which ends the loop
                // between these two handlers.
                _grid.SelectionChanged += ( s2, e2 ) => table.Current = CurrentRowItem();
                table.CurrentChanged += ( s2, e2 ) => SelectRow( table.Current );
                // Synchronizes once at binding, before any selection event has fired.
                table.Current = CurrentRowItem();
                ControlBindings.AddBinding( _path.TextEdit, x => x.EditValue, page.EditorViewModel, x => x.Path );
                ControlBindings.AddBinding( _quota.TextEdit, x => x.EditValue, page.EditorViewModel, x => x.QuotaSpace );
                ControlBindings.AddCommandBinding( _save, page.EditorViewModel.SaveCommand );
                ControlBindings.Register( new DxPropertyErrorManager( this ) { DataSource = page.EditorViewModel } );
            };
        }

        private void AddColumn( string property, string caption )
        {
            _grid.Columns.Add( new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = caption } );
        }

        /// <summary>
        /// then: what the view does after the command, to keep the table's current row and the grid's together.
        /// </summary>
        private void AddCommand( string text, ICommand command, System.Action then )
        {
            var button = new Button { Text = text, AutoSize = true };
            _toolbar.Controls.Add( button );
            ControlBindings.AddCommandBinding( button, command );
            if ( then != null ) button.Click += ( s, e ) => then();
        }

        private DirectoriesTableItem CurrentRowItem()
        {
            // Null when the grid has no current row.
            return _grid.CurrentRow == null ? null : (DirectoriesTableItem)_grid.CurrentRow.DataBoundItem;
        }

        private void SelectRow( DirectoriesTableItem item )
        {
            // IndexOf gives -1 for null or an unknown item, and the count check covers a grid not
            // yet refreshed from the list; in either case the selection is left as it is.
            int index = ( (DirectoriesPageViewModel)ViewModel ).Table.Items.IndexOf( item );
            if ( index >= 0 && index < _grid.Rows.Count && _grid.CurrentRow != _grid.Rows[index] ) _grid.CurrentCell = _grid.Rows[index].Cells[0];
        }
    }

    /// <summary>
    /// The eraser time window: when it is on, old recordings are erased only between its two times of day.
    /// </summary>
    public class RetentionQuotaPageView : GarvanexXtraView
    {
        private readonly CheckBox _isAvailable = new CheckBox { Text = Resources.RetentionQuotaPageView_IsAvailable, AutoSize = true, Dock = DockStyle.Top };
        private readonly DateTimePicker _from = TimePicker();
        private readonly DateTimePicker _to = TimePicker();

        public RetentionQuotaPageView()
        {
            Text = Resources.RetentionQuotaPageView_Text;
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding( 5 ) };
            table.Controls.Add( new Label { Text = Resources.RetentionQuotaPageView_From, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0 );
            table.Controls.Add( _from, 1, 0 );
            table.Controls.Add( new Label { Text = Resources.RetentionQuotaPageView_To, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1 );
            table.Controls.Add( _to, 1, 1 );
            Controls.Add( table );
            Controls.Add( _isAvailable );
            _isAvailable.CheckedChanged += ( s, e ) => table.Enabled = _isAvailable.Checked;
            ViewModelBinding += ( s, e ) =>
            {
                var viewModel = (RetentionQuotaPageViewModel)ViewModel;
                ControlBindings.AddBinding( _isAvailable, x => x.Checked, viewModel, x => x.IsEraserTimeIntervalAvailable );
                // CheckedChanged fires only on a change, so the initial enabled state is set here
                // from the view model.
                table.Enabled = viewModel.IsEraserTimeIntervalAvailable;
                ControlBindings.AddBinding( _from, x => x.Value, viewModel, x => x.EraserTimeIntervalFromTime );
                ControlBindings.AddBinding( _to, x => x.Value, viewModel, x => x.EraserTimeIntervalToTime );
            };
        }

        private static DateTimePicker TimePicker()
        {
            // Shows only the time, edited with an up-down spinner instead of a calendar.
            return new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true, Width = 120 };
        }
    }
}
