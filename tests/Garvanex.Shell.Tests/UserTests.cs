/*
 * Tests that start a central server session with `Session.Start`, add users and groups through the
 * returned host, then open the shell's detail views and inspect their page view models. `Page`
 * fetches a page's view model from any object view. `OpenUser` uses it to load a user's
 * permissions page, so the tests can check what a user holds directly and what it inherits.
 * `Descendants` walks the WinForms control tree to reach the grid and text editor inside a hosted
 * LDAP detail view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.GenericGroup;
using Garvanex.Shell.Views.DetailViews.Shared;
using Garvanex.Shell.Views.DetailViews.Shared.AdministrationProfile;
using Garvanex.Shell.Views.DetailViews.User;
using Garvanex.Shell.Views.DetailViews.UserGroupLdap;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class UserTests
    {
        /// <summary>
        /// Shows the requested page and casts the returned control to `GarvanexXtraView` to read
        /// its `ViewModel`; a wrong `T` fails with an invalid cast.
        /// </summary>
        private static T Page<T>( CSGarvanexObjectView view, PageViewType pageViewType )
        {
            return (T)( (GarvanexXtraView)view.ShowPage( pageViewType ) ).ViewModel;
        }

        /// <summary>
        /// Builds a fresh `UserView`, loads the object with the given id into it, and returns that
        /// view's permissions page.
        /// </summary>
        private static PermissionsPageViewModel OpenUser( int id )
        {
            var view = new UserView();
            view.ObjectViewModel.LoadObject( id );
            return Page<PermissionsPageViewModel>( view, PageViewType.Permissions );
        }

        [Fact]
        public void UserPageShowsCategoriesAndEachGrantingGroupOnce()
        {
            CentralServerHost host = Session.Start();
            // The user holds `Maps` directly. The two groups below grant `Users`, and only the
            // ordinary group grants `Live`, so `Users` has two sources and `Live` has one.
            int user = host.Add( new User { Title = "Operator", AdminPermissions = { AdminPermissions.Maps } } );
            int group = host.Add( new UserGroup { Title = "Operators", MemberIds = { user }, AdminPermissions = { AdminPermissions.Users },
                                                  UserPermissions = { GlobalUserPermissions.Live } } );
            int ldap = host.Add( new LdapUserGroup { Title = "Staff", MemberIds = { user }, AdminPermissions = { AdminPermissions.Users } } );

            PermissionsPageViewModel page = OpenUser( user );

            AdministrationPermissionViewModel users = page.Permissions.Single( x => x.Permission.Equals( AdminPermissions.Users ) );
            AdministrationPermissionViewModel live = page.Permissions.Single( x => x.Permission.Equals( GlobalUserPermissions.Live ) );
            Assert.Equal( "Administration console permissions", PermissionsPageViewModel.GetCategoryName( users ) );
            Assert.Equal( "Client permissions", PermissionsPageViewModel.GetCategoryName( live ) );
            // `InheritedFrom` holds group ids in no asserted order, so it is sorted before
            // comparing.
            Assert.Equal( new[] { group, ldap }, users.InheritedFrom.OrderBy( x => x ) );
            Assert.Equal( new[] { group }, live.InheritedFrom );
            // The titles come out as "Operators, Staff", matching the ordinary group then the LDAP
            // group.
            Assert.Equal( "Operators, Staff", page.GetInheritedFrom( users ) );
            // Inherited permissions are not marked as set: only the directly held `Maps` counts.
            Assert.Equal( new System.Enum[] { AdminPermissions.Maps }, page.Permissions.Where( x => x.IsSet ).Select( x => x.Permission ) );
            Assert.False( page.Permissions.Single( x => x.Permission.Equals( AdminPermissions.Maps ) ).IsInherited );
        }

        [Fact]
        public void PermissionOfNewGroupIsInheritedByItsMember()
        {
            CentralServerHost host = Session.Start();
            int user = host.Add( new User { Title = "Operator" } );
            var view = new GenericGroupView<UserGroup>();
            var viewModel = (ResourceViewModel<UserGroup>)view.ObjectViewModel;
            // The group is built through the view and never added to the host directly, so the
            // later check on the user shows that `ApplyChanges` stored both the membership and the
            // permission.
            viewModel.CreateObject();
            Page<ResourceDetailViewModel>( view, PageViewType.Details ).ViewTitle = "Operators";
            var members = Page<MembersPageViewModel>( view, PageViewType.Members );
            members.SetIsMember( members.Members.Single( x => x.Resource.Id == user ), true );
            Page<PermissionsPageViewModel>( view, PageViewType.Permissions ).Permissions.Single( x => x.Permission.Equals( AdminPermissions.Users ) ).IsSet = true;

            // `ApplyChanges(false)` returns true when the changes are stored.
            Assert.True( viewModel.ApplyChanges( false ) );

            PermissionsPageViewModel page = OpenUser( user );
            AdministrationPermissionViewModel users = page.Permissions.Single( x => x.Permission.Equals( AdminPermissions.Users ) );
            Assert.True( users.IsInherited );
            // The permission reaches the user only through the group, so it is inherited but not
            // set on the user.
            Assert.False( users.IsSet );
            Assert.Equal( "Operators", page.GetInheritedFrom( users ) );
        }

        [Fact]
        public void LdapGroupKeepsTheOneDirectoryGroupPicked()
        {
            Session.Start();
            var view = new LdapGroupView();
            var viewModel = (ResourceViewModel<LdapUserGroup>)view.ObjectViewModel;
            viewModel.CreateObject();
            var details = (LdapGroupDetailView)view.ShowPage( PageViewType.Details );
            var page = (LdapGroupDetailViewModel)details.ViewModel;
            // The detail view is placed on a shown form before its grid is read or its current
            // cell is changed.
            using ( var form = new Form() )
            {
                form.Controls.Add( details );
                form.Show();
                DataGridView grid = Descendants( details ).OfType<DataGridView>().Single();

                // Moving the current cell from row 0 to row 1 checks that a second pick replaces
                // the first one rather than adding to it.
                grid.CurrentCell = grid.Rows[0].Cells[0];
                grid.CurrentCell = grid.Rows[1].Cells[0];

                Assert.Single( grid.SelectedRows );
                // The text editor shows the title of the row just picked.
                Assert.Equal( page.ExternalGroups[1].Title, Descendants( details ).OfType<DevExpress.XtraEditors.TextEdit>().Single().Text );
            }
            string picked = page.ExternalGroups[1].Title;
            Assert.Equal( picked, page.ExternalGroup.Title );
            Assert.True( viewModel.ApplyChanges( false ) );

            // A new view loaded by the saved id shows that the picked directory group was stored,
            // and that the view title follows it.
            var reopened = new LdapGroupView();
            reopened.ObjectViewModel.LoadObject( viewModel.Resource.Id );
            var reopenedPage = Page<LdapGroupDetailViewModel>( reopened, PageViewType.Details );
            Assert.Equal( picked, reopenedPage.ExternalGroup.Title );
            Assert.Equal( picked, reopenedPage.ViewTitle );
        }

        /// <summary>
        /// Lists every nested control depth-first: each child comes before its own descendants,
        /// then the next child follows.
        /// </summary>
        internal static IEnumerable<Control> Descendants( Control control )
        {
            return control.Controls.Cast<Control>().SelectMany( x => new[] { x }.Concat( Descendants( x ) ) );
        }
    }
}
