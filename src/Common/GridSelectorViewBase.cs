/*
 * Wraps a read-only DataGridView whose rows carry items of T in their Tag, and passes the grid's
 * selection changes on as its own SelectionChanged event. SetItems fills the grid through
 * GridViewBinder and selects one item, holding the event back while it does so. SelectedItems
 * reads the selection back from the row tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Garvanex.Controls.Grids.Heplers;

namespace Garvanex.Shell.Views.Common
{
    /// <summary>
    /// A grid of items to select from; a derived view adds the columns through GridViewBinder.
    /// </summary>
    public class GridSelectorViewBase<T> : UserControl where T : class
    {
        protected readonly DataGridView _gridView = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, BackgroundColor = System.Drawing.SystemColors.Window
        };
        /// <summary>
        /// True while SetItems rebuilds the grid, so the clearing and reselecting done there raise
        /// no SelectionChanged.
        /// </summary>
        private bool _filling;

        public GridSelectorViewBase()
        {
            GridViewBinder = new GridViewBinder( _gridView );
            Controls.Add( _gridView );
            _gridView.SelectionChanged += ( s, e ) =>
            {
                // The handler is copied to a local so that the null check and the call use the
                // same handler.
                EventHandler handler = SelectionChanged;
                if ( !_filling && !Disposing && handler != null ) handler( this, EventArgs.Empty );
            };
        }

        protected GridViewBinder GridViewBinder { get; private set; }

        public event EventHandler SelectionChanged;

        public IList<T> SelectedItems
        {
            get { return _gridView.SelectedRows.Cast<DataGridViewRow>().Select( x => (T)x.Tag ).ToList(); }
        }

        /// <summary>
        /// Shows the items, with selected (or nothing) selected.
        /// </summary>
        public void SetItems( IEnumerable<T> items, T selected )
        {
            _filling = true;
            GridViewBinder.SetItems( items );
            _gridView.ClearSelection();
            // Rows match the selected item by reference, because == on a class-constrained T
            // compares references.
            foreach ( DataGridViewRow row in _gridView.Rows.Cast<DataGridViewRow>().Where( x => x.Tag == selected ) )
            {
                row.Selected = true;
            }
            _filling = false;
        }
    }
}
