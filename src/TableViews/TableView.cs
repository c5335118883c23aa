/*
 * A WinForms table control bound to a TableViewModel: a toolbar holds Refresh and the model's
 * actions, a panel holds the search box, one checkbox per filter and a clear-all button, and a
 * DataGridView shows the visible rows. Data flows one way on refresh and filtering: FilterChanged
 * rebuilds the grid from the items marked visible. Selection flows both ways: the grid pushes its
 * selected rows to the view model, and SelectedItemsChanged writes the flags back to the grid. The
 * _showing flag stops these two directions from feeding each other while the grid is being changed
 * in code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Shell.Views.TableViews
{
    /// <summary>
    /// A table over a TableViewModel: the actions toolbar with a search box, the filters, and a grid of the
    /// visible rows whose selection is the view model's.
    /// </summary>
    public class TableView<T> : GarvanexXtraView where T : class, ITableItem
    {
        private readonly ToolStrip _toolbar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        private readonly TextBox _search = new TextBox { Name = "Search", Width = 200 };
        private readonly FlowLayoutPanel _filters = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly List<Tuple<string, Func<T, object>>> _columns = new List<Tuple<string, Func<T, object>>>();
        private List<T> _rows = new List<T>();
        private bool _showing;

        public TableView( TableViewModel<T> viewModel )
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Window
            };
            // Docked controls are laid out from the last one added, so the toolbar takes the top
            // edge first, the filter panel sits below it, and the grid fills the rest.
            Controls.Add( Grid );
            Controls.Add( _filters );
            Controls.Add( _toolbar );
            _toolbar.Items.Add( new ToolStripButton( Properties.Resources.TableView_Refresh_Text, null, ( s, e ) => viewModel.Refresh() ) );
            _filters.Controls.Add( _search );
            // Each change to the search text starts a search; there is no delay or minimum length.
            _search.TextChanged += ( s, e ) => viewModel.Search( _search.Text );
            ViewModel = TableViewModel = viewModel;
            // Actions added to the model later also get buttons.
            viewModel.Actions.CollectionChanged += ( s, e ) => AddActions( e.NewItems );
            AddActions( viewModel.Actions );
            foreach ( TableFilter<T> filter in viewModel.Filters )
            {
                var box = new CheckBox { AutoSize = true };
                box.CheckedChanged += ( s, e ) => filter.IsActive = box.Checked;
                filter.PropertyChanged += ( s, e ) =>
                {
                    box.Text = filter.Text;
                    box.Checked = filter.IsActive;
                    // An active filter's box stays enabled even when the filter is disabled, so it
                    // can always be unchecked. The box shows no text until the filter first raises
                    // PropertyChanged.
                    box.Enabled = filter.IsEnabled || filter.IsActive;
                };
                _filters.Controls.Add( box );
            }
            var clearAll = new Button { AutoSize = true, Text = viewModel.ClearAllFiltersCommand.Text, Enabled = false };
            clearAll.Click += ( s, e ) => viewModel.ClearAllFiltersCommand.Execute( null );
            viewModel.ClearAllFiltersCommand.CanExecuteChanged += ( s, e ) =>
            {
                clearAll.Text = viewModel.ClearAllFiltersCommand.Text;
                clearAll.Enabled = viewModel.ClearAllFiltersCommand.CanExecute( null );
            };
            _filters.Controls.Add( clearAll );
            viewModel.FilterChanged += ( s, e ) => ShowRows();
            viewModel.SelectedItemsChanged += ( s, e ) => ShowSelection();
            Grid.SelectionChanged += ( s, e ) =>
            {
                // Grid changes made by ShowRows or ShowSelection would otherwise overwrite the
                // view model's selection with a half-built one.
                if ( _showing ) return;
                // Grid row indexes are used directly as indexes into _rows, so the grid's rows
                // must stay in the order in which ShowRows added them.
                viewModel.SetSelectedItems( Grid.SelectedRows.Cast<DataGridViewRow>().Select( x => _rows[x.Index] ).ToList() );
                viewModel.Current = Grid.CurrentRow == null ? null : _rows[Grid.CurrentRow.Index];
            };
            Grid.CellDoubleClick += ( s, e ) =>
            {
                // A RowIndex of -1 is the column header and is ignored.
                if ( e.RowIndex >= 0 ) viewModel.ItemDefaultCommand.Execute( _rows[e.RowIndex] );
            };
        }

        public TableViewModel<T> TableViewModel { get; private set; }
        public DataGridView Grid { get; private set; }

        /// <summary>
        /// A cell value is computed only when ShowRows adds the rows, so the grid has to be rebuilt
        /// before it reflects later data changes.
        /// </summary>
        public void AddColumn( string caption, Func<T, object> value )
        {
            _columns.Add( Tuple.Create( caption, value ) );
            Grid.Columns.Add( caption, caption );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            // Data is first fetched when the control loads, not when it is constructed.
            TableViewModel.Refresh();
        }

        private void AddActions( System.Collections.IList actions )
        {
            foreach ( UserAction action in actions )
            {
                var button = new ToolStripButton( action.Text ) { Enabled = action.CanExecute( null ) };
                button.Click += ( s, e ) => action.Execute( null );
                action.CanExecuteChanged += ( s, e ) =>
                {
                    button.Text = action.Text;
                    button.Enabled = action.CanExecute( null );
                };
                _toolbar.Items.Add( button );
            }
        }

        private void ShowRows()
        {
            _showing = true;
            // Rows whose IsVisible is false are dropped, and _rows is replaced, so indexes from
            // before the rebuild no longer apply.
            _rows = TableViewModel.Items.Where( x => x.IsVisible ).ToList();
            Grid.Rows.Clear();
            foreach ( T row in _rows )
            {
                Grid.Rows.Add( _columns.Select( x => x.Item2( row ) ).ToArray() );
            }
            _showing = false;
            // Only rows that were selected and are still visible remain selected. The selection is
            // handed to the view model instead of being set on the grid here.
            TableViewModel.SetSelectedItems( _rows.Where( x => x.IsSelected ).ToList() );
        }

        private void ShowSelection()
        {
            _showing = true;
            foreach ( DataGridViewRow row in Grid.Rows )
            {
                // Grid rows and _rows share indexes, so each grid row takes the IsSelected flag of
                // the item at the same position.
                row.Selected = _rows[row.Index].IsSelected;
            }
            _showing = false;
        }
    }

    /// <summary>
    /// The table of the server's objects of the given kinds.
    /// </summary>
    public class ResourceTableView : TableView<ResourceTableItem>
    {
        public ResourceTableView( params CSObjectTypes[] types ) : this( new ResourceTableViewModel( types ) )
        {
        }

        /// <summary>
        /// Every resource table shows Title and Kind, even when a single kind makes Kind the same
        /// on every row.
        /// </summary>
        protected ResourceTableView( ResourceTableViewModel viewModel ) : base( viewModel )
        {
            AddColumn( Properties.Resources.TableView_Title_Column, x => x.Title );
            AddColumn( Properties.Resources.TableView_Kind_Column, x => x.Kind );
        }
    }
}
