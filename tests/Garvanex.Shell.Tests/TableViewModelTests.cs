/*
 * Tests for the generic table view model: search, filters, selection and how failed loads are
 * handled. Rows is a TableViewModel of Row items whose data comes from a replaceable Data
 * delegate. Its Searching handler makes each row searchable by Name, and Load opens up the
 * protected refresh. Visible lists the names of the rows that search and filters leave visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garvanex.Shell.Views.TableViews;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class TableViewModelTests
    {
        public class Row : ITableItem
        {
            public string Name { get; set; }
            public bool IsSelected { get; set; }
            public bool IsVisible { get; set; }
        }

        private class Rows : TableViewModel<Row>
        {
            /// <summary>
            /// The field is public and can be replaced, so a test can make later loads return null
            /// or throw.
            /// </summary>
            public Func<IList<Row>> Data;

            public Rows( params string[] names )
            {
                Data = () => names.Select( x => new Row { Name = x } ).ToList();
                // Each search reads the row's name through this delegate.
                Searching += ( s, e ) => e.SearchDelegates.Add( x => ( (Row)x ).Name );
            }

            public Task<bool> Load()
            {
                return RefreshDataAsync();
            }

            protected override IList<Row> GetData()
            {
                return Data();
            }
        }

        private static string[] Visible( Rows rows )
        {
            return rows.Items.Where( x => x.IsVisible ).Select( x => x.Name ).ToArray();
        }

        [Fact]
        public async Task SearchNeedsEveryTerm()
        {
            var rows = new Rows( "Main server", "Backup server", "Main camera" );
            await rows.Load();

            // Each term is matched on its own, ignoring case, and a row must contain every term,
            // so Backup server and Main camera are hidden.
            rows.Search( "main SERVER" );

            Assert.Equal( new[] { "Main server" }, Visible( rows ) );
            // FilteredCount counts only the rows left visible.
            Assert.Equal( 1, rows.FilteredCount );
        }

        [Fact]
        public async Task ActiveFiltersHideRowsAndCountsCoverVisibleRows()
        {
            var rows = new Rows( "a1", "a2", "b1" );
            var onlyA = new TableFilter<Row>( "A", x => x.Name.StartsWith( "a" ) );
            var only1 = new TableFilter<Row>( "One", x => x.Name.EndsWith( "1" ) );
            rows.Filters.Add( onlyA );
            rows.Filters.Add( only1 );
            await rows.Load();
            // A filter's text shows how many visible rows it matches: with no filter active, a1
            // and b1 both end in 1.
            Assert.Equal( "One (2)", only1.Text );

            onlyA.IsActive = true;

            Assert.Equal( new[] { "a1", "a2" }, Visible( rows ) );
            // With onlyA active, b1 is hidden, so One now counts only a1.
            Assert.Equal( "One (1)", only1.Text );
            Assert.True( rows.ClearAllFiltersCommand.CanExecute( null ) );

            rows.ClearAllFiltersCommand.Execute( null );

            Assert.False( onlyA.IsActive );
            Assert.Equal( 3, Visible( rows ).Length );
            // After clearing, no filter is active, which disables the command.
            Assert.False( rows.ClearAllFiltersCommand.CanExecute( null ) );
        }

        [Fact]
        public async Task SelectionIsReplacedAndCleared()
        {
            var rows = new Rows( "a", "b", "c" );
            await rows.Load();
            rows.SetSelectedItems( new[] { rows.Items[0], rows.Items[1] } );
            // The second call replaces the first selection instead of adding to it.
            rows.SetSelectedItems( new[] { rows.Items[2] } );

            Assert.Equal( new[] { "c" }, rows.GetSelectedItems().Select( x => x.Name ) );
            // The first action clears the selection and is enabled only while something is
            // selected.
            var clear = rows.Actions[0];
            Assert.True( clear.CanExecute( null ) );

            clear.Execute( null );

            Assert.Empty( rows.GetSelectedItems() );
            Assert.Equal( 0, rows.SelectedCount );
            Assert.False( clear.CanExecute( null ) );
        }

        [Fact]
        public async Task FailingLoadShowsInnermostMessageAndClearsRowsNullLoadKeepsThem()
        {
            Session.Shown.Clear();
            var rows = new Rows( "a", "b" );
            await rows.Load();

            // A null result counts as a failed load, but the rows already loaded stay.
            rows.Data = () => null;
            Assert.False( await rows.Load() );
            Assert.Equal( 2, rows.Items.Count );
            Assert.True( rows.IsError );

            // An exception empties the rows, and the message shown is the innermost exception's.
            rows.Data = () => { throw new InvalidOperationException( "outer", new Exception( "disk gone" ) ); };
            Assert.False( await rows.Load() );
            // Only 'disk gone' was shown, so the null load showed no message.
            Assert.Equal( new[] { "disk gone" }, Session.Shown );
            Assert.Empty( rows.Items );
        }
    }
}
