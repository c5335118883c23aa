/*
 * Tests for the audit journal and user sessions views; most start a fresh signed-in session with
 * Session.Start before loading anything. Journal opens up the view model's protected load and CSV
 * export so the tests can drive them directly. Update and AddUser send objects to the server
 * through the administrator session, so each one leaves an audit record. The tests check that the
 * user journal leaves out the server's own events, that export quotes fields and writes only the
 * rows a search leaves visible, that the signed-in session is listed, and that a failed export
 * shows one message.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CentralServer;
using CentralServer.Audit;
using Garvanex.Shell.Views.TableViews.Audit;
using Garvanex.Shell.Views.TableViews.Monitoring.UserSessions;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class MonitoringTests
    {
        /// <summary>
        /// The bool passed to the base picks the user journal (true) or the server journal (false),
        /// as the first test's expected events show.
        /// </summary>
        private class Journal : AuditJournalViewModel
        {
            public Journal( bool users ) : base( users )
            {
            }

            public Task<bool> Load() => RefreshDataAsync();

            public void Export( string path ) => OnExportToCsv( new ExportToCsvEventArgs { Path = path } );
        }

        private static void Update( params CSObject[] objects )
        {
            var request = new UpdateRequest();
            // Each object becomes one entry of a single request, so one Update call sends them all
            // together.
            request.UpdateRequestObjects.AddRange( objects.Select( x => x.ToUpdateRequestObject() ) );
            Globals.CurrentSession.DataManager.AdminSession.Update( request );
        }

        private static void AddUser( string title ) => Update( new User { Id = -1, Title = title, Login = title } );

        [Fact]
        public async Task UserJournalLeavesOutTheServersOwnRecords()
        {
            Session.Start();
            var users = new Journal( true );
            var servers = new Journal( false );
            await users.Load();
            await servers.Load();

            Assert.Equal( new[] { EventType.SignIn }, users.Items.Select( x => x.Value.EventType ).ToArray() );
            Assert.Equal( new[] { EventType.SignIn, EventType.ServerStarted }, servers.Items.Select( x => x.Value.EventType ).ToArray() );
        }

        [Fact]
        public async Task ExportWritesTheVisibleRowsQuoted()
        {
            Session.Start();
            // Each created user leaves an 'Object created' record by Administrator, which the
            // export assertions look for.
            AddUser( "Smith, Jo" );
            AddUser( "Smith \"Jo\"" );
            AddUser( "Brown" );
            var journal = new Journal( true );
            await journal.Load();
            // The search ignores case: 'smith' keeps both Smith users and hides Brown.
            journal.Search( "smith" );
            string path = Path.GetTempFileName();

            journal.Export( path );

            string[] lines = File.ReadAllLines( path );
            File.Delete( path );
            // One header line plus the two matching records gives three lines.
            Assert.Equal( 3, lines.Length );
            Assert.Equal( "Time,User,Event,Object,Kind", lines[0] );
            // A field holding quotes is wrapped in quotes with each inner quote doubled; the newer
            // record comes first.
            Assert.EndsWith( ",Administrator,Object created,\"Smith \"\"Jo\"\"\",User", lines[1] );
            // A comma alone is also enough to force quoting.
            Assert.EndsWith( ",Administrator,Object created,\"Smith, Jo\",User", lines[2] );
        }

        [Fact]
        public async Task SessionOfTheSignedInUserIsListed()
        {
            Session.Start();
            using ( var view = new UserSessionsTableView() )
            {
                await ConsoleTests.RefreshAsync( view.TableViewModel );

                // Only the first three cells are compared: name, login and host.
                Assert.Equal( new object[] { "Administrator", "admin", "localhost" },
                              view.Grid.Rows.Cast<DataGridViewRow>().Single().Cells.Cast<DataGridViewCell>().Take( 3 ).Select( x => x.Value ) );
            }
        }

        [Fact]
        public void ExportToAMissingFolderShowsItsMessage()
        {
            // Shown is static and shared by all tests, so it is emptied before counting.
            Session.Shown.Clear();

            // A new GUID as the folder name gives a folder that doesn't exist, so the write fails.
            new Journal( true ).Export( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString(), "journal.csv" ) );

            // The failure surfaces as exactly one message box, not as an exception out of Export.
            Assert.Single( Session.Shown );
        }
    }
}
