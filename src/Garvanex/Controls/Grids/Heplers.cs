using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Garvanex.Controls.Grids.Heplers
{
    public enum GridColumnType
    {
        General
    }

    /// <summary>
    /// Makes the columns of a grid: each column's Tag reads its cell value from a row's item.
    /// </summary>
    public class GridColumnFactory
    {
        public DataGridViewColumn NewColumn<TRow>( GridColumnType type, string caption, int width, Func<TRow, object> value )
        {
            return new DataGridViewTextBoxColumn
            {
                HeaderText = caption, Width = width, ReadOnly = true, Tag = (Func<object, object>)( x => value( (TRow)x ) )
            };
        }
    }

    /// <summary>
    /// Fills a grid with one row for each item; a row's Tag is its item.
    /// </summary>
    public class GridViewBinder
    {
        private readonly DataGridView _grid;

        public GridViewBinder( DataGridView grid )
        {
            _grid = grid;
        }

        public void AddColumn( Func<GridColumnFactory, DataGridViewColumn> newColumn )
        {
            _grid.Columns.Add( newColumn( new GridColumnFactory() ) );
        }

        public void SetItems( IEnumerable items )
        {
            _grid.Rows.Clear();
            foreach ( object item in items )
            {
                object[] values = _grid.Columns.Cast<DataGridViewColumn>().Select( x => ( (Func<object, object>)x.Tag )( item ) ).ToArray();
                _grid.Rows[_grid.Rows.Add( values )].Tag = item;
            }
        }
    }

    public static class GridViewExtensions
    {
        /// <summary>
        /// At most one whole row is selected at a time.
        /// </summary>
        public static void SingleSelect( this DataGridView grid )
        {
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }
    }
}
