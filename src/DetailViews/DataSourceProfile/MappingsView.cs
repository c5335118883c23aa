/*
 * Mirrors the mapping table's items in a grid, one row per item, with the item in the row's Tag.
 * Fill rebuilds the rows on each list change, and the grid's current row and the table's Current
 * are kept in step both ways. Edits to the Value cell are written to the item's rule and reported
 * through Table.Change. Binding waits for ViewModelBinding, because Table reads the view model.
 */
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.DataSourceProfile
{
    /// <summary>
    /// The rules in a grid whose current row is the table's current row, with their values editable, and the add and delete buttons.
    /// </summary>
    public class MappingsView : GarvanexXtraView
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            BackgroundColor = SystemColors.Window
        };
        private readonly Button _create = new Button { Text = Resources.MappingsView_Create_Text };
        private readonly Button _delete = new Button { Text = Resources.MappingsView_Delete_Text };
        /// <summary>
        /// Set while Fill rebuilds the rows, so the selection and cell changes raised by clearing
        /// and adding reach neither Table.Current nor the rules.
        /// </summary>
        private bool _filling;

        public MappingsView()
        {
            // Add returns the new column's index. The Type column is read-only, so only Value can
            // be edited.
            _grid.Columns[_grid.Columns.Add( "Type", Resources.MappingsView_Type_Column )].ReadOnly = true;
            _grid.Columns.Add( "Value", Resources.MappingsView_Value_Column );
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.Add( _create );
            buttons.Controls.Add( _delete );
            Controls.Add( _grid );
            Controls.Add( buttons );
            _create.Click += ( s, e ) => _grid.Focus();
            _grid.SelectionChanged += ( s, e ) => ShowCurrent();
            _grid.CellValueChanged += ( s, e ) => EditValue( _grid.Rows[e.RowIndex] );
            ViewModelBinding += ( s, e ) =>
            {
                Table.Items.ListChanged += ( s2, e2 ) => Fill();
                Table.CurrentChanged += ( s2, e2 ) => SelectCurrent();
                ControlBindings.AddCommandBinding( _create, Table.CreateCommand );
                ControlBindings.AddCommandBinding( _delete, Table.DeleteCommand );
                Fill();
            };
        }

        private MappingsTableViewModel Table
        {
            get { return ( (MappingsViewModel)ViewModel ).Table; }
        }

        private void Fill()
        {
            _filling = true;
            _grid.Rows.Clear();
            foreach ( MappingsTableItem item in Table.Items )
            {
                _grid.Rows[_grid.Rows.Add( item.RuleEditor.Type, item.RuleEditor.Value )].Tag = item;
            }
            _filling = false;
            // Called after the flag is cleared, so the table gets the grid's current row once,
            // after the rebuild.
            ShowCurrent();
        }

        private void EditValue( DataGridViewRow row )
        {
            if ( _filling ) return;
            ( (MappingsTableItem)row.Tag ).RuleEditor.Value = (string)row.Cells["Value"].FormattedValue;
            Table.Change();
        }

        private void SelectCurrent()
        {
            foreach ( DataGridViewRow row in _grid.Rows )
            {
                // Moving CurrentCell can raise SelectionChanged, and ShowCurrent then sets the
                // same item back as Table.Current.
                if ( row.Tag == Table.Current ) _grid.CurrentCell = row.Cells["Value"];
            }
        }

        private void ShowCurrent()
        {
            // When there is no current row, as after the grid is emptied, Table.Current is set to
            // null.
            if ( !_filling ) Table.Current = _grid.CurrentRow == null ? null : (MappingsTableItem)_grid.CurrentRow.Tag;
        }
    }
}
