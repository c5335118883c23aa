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

            MailServer saved = LoadSaved( stored, page =>
            {
                Assert.Equal( 2, page.AggregationTime );
                Assert.Equal( string.Empty, page.Password );
                Assert.False( page.IsSetPassword );
                page.Password = "typed";
            } );
            Assert.Equal( 2000, saved.AgregationTime );
            Assert.Equal( "secret", saved.Password );
            Assert.Equal( "Relay", saved.Title );

            saved = LoadSaved( stored, page =>
            {
                page.IsSetPassword = true;
                page.Password = "typed";
            } );
            Assert.Equal( "typed", saved.Password );
        }

        [Fact]
        public void NewMailServerTitleFollowsHostAndPortUntilTyped()
        {
            var page = new MailServerDetailViewModel();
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
        public void MailServerEditorStoresAFilledServerOnlyOnceItsHostIsSet()
        {
            Session.Start();
            var view = new MailServerView();
            var editor = (ResourceViewModel<MailServer>)view.ObjectViewModel;
            editor.CreateObject();
            var page = (MailServerDetailViewModel)( (MailServerDetailView)( (Garvanex.Views.ViewWrapper)view.ShowPage( PageViewType.Details ) ).View ).ViewModel;
            page.Port = 25;
            page.Sender = "alerts@example.com";

            Assert.False( editor.ApplyChanges( false ) );
            page.Host = "smtp.example.com";
            Assert.True( editor.ApplyChanges( false ) );

            MailServer stored = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.MailServer ) ) ).GetCsObjects<MailServer>().Single();
            Assert.Equal( "smtp.example.com:25", stored.Title );
            Assert.Equal( "alerts@example.com", stored.Sender );
        }

        [Fact]
        public void NewGroupIsStoredWithItsMembersAndTheAdministratorCannotJoinAUserGroup()
        {
            CentralServerHost host = Session.Start();
            int userId = host.Add( new User { Title = "Operator" } );

            var view = new GenericGroupView<UserGroup>();
            var editor = (ResourceViewModel<UserGroup>)view.ObjectViewModel;
            editor.CreateObject();
            var details = (ResourceDetailViewModel)( (ResourceDetailView)view.ShowPage( PageViewType.Details ) ).ViewModel;
            var members = (MembersPageViewModel)( (MembersView)view.ShowPage( PageViewType.Members ) ).ViewModel;

            Assert.Equal( new[] { "Operator" }, members.Members.Select( x => x.Resource.Title ) );
            Assert.False( editor.ApplyChanges( false ) );
            details.ViewTitle = "Operators";
            members.SetIsMember( members.Members[0], true );
            Assert.True( editor.ApplyChanges( false ) );

            var stored = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.UserGroup ) ) ).GetCsObjects<UserGroup>().Single();
            Assert.Equal( "Operators", stored.Title );
            Assert.True( stored.Id > 0 );
            Assert.Equal( new[] { userId }, stored.MemberIds );
        }

        [Fact]
        public void MemberFunctionsFollowRelationTypesAndPredicates()
        {
            ServerModelHelpers.RelationTypes = null;
            Assert.Null( ServerModelHelpers.GetMemberFunction( CSObjectTypes.UserGroup ) );
            Assert.Null( ServerModelHelpers.GetMembershipFunction( CSObjectTypes.User ) );

            ServerModelHelpers.RelationTypes = new List<RelationType>
            {
                new RelationType( ResourceType.UserGroup, ResourceType.User ),
                new RelationType( ResourceType.ServerGroup, ResourceType.Server )
            };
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
            EntitySet set = ServerModelHelpers.CreateEntitySet( new[] { CSObjectTypes.Server, CSObjectTypes.DeviceChannel, CSObjectTypes.EventCondition,
                                                                        CSObjectTypes.SoftwareCounter, CSObjectTypes.Device } );
            set.AddObjects( new ICSObject[]
            {
                new Server { Id = 1 }, new DeviceChannel { Id = 2, ServerId = 1 }, new EventCondition { Id = 3, ServerId = 1 },
                new SoftwareCounter { Id = 4, ServerId = 1 }, new Device { Id = 5 }
            } );
            int serverId;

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
        public void GetVerbsFiltersByFromAndTo()
        {
            var item = new ResourcesPermissionItem { ResourceTypes = { ResourceType.DeviceChannel, ResourceType.Map } };
            item.PermissionDict[ResourceRights.View] = ResourceRights.None;
            ServerModelHelpers._resourcesPermissions = new List<ResourcesPermission>
            {
                new ResourcesPermission { ResourceTypes = { ResourceType.User, ResourceType.UserGroup }, Items = { item } }
            };

            Assert.Equal( 4, ServerModelHelpers.GetVerbs( ResourceType.Any, ResourceType.Any ).Count() );
            Verb verb = ServerModelHelpers.GetVerbs( ResourceType.UserGroup, ResourceType.Map ).Single();
            Assert.Equal( ResourceType.UserGroup, verb.From );
            Assert.Equal( ResourceType.Map, verb.To );
            Assert.Empty( ServerModelHelpers.GetVerbs( ResourceType.Server, ResourceType.Any ) );
        }

        [Fact]
        public void NewMailServerKeepsSecurityModeTitleAndPasswordAcrossApply()
        {
            Session.Start();
            var view = new MailServerView();
            var editor = (ResourceViewModel<MailServer>)view.ObjectViewModel;
            editor.CreateObject();
            new ObjectEditorForm( view ).Show();
            var details = (MailServerDetailView)( (Garvanex.Views.ViewWrapper)view.ShowPage( PageViewType.Details ) ).View;
            var page = (MailServerDetailViewModel)details.ViewModel;
            page.Host = "smtp";
            page.Port = 25;
            page.Sender = "alerts@example.com";
            details.Panel.Controls.OfType<ComboBox>().Single().SelectedItem = MailServerSecurityMode.StartTls;
            Assert.True( editor.ApplyChanges( true ) );

            CheckBox setPassword = details.Panel.Controls.OfType<CheckBox>().Single();
            Assert.False( setPassword.Checked );
            setPassword.Checked = true;
            details.Panel.Controls.OfType<GarvanexTextBox>().Single( x => x.TextEdit.UseSystemPasswordChar ).TextEdit.Text = "secret";
            Assert.True( editor.ApplyChanges( false ) );

            MailServer stored = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( CSObjectTypes.MailServer ) ) ).GetCsObjects<MailServer>().Single();
            Assert.Equal( new object[] { MailServerSecurityMode.StartTls, "smtp:25", "secret" }, new object[] { stored.SecurityMode, stored.Title, stored.Password } );
        }
    }
}
