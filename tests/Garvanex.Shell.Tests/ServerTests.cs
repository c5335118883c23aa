/*
 * Tests for the server editor's audit policy page and its storage settings. ThisServer reads the
 * single server the host reports. AuditPage attaches a policy page to a parent editor, loads it
 * from an ObjectResult and clears its change state; WithPolicy builds such a result holding one
 * Policies object with the given events. Storage builds a StorageViewModel over an unsaved server
 * whose directories get priorities 1, 2, … in order, with encryption on only for the path
 * 'secret'. The tests cover saving through the editor, pages that share one Policies object,
 * change tracking, range checks, directory order, delete prompts, the eraser time and how a
 * refused OK names the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using CentralServer.Audit;
using Garvanex.Controls.Controls;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.Server;
using Garvanex.Shell.Views.DetailViews.Storage;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class ServerTests
    {
        private static CentralServer.Server ThisServer()
        {
            // Single throws unless exactly one server is returned.
            return Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.Server ) ) )
                          .GetCsObjects<CentralServer.Server>().Single();
        }

        private static AuditPolicyViewModel AuditPage( IGarvanexObjectViewModel editor, ObjectResult result )
        {
            var page = new AuditPolicyViewModel();
            // The parent editor is what lets two pages of one editor share a Policies object, as
            // the second audit test shows.
            page.SetParent( editor );
            page.Load( new CentralServer.Server(), result );
            // ResetChanges makes the loaded state the baseline, so IsChanged reflects only edits
            // made afterwards.
            page.ResetChanges();
            return page;
        }

        private static ObjectResult WithPolicy( params EventType[] events )
        {
            var policies = new Policies { Id = 7 };
            policies.GetAuditPolicy().Events = events.ToList();
            var result = new ObjectResult();
            result.Objects.Add( policies );
            return result;
        }

        private static StorageViewModel Storage( params string[] paths )
        {
            Session.Start();
            var server = new CentralServer.Server();
            // Priorities start at 1, so the paths a, b, c get 1, 2, 3.
            server.StorageDirectories.AddRange( paths.Select( ( x, i ) => new StorageDirectory { Path = x, PriorityIndex = i + 1, IsEncryptionEnabled = x == "secret" } ) );
            return new StorageViewModel( server );
        }

        private static string Paths( DirectoriesTableViewModel table )
        {
            // The paths are joined with spaces, so an order check reads as one string such as 'a c
            // b'.
            return string.Join( " ", table.Items.Select( x => x.Directory.Path ) );
        }

        [Fact]
        public void AuditPolicyIsSavedThroughTheServerEditor()
        {
            Session.Start();
            var view = new ServerView();
            var editor = (ServerViewModel)view.ObjectViewModel;
            // The page is shown before the object is loaded, and the editor's ApplyChanges saves
            // the edits made on it.
            var page = (AuditPolicyViewModel)( (GarvanexXtraView)view.ShowPage( PageViewType.AuditPolicy ) ).ViewModel;
            editor.LoadObject( ThisServer().Id );

            page.Events.Remove( EventType.SignIn );
            page.MaxDays = 30;
            Assert.True( editor.ApplyChanges( false ) );

            // The policy is read back from the server, not from the page, to show it was stored.
            ServerAuditPolicy stored = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.Server ) ) )
                                              .GetCsObjects<Policies>().Single().GetAuditPolicy();
            Assert.Equal( 30, stored.MaxDaysToHold );
            Assert.DoesNotContain( EventType.SignIn, stored.Events );
            // SignOut stays, so only the removed event is dropped.
            Assert.Contains( EventType.SignOut, stored.Events );
        }

        [Fact]
        public void AuditLoadDropsUnknownTypesAndPagesQueueTheSharedPoliciesOnce()
        {
            var editor = new ServerViewModel();
            // 99 is not a named event type and SignIn appears twice; the load keeps each known
            // event once, in the order first seen.
            ObjectResult result = WithPolicy( EventType.SignOut, (EventType)99, EventType.SignIn, EventType.SignIn );
            AuditPolicyViewModel first = AuditPage( editor, result );
            // The second page gets an empty result yet shows the same events, because it uses the
            // policies held by the shared parent editor.
            AuditPolicyViewModel second = AuditPage( editor, new ObjectResult() );
            Assert.Equal( new[] { EventType.SignOut, EventType.SignIn }, first.Events.ToArray() );
            Assert.Equal( first.Events, second.Events );

            var request = new UpdateRequest();
            // Both pages save into one request, but the single entry checked below shows the
            // shared Policies object is queued only once.
            first.Save( new CentralServer.Server(), request );
            second.Save( new CentralServer.Server(), request );

            Policies policies = result.GetCsObjects<Policies>().Single();
            // The queued object is the same instance that came in the result.
            Assert.Same( policies, request.UpdateRequestObjects.Single().CSObject );
            Assert.Equal( new[] { EventType.SignOut, EventType.SignIn }, policies.GetAuditPolicy().Events.ToArray() );
        }

        [Fact]
        public void AuditReorderingIsNoChangeAddingIs()
        {
            AuditPolicyViewModel page = AuditPage( new ServerViewModel(), WithPolicy( EventType.SignIn, EventType.SignOut ) );

            // Removing and re-adding SignIn only changes the order, which does not count as a
            // change.
            page.Events.Remove( EventType.SignIn );
            page.Events.Add( EventType.SignIn );
            Assert.False( page.IsChanged );

            page.Events.Add( EventType.ServerStarted );
            // Adding an event that was not there does count.
            Assert.True( page.IsChanged );
        }

        /// <summary>
        /// Each case breaks one bound: days below zero, records one under the minimum, or records
        /// one over the maximum; validation fails in all three.
        /// </summary>
        [Theory]
        [InlineData( -1, 1000 )]
        [InlineData( 30, ServerAuditPolicy.LimitMinRecordsToHold - 1 )]
        [InlineData( 30, ServerAuditPolicy.LimitMaxRecordsToHold + 1 )]
        public void AuditRangesRefuseEachBound( int days, int records )
        {
            AuditPolicyViewModel page = AuditPage( new ServerViewModel(), WithPolicy() );
            page.MaxDays = days;
            page.MaxRecords = records;

            Assert.False( page.Validate() );
            // Only the negative-days case puts an error on MaxDays; the records cases leave it
            // clear.
            Assert.Equal( days < 0, page.GetError( "MaxDays" ) != null );
        }

        [Fact]
        public void StorageDialogOkIsSentByTheServerEditor()
        {
            Session.Start();
            var editor = new ServerViewModel();
            editor.LoadObject( ThisServer().Id );
            // The storage dialog edits the editor's own Resource.
            var storage = new StorageViewModel( editor.Resource );
            // A shared directory 'b' is created and saved first, then a local one with the offered
            // disk path.
            storage.Directories.Table.CreateSharedDirectoryCommand.Execute( null );
            storage.Directories.EditorViewModel.Path = "b";
            storage.Directories.EditorViewModel.SaveCommand.Execute( null );
            storage.Directories.Table.CreateLocalDirectoryCommand.Execute( null );
            storage.Directories.EditorViewModel.SaveCommand.Execute( null );
            // Moving the last-added local directory up puts it first.
            storage.Directories.Table.MoveUpCommand.Execute( null );
            storage.RetentionQuota.IsEraserTimeIntervalAvailable = true;
            // Dialog edits stay in the storage view model until Apply, so the editor does not
            // count as changed yet.
            Assert.False( editor.IsChanged );

            // Apply hands the edits to the editor, which then saves them with ApplyChanges.
            storage.Apply();
            Assert.True( editor.IsChanged );
            Assert.True( editor.ApplyChanges( false ) );

            CentralServer.Server stored = ThisServer();
            // The local directory took the last disk the server reports, as the next test also
            // expects.
            string local = Globals.CurrentSession.DataManager.Do( x => x.GetRecordingDiskInformation() ).Last().Path;
            Assert.Equal( new[] { local, "b" }, stored.StorageDirectories.Select( x => x.Path ) );
            // Priorities are renumbered 1 and 2 in the new order.
            Assert.Equal( new[] { 1, 2 }, stored.StorageDirectories.Select( x => x.PriorityIndex ) );
            // Every stored directory has an id above zero.
            Assert.True( stored.StorageDirectories.All( x => x.Id > 0 ) );
            Assert.True( stored.IsEraserTimeIntervalAvailable );
        }

        [Fact]
        public void CreateLocalOffersTheLastUnusedDiskWithItsSpaceInBytes()
        {
            // There are no directories yet, so no disk is in use.
            StorageViewModel storage = Storage();
            List<RecordingDiskInformation> disks = Globals.CurrentSession.DataManager.Do( x => x.GetRecordingDiskInformation() );
            storage.Directories.Table.CreateLocalDirectoryCommand.Execute( null );
            DirectoriesTableItem item = storage.Directories.EditorViewModel.TableItem;
            Assert.True( item.IsNew );
            Assert.Equal( disks.Last().Path, item.Directory.Path );
            // The offered item is only in the editor; the table stays empty until it is saved.
            Assert.Empty( storage.Directories.Table.Items );

            // With a directory on every disk nothing is left to offer, so the command is disabled.
            DirectoriesTableViewModel table = Storage( disks.Select( x => x.Path ).ToArray() ).Directories.Table;
            Assert.False( table.CreateLocalDirectoryCommand.CanExecute( null ) );
            // TotalSpace is in bytes: the disk's megabytes times 1048576 (1024 × 1024).
            Assert.Contains( table.Items, x => x.TotalSpace == disks.Last().TotalSpaceMB * 1048576L );
        }

        [Fact]
        public void DirectoriesMoveUpAndDown()
        {
            DirectoriesTableViewModel table = Storage( "a", "b", "c" ).Directories.Table;
            // The last row cannot move down; moving it up swaps b and c.
            table.Current = table.Items[2];
            Assert.False( table.MoveDownCommand.CanExecute( null ) );
            table.MoveUpCommand.Execute( null );
            Assert.Equal( "a c b", Paths( table ) );

            // The first row cannot move up; moving it down swaps it with a.
            table.Current = table.Items[0];
            Assert.False( table.MoveUpCommand.CanExecute( null ) );
            table.MoveDownCommand.Execute( null );
            Assert.Equal( "c a b", Paths( table ) );
        }

        [Fact]
        public void DeleteAsksOnlyForAnEncryptedDirectory()
        {
            // The shared handler set by Session is swapped for queued answers here and put back in
            // finally, so later tests still get it.
            Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> show = DialogUtils.Show;
            var answers = new Queue<DialogResult>( new[] { DialogResult.No, DialogResult.Yes } );
            DialogUtils.Show = ( text, caption, buttons, icon ) => answers.Dequeue();
            try
            {
                DirectoriesTableViewModel table = Storage( "secret", "plain" ).Directories.Table;
                table.Current = table.Items[1];
                // Deleting the unencrypted directory asks nothing, so both answers are still
                // queued.
                table.DeleteCommand.Execute( null );
                Assert.Equal( "secret", Paths( table ) );
                Assert.Equal( 2, answers.Count );

                table.Current = table.Items[0];
                // The encrypted directory asks first; the answer No keeps it.
                table.DeleteCommand.Execute( null );
                Assert.Equal( "secret", Paths( table ) );
                // The next answer, Yes, deletes it.
                table.DeleteCommand.Execute( null );
                Assert.Empty( table.Items );
            }
            finally
            {
                DialogUtils.Show = show;
            }
        }

        [Fact]
        public void EraserWindowKeepsOnlyTheTimeOfDay()
        {
            StorageViewModel storage = Storage();
            storage.RetentionQuota.EraserTimeIntervalToTime = new DateTime( 2024, 5, 6, 6, 30, 0 );

            // The stored value lies between 0 and 1, so the date part is dropped, and reading it
            // back gives 6:30.
            Assert.InRange( storage.Server.EraserTimeIntervalToTime, 0, 0.9999 );
            Assert.Equal( new TimeSpan( 6, 30, 0 ), storage.RetentionQuota.EraserTimeIntervalToTime.TimeOfDay );
        }

        [Fact]
        public void RefusedOkNamesTheFieldByItsCaptionOnTheShownPage()
        {
            Session.Start();
            var view = new ServerView();
            view.ObjectViewModel.LoadObject( ThisServer().Id );
            new ObjectEditorForm( view ).Show();
            var audit = (GarvanexXtraView)view.ShowPage( PageViewType.AuditPolicy );
            ( (AuditPolicyViewModel)audit.ViewModel ).MaxDays = -5;
            view.ShowPage( PageViewType.Details );

            view.ObjectViewModel.OkCommand.Execute( null );

            // The refused OK shows a message that begins with the field's caption.
            Assert.StartsWith( "Maximum number of days: ", Session.Shown.Last() );
            // Index 0 puts the audit page in front, so the named field can be seen.
            Assert.Equal( 0, audit.Parent.Controls.GetChildIndex( audit ) );
        }
    }
}
