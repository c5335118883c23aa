/*
 * Lets a table show rows of any type T without an editable item class. A read function gives the
 * values; each value is wrapped in a TableRow, and columns are caption/value-function pairs.
 * Column registers every column twice: in the view model, so that the search can look through it,
 * and in the grid, so that it is shown. On refresh, GetData calls the read function again through
 * the session's DataManager and builds new rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CentralServer;

namespace Garvanex.Shell.Views.TableViews
{
    /// <summary>
    /// Wraps one read value with the selection and visibility flags that the table machinery sets
    /// on items.
    /// </summary>
    public class TableRow<T> : ITableItem
    {
        public TableRow( T value )
        {
            Value = value;
        }

        public T Value { get; private set; }
        public bool IsSelected { get; set; }
        public bool IsVisible { get; set; }
    }

    /// <summary>
    /// Rows that the server gives, each read again on refresh, shown in columns that the search looks through.
    /// </summary>
    public class ReadOnlyTableViewModel<T> : TableViewModel<TableRow<T>>
    {
        private readonly Func<AdminSession, IEnumerable<T>> _read;

        public ReadOnlyTableViewModel( Func<AdminSession, IEnumerable<T>> read )
        {
            _read = read;
            // The handler reads Columns only when a search runs, so columns added after
            // construction are searched too.
            Searching += ( s, e ) =>
            {
                foreach ( Tuple<string, Func<T, object>> column in Columns )
                {
                    // A search looks at each column's text as the grid formats it, using the
                    // current culture for numbers and dates.
                    e.SearchDelegates.Add( x => Text( column.Item2( ( (TableRow<T>)x ).Value ) ) );
                }
            };
        }

        public List<Tuple<string, Func<T, object>>> Columns { get; } = new List<Tuple<string, Func<T, object>>>();

        public void AddColumn( string caption, Func<T, object> value )
        {
            Columns.Add( Tuple.Create( caption, value ) );
        }

        protected static string Text( object value )
        {
            return Convert.ToString( value, CultureInfo.CurrentCulture );
        }

        protected override IList<TableRow<T>> GetData()
        {
            // Every refresh creates new TableRow objects, so a row's IsSelected and IsVisible
            // start at their defaults.
            return Globals.CurrentSession.DataManager.Do( _read ).Select( x => new TableRow<T>( x ) ).ToList();
        }
    }

    public class ReadOnlyTableView<T> : TableView<TableRow<T>>
    {
        public ReadOnlyTableView( Func<AdminSession, IEnumerable<T>> read ) : this( new ReadOnlyTableViewModel<T>( read ) )
        {
        }

        /// <summary>
        /// Columns already on the view model are copied to the grid here. Columns added later go
        /// through Column, which updates both the view model and the grid.
        /// </summary>
        public ReadOnlyTableView( ReadOnlyTableViewModel<T> viewModel ) : base( viewModel )
        {
            foreach ( Tuple<string, Func<T, object>> column in viewModel.Columns )
            {
                AddColumn( column.Item1, x => column.Item2( x.Value ) );
            }
        }

        protected void Column( string caption, Func<T, object> value )
        {
            ( (ReadOnlyTableViewModel<T>)TableViewModel ).AddColumn( caption, value );
            AddColumn( caption, x => value( x.Value ) );
        }
    }
}
