/*
 * Exercises the mail-server editor and the static ServerModelHelpers. Page-level facts load a
 * MailServer into the detail view model, edit it and save into a copy, checking unit conversion,
 * password handling, the automatic title and validation; the helper facts cover relation-type
 * member predicates, resolving an object's server id within an entity set and the verbs the server
 * reports after sign-in. The last fact drives a new mail server through the real editor dialog and
 * reads the stored record back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.UserControls;
using Garvanex.Data;
using Garvanex.Shell.Data;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.GenericGroup;
using Garvanex.Shell.Views.DetailViews.MailServer;
using Garvanex.Shell.Views.DetailViews.Shared;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Saves into a clone so the stored record stays as loaded and each call starts from the
        /// same data; the result shows what Save writes over a copy of the original.
        /// </summary>
        private static MailServer LoadSaved( MailServer stored, Action<MailServerDetailViewModel> edit )
        {
            var page = new MailServerDetailViewModel();
            page.Load( stored, new ObjectResult() );
            edit( page );
            var saved = (MailServer)stored.Clone();
            page.Save( saved, new UpdateRequest() );
            return saved;
        }

        [Fact]
        public void MailServerPageLoadsAndSavesItsFields()
        {
            var stored = new MailServer { Id = 5, Title = "Relay", Host = "smtp", Port = 25, Password = "secret", AgregationTime = 2500, Sender = "a@b.c" };

            // Worked case: the stored 2500 appears as 2 on the page, and saving the untouched 2
            // writes back 2000, so the page keeps whole thousands and drops the remainder.
            MailServer saved = LoadSaved( stored, page =>
            {
                Assert.Equal( 2, page.AggregationTime );
                // The stored password is not shown and IsSetPassword starts false, so the password
                // typed here is ignored and the saved record keeps the stored one.
                Assert.Equal( string.Empty, page.Password );
                Assert.False( page.IsSetPassword );
                page.Password = "typed";
            } );
            Assert.Equal( 2000, saved.AgregationTime );
            Assert.Equal( "secret", saved.Password );
            Assert.Equal( "Relay", saved.Title );

            saved = LoadSaved( stored, page =>
            {
                // With IsSetPassword set, the typed password replaces the stored one.
                page.IsSetPassword = true;
                page.Password = "typed";
            } );
            Assert.Equal( "typed", saved.Password );
        }

        [Fact]
        public void NewMailServerTitleFollowsHostAndPortUntilTyped()
        {
            var page = new MailServerDetailViewModel();
            // Id -1 marks a new server: IsSetPassword starts true and the title is built from host
            // and port until a title is typed; once ViewTitle is set, a changed host leaves it
            // alone.
            page.Load( new MailServer { Id = -1, Host = "mail" }, new ObjectResult() );

            Assert.True( page.IsSetPassword );
            Assert.Equal( "mail", page.Title );
            page.Port = 587;
            Assert.Equal( "mail:587", page.Title );
            page.ViewTitle = "Office";
            page.Host = "other";
            Assert.Equal( "Office", page.Title );
        }

        [Fact]
        public void MailServerPageRejectsEmptyHostBadPortAndSenderWithoutDomain()
        {
            var page = new MailServerDetailViewModel();
            page.Load( new MailServer { Id = 5, Title = "Relay", Host = "smtp", Port = 25, Sender = "a@b.c" }, new ObjectResult() );
            Assert.True( page.Validate() );

            // Three bad values at once, each reported on its own field: a blank host, port 70000
            // where 25 passed above, and a sender the page treats as having no domain; Title stays
            // valid and gets no error.
            page.Host = " ";
            page.Port = 70000;
            page.Sender = "admin@localhost";

            Assert.False( page.Validate() );
            Assert.NotNull( page.GetError( "Host" ) );
            Assert.NotNull( page.GetError( "Port" ) );
            Assert.Equal( Properties.Resources.MailServerDetailViewModel_SenderField_Invalid_Error, page.GetError( "Sender" ) );
            Assert.Null( page.GetError( "Title" ) );
        }

        [Fact]
        public void MemberFunctionsFollowRelationTypesAndPredicates()
        {
            // RelationTypes is static state; clearing it first makes both lookups return null
            // whatever an earlier test left there.
            ServerModelHelpers.RelationTypes = null;
            Assert.Null( ServerModelHelpers.GetMemberFunction( CSObjectTypes.UserGroup ) );
            Assert.Null( ServerModelHelpers.GetMembershipFunction( CSObjectTypes.User ) );

            ServerModelHelpers.RelationTypes = new List<RelationType>
            {
                new RelationType( ResourceType.UserGroup, ResourceType.User ),
                new RelationType( ResourceType.ServerGroup, ResourceType.Server )
            };
            // With the UserGroup to User and ServerGroup to Server pairs, each predicate accepts
            // resources of its related type only. The user-group one also turns away the built-in
            // administrator id, yet the server-group one accepts that same id on a server. Server,
            // the member side of its pair, has no member function, and its membership function
            // accepts server groups but not user groups.
            Func<IResource, bool> userGroupMember = ServerModelHelpers.GetMemberFunction( CSObjectTypes.UserGroup );
            Func<IResource, bool> serverGroupMember = ServerModelHelpers.GetMemberFunction( CSObjectTypes.ServerGroup );

            Assert.True( userGroupMember( new User { Id = 7 } ) );
            Assert.False( userGroupMember( new User { Id = SystemId.BuiltInAdministratorAccount } ) );
            Assert.False( userGroupMember( new Server { Id = 8 } ) );
            Assert.True( serverGroupMember( new Server { Id = SystemId.BuiltInAdministratorAccount } ) );
            Assert.Null( ServerModelHelpers.GetMemberFunction( CSObjectTypes.Server ) );
            Assert.True( ServerModelHelpers.GetMembershipFunction( CSObjectTypes.Server )( new ServerGroup() ) );
            Assert.False( ServerModelHelpers.GetMembershipFunction( CSObjectTypes.Server )( new UserGroup() ) );
        }

        [Fact]
        public void TryGetServerIdResolvesServersAndTheirObjectsOnly()
        {
            // Builds an entity set for the five types and fills one map per type by id.
            EntitySet set = ServerModelHelpers.CreateEntitySet( new[] { CSObjectTypes.Server, CSObjectTypes.DeviceChannel, CSObjectTypes.EventCondition,
                                                                        CSObjectTypes.SoftwareCounter, CSObjectTypes.Device } );
            set.GetEntityMap<Server>()[1] = new Server { Id = 1 };
            set.GetEntityMap<DeviceChannel>()[2] = new DeviceChannel { Id = 2, ServerId = 1 };
            set.GetEntityMap<EventCondition>()[3] = new EventCondition { Id = 3, ServerId = 1 };
            set.GetEntityMap<SoftwareCounter>()[4] = new SoftwareCounter { Id = 4, ServerId = 1 };
            set.GetEntityMap<Device>()[5] = new Device { Id = 5 };
            int serverId;

            // The server resolves to itself and the channel, event condition and counter to their
            // ServerId 1; the device, given no server, and the unknown id 9 both fail, and 0 is
            // left in the out value.
            foreach ( int id in new[] { 1, 2, 3, 4 } )
            {
                Assert.True( ServerModelHelpers.TryGetServerId( set, id, out serverId ) );
                Assert.Equal( 1, serverId );
            }
            Assert.False( ServerModelHelpers.TryGetServerId( set, 5, out serverId ) );
            Assert.False( ServerModelHelpers.TryGetServerId( set, 9, out serverId ) );
            Assert.Equal( 0, serverId );
        }

        [Fact]
        public void GetVerbsAfterSignInYieldsTheServersVerbsFilteredByFromAndTo()
        {
            Session.Start();

            // After sign-in the verbs come from the started server: user group to channel gives
            // View then Control, with Control depending on View; user to map gives View only; Any
            // as the source gives three verbs for reports; a server to Any gives none.
            Verb[] verbs = ServerModelHelpers.GetVerbs( ResourceType.UserGroup, ResourceType.DeviceChannel ).ToArray();

            Assert.Equal( new[] { ResourceRights.View, ResourceRights.Control }, verbs.Select( x => x.AllowedPermission ).ToArray() );
            Assert.Equal( ResourceRights.View, verbs[1].DepenendsOn );
            Assert.All( verbs, x => Assert.Equal( ResourceType.UserGroup, x.From ) );
            Assert.Equal( new[] { ResourceRights.View }, ServerModelHelpers.GetVerbs( ResourceType.User, ResourceType.Map ).Select( x => x.AllowedPermission ).ToArray() );
            Assert.Equal( 3, ServerModelHelpers.GetVerbs( ResourceType.Any, ResourceType.Report ).Count() );
            Assert.Empty( ServerModelHelpers.GetVerbs( ResourceType.Server, ResourceType.Any ) );
        }

        [Fact]
        public void NewMailServerIsStoredOnceItsHostIsSetAndKeepsSecurityModeTitleAndPasswordAcrossApply()
        {
            Session.Start();
            var view = new MailServerView();
            var editor = (ResourceViewModel<MailServer>)view.ObjectViewModel;
            editor.CreateObject();
            // The dialog is shown before the details page is fetched, and the page's controls are
            // driven directly: its only ComboBox picks the security mode.
            new ObjectEditorForm( view ).Show();
            var details = (MailServerDetailView)( (Garvanex.Views.ViewWrapper)view.ShowPage( PageViewType.Details ) ).View;
            var page = (MailServerDetailViewModel)details.ViewModel;
            page.Port = 25;
            page.Sender = "alerts@example.com";
            details.Panel.Controls.OfType<ComboBox>().Single().SelectedItem = MailServerSecurityMode.StartTls;
            // Without a host the apply fails; once the host is set it succeeds and the new server
            // is stored.
            Assert.False( editor.ApplyChanges( false ) );
            page.Host = "smtp.example.com";
            Assert.True( editor.ApplyChanges( true ) );

            // After that save the set-password box starts unchecked; once it is checked, the two
            // boxes found by UseSystemPasswordChar take the password and its confirmation.
            CheckBox setPassword = details.Panel.Controls.OfType<CheckBox>().Single();
            Assert.False( setPassword.Checked );
            setPassword.Checked = true;
            GarvanexTextBox[] passwords = details.Panel.Controls.OfType<GarvanexTextBox>().Where( x => x.TextEdit.UseSystemPasswordChar ).ToArray();
            passwords[0].TextEdit.Text = "secret";
            passwords[1].TextEdit.Text = "secrat";
            // Mismatched entries block the apply with an error on Password2; matching ones let it
            // through.
            Assert.False( editor.ApplyChanges( false ) );
            Assert.NotNull( page.GetError( "Password2" ) );
            passwords[1].TextEdit.Text = "secret";
            Assert.True( editor.ApplyChanges( false ) );

            // Exactly one mail server is stored, and its title came from host and port because
            // none was typed.
            MailServer stored = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.MailServer ) ) ).GetCsObjects<MailServer>().Single();
            Assert.Equal( new object[] { MailServerSecurityMode.StartTls, "smtp.example.com:25", "secret", "alerts@example.com" },
                          new object[] { stored.SecurityMode, stored.Title, stored.Password, stored.Sender } );
        }
    }
}
