/*
 * Checks the main window and the servers table view against a server started per test. The
 * window's view list must follow both the granted permissions and the licensed features; the table
 * view, refreshed through RefreshAsync, must list what the server holds, let search hide rows, and
 * keep its selected count equal to the grid's selected rows across a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views;
using Garvanex.Shell.Views.MainView;
using Garvanex.Shell.Views.TableViews;
using Garvanex.Shell.Views.TableViews.Configuration.Servers;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void MainWindowListsOnlyViewsWithPermissionAndEveryFeature()
        {
            Session.Start();
            var permissions = new[] { AdminPermissions.Servers, AdminPermissions.Maps, AdminPermissions.Events };

            using ( var form = new MainForm( permissions, Globals.Features ) )
            {
                // The stand-in holds no licence: only the views that need no feature; None and the banner carry no permission.
                Assert.Equal( new[] { ViewType.Servers, ViewType.Servers2 }, form.ViewTypes.ToArray() );
            }
            // With Events and Maps licensed, both of those views appear, while Opc and Users stay
            // out.
            using ( var form = new MainForm( permissions, new[] { Feature.Events, Feature.Maps } ) )
            {
                // Opc lacks one of its two features.
                Assert.Contains( ViewType.Events, form.ViewTypes );
                Assert.Contains( ViewType.Maps, form.ViewTypes );
                Assert.DoesNotContain( ViewType.Opc, form.ViewTypes );
                Assert.DoesNotContain( ViewType.Users, form.ViewTypes );
            }
        }

        [Fact]
        public async Task TableViewListsWhatTheServerHoldsAndSearchNarrowsIt()
        {
            CentralServerHost host = Session.Start();
            host.Add( new ServerGroup { Title = "Backup group" } );
            using ( var view = new ServersTableView() )
            {
                var viewModel = (ResourceTableViewModel)view.TableViewModel;
                await RefreshAsync( viewModel );

                // The started server holds one server named after the machine besides the added
                // group; sorting ordinally makes the check independent of the order the refresh
                // yields.
                Assert.Equal( new[] { "Backup group", Environment.MachineName }, viewModel.Items.Select( x => x.Title ).OrderBy( x => x, StringComparer.Ordinal ) );

                // Search hides rows by clearing IsVisible rather than removing them, and "backup"
                // matches "Backup group", so matching ignores case.
                viewModel.Search( "backup" );
                Assert.Equal( new[] { "Backup group" }, viewModel.Items.Where( x => x.IsVisible ).Select( x => x.Title ) );
                viewModel.Search( "nowhere" );
                Assert.DoesNotContain( viewModel.Items, x => x.IsVisible );
            }
        }

        [Fact]
        public async Task RefreshKeepsTheSelectedCountEqualToTheSelectedRows()
        {
            CentralServerHost host = Session.Start();
            host.Add( new ServerGroup { Title = "Backup group" } );
            using ( var view = new ServersTableView() )
            {
                await RefreshAsync( view.TableViewModel );
                // Selecting every grid row must reach the view model: two rows, the group and the
                // machine's server.
                view.Grid.SelectAll();
                Assert.Equal( 2, view.TableViewModel.SelectedCount );

                // After a second refresh the count must match whatever the grid still has
                // selected, and the first action stays the clear-selection one.
                await RefreshAsync( view.TableViewModel );

                Assert.Equal( view.Grid.SelectedRows.Count, view.TableViewModel.SelectedCount );
                Assert.Equal( Resources.TableViewModel_ClearSelection_Text, view.TableViewModel.Actions[0].Text );
            }
        }

        /// <summary>
        /// Calls the non-public RefreshDataAsync of TableViewModel&lt;T&gt; through reflection and
        /// hands back its task for the caller to await; T is inferred from the argument's static
        /// type, so a ResourceTableViewModel resolves the method on its TableViewModel&lt;T&gt;
        /// base.
        /// </summary>
        internal static Task RefreshAsync<T>( TableViewModel<T> viewModel ) where T : class, ITableItem
        {
            return (Task)typeof( TableViewModel<T> ).GetMethod( "RefreshDataAsync", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
                                                   .Invoke( viewModel, null );
        }
    }
}
