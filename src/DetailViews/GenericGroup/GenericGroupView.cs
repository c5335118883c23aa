/*
 * Builds a group editor with a Members page, plus a permissions page when T is a permission
 * holder. On load, the members page takes as candidates the server's objects of the group's child
 * types that the group's member function accepts, sorted by title. Each candidate is checked if
 * the group lists its id. MembersView shows them as a checked list and passes each check back by
 * index, and Save writes the checked ids as the group's members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Data;
using Garvanex.Shell.Data;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Shared.AdministrationProfile;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.GenericGroup
{
    /// <summary>
    /// The editor of a group: its details, its members and, for a group of users, its permissions.
    /// </summary>
    public class GenericGroupView<T> : ResourceView<T> where T : ResourceGroup
    {
        public GenericGroupView()
        {
            ViewInfos.Add( PageViewType.Members, new ViewInfo
            {
                Text = Resources.GenericGroupView_Members_Text,
                Image = ImageHelper.GetImage16( ImageType.VisualGroup ),
                Activator = () => new MembersView { ViewModel = new MembersPageViewModel() }
            } );
            ( (ResourceViewModel<T>)ViewModel ).PageViewModelInfos.Register( new PageViewModelInfo( PageViewType.Members ) );
            // The test is on the type parameter, so a group type that implements IPermissionHolder
            // gets the permissions page.
            if ( typeof( IPermissionHolder ).IsAssignableFrom( typeof( T ) ) )
            {
                PermissionsView.AddTo( this, ( (ResourceViewModel<T>)ViewModel ).PageViewModelInfos );
            }
        }
    }

    public class MemberItem
    {
        public IResource Resource { get; set; }
        public bool IsMember { get; set; }
    }

    /// <summary>
    /// Offers as members the server's resources that the group's member function accepts.
    /// </summary>
    public class MembersPageViewModel : GarvanexPageViewModel, ICSObjectPageViewModel
    {
        /// <summary>
        /// The member ids at load time, in title order, against which changes are judged.
        /// </summary>
        private List<int> _original = new List<int>();

        public MembersPageViewModel()
        {
            Members = new List<MemberItem>();
            // The two are compared as ordered sequences; both come from the same title-ordered
            // list, so the same checked set gives the same sequence. Example: loaded with A (id 3)
            // and B (id 7) checked, the original is [3, 7]; unchecking B gives [3], which counts
            // as changed, and checking B again gives [3, 7], which does not.
            RegisterGetIsChangedDelegate( () => !MemberIds.SequenceEqual( _original ) );
        }

        public IList<MemberItem> Members { get; private set; }

        private IEnumerable<int> MemberIds
        {
            get { return Members.Where( x => x.IsMember ).Select( x => x.Resource.Id ); }
        }

        public void Load( ICSObject resource, ObjectResult response )
        {
            var group = (ResourceGroup)resource;
            CSObjectTypes groupType = group.Type.ToCSObjectTypes();
            // With no member function for the group type, no resource is accepted and the list is
            // empty.
            Func<IResource, bool> isMember = ServerModelHelpers.GetMemberFunction( groupType ) ?? ( x => false );
            // Child types are those whose relation names the group's type as the parent.
            CSObjectTypes[] childTypes = ServerModelHelpers.RelationTypes.Where( x => x.Parent == group.Type ).Select( x => x.Child.ToCSObjectTypes() ).ToArray();
            Members = Globals.CurrentSession.DataManager.Do( x => x.GetObjects( new ObjectRequestEx( childTypes ) ) )
                             .GetCsObjects<IResource>().Where( isMember ).OrderBy( x => x.Title )
                             .Select( x => new MemberItem { Resource = x, IsMember = group.MemberIds.Contains( x.Id ) } ).ToList();
            _original = MemberIds.ToList();
        }

        /// <summary>
        /// Only checked candidates are written, in title order, and they replace the group's member
        /// list.
        /// </summary>
        public void Save( ICSObject resource, UpdateRequest request )
        {
            ( (ResourceGroup)resource ).MemberIds = MemberIds.ToList();
        }

        public void SetIsMember( MemberItem item, bool isMember )
        {
            item.IsMember = isMember;
            UpdateState();
        }
    }

    public class MembersView : GarvanexXtraView
    {
        private readonly CheckedListBox _members = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private bool _filling;

        public MembersView()
        {
            Controls.Add( _members );
            ViewModelBinding += ( s, e ) => Fill();
            _members.ItemCheck += ( s, e ) =>
            {
                if ( _filling ) return;
                var viewModel = (MembersPageViewModel)ViewModel;
                // e.Index matches the Members index because Fill adds the items in Members order.
                // NewValue is the state the item is about to take.
                viewModel.SetIsMember( viewModel.Members[e.Index], e.NewValue == CheckState.Checked );
            };
        }

        protected override void OnVisibleChanged( EventArgs e )
        {
            base.OnVisibleChanged( e );
            // Fill runs again on each show, because Load replaces Members with a new list.
            if ( Visible && ViewModel != null ) Fill();
        }

        private void Fill()
        {
            // Keeps ItemCheck from reaching the view model while the list is rebuilt from it.
            _filling = true;
            _members.Items.Clear();
            foreach ( MemberItem item in ( (MembersPageViewModel)ViewModel ).Members )
            {
                _members.Items.Add( item.Resource.Title, item.IsMember );
            }
            _filling = false;
        }
    }
}
