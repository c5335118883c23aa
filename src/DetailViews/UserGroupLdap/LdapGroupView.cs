/*
 * Replaces the details page of the LDAP group editor with one that also picks the external
 * directory group the user group maps to. The view model loads the external groups, selects the
 * one whose title matches the stored name, and saves the picked group's title back. The view fills
 * a selector grid from the view model and writes the selection back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Shell.Views.DetailViews.Shared;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.UserGroupLdap
{
    /// <summary>
    /// The editor of an LDAP user group: its details page also picks the directory's group that it maps.
    /// </summary>
    public class LdapGroupView : GenericGroup.GenericGroupView<LdapUserGroup>
    {
        public LdapGroupView()
        {
            ViewInfo details = ResourceDetailView.CreateViewInfo();
            // Only the activator is replaced; the rest of the default details page info is kept.
            details.Activator = () => new LdapGroupDetailView { ViewModel = new LdapGroupDetailViewModel() };
            ViewInfos[PageViewType.Details] = details;
        }
    }

    /// <summary>
    /// The title and the directory's group. Until a title is typed, the title is the picked group's.
    /// </summary>
    public class LdapGroupDetailViewModel : ResourceDetailViewModel, ICSObjectPageViewModel
    {
        private ExternalUserGroup _externalGroup;

        public LdapGroupDetailViewModel()
        {
            ExternalGroups = new List<ExternalUserGroup>();
            TrackChanges( () => ExternalGroup );
        }

        public IList<ExternalUserGroup> ExternalGroups { get; private set; }

        public ExternalUserGroup ExternalGroup
        {
            get { return _externalGroup; }
            set { SetProperty2( ref _externalGroup, value ); }
        }

        public override void Initialize()
        {
            // Each run of Initialize replaces the list with the groups fetched through the
            // session's data manager.
            ExternalGroups = Globals.CurrentSession.DataManager.Do( x => x.GetExternalUserGroups() );
        }

        public new void Load( ICSObject resource, ObjectResult response )
        {
            // Automatic titling is off while the stored values load and is turned on afterwards
            // only when the loaded title is empty, so a typed title is kept.
            IsAutoTitle = false;
            base.Load( resource, response );
            string title = ( (LdapUserGroup)resource ).ExternalGroup;
            ExternalGroup = ExternalGroups.FirstOrDefault( x => x.Title == title );
            // A stored name that is missing from the fetched list is added as its own entry, so it
            // stays selected and is saved back unchanged.
            if ( ExternalGroup == null && title != null )
            {
                ExternalGroups.Add( ExternalGroup = new ExternalUserGroup { Title = title } );
            }
            IsAutoTitle = string.IsNullOrEmpty( ViewTitle );
        }

        public new void Save( ICSObject resource, UpdateRequest request )
        {
            base.Save( resource, request );
            ( (LdapUserGroup)resource ).ExternalGroup = ExternalGroup == null ? null : ExternalGroup.Title;
        }

        protected override string GenerateTitle()
        {
            return ExternalGroup == null ? string.Empty : ExternalGroup.Title;
        }
    }

    public class LdapGroupDetailView : ResourceDetailView
    {
        private readonly ExternalUserGroupGridSelectorView _groups = new ExternalUserGroupGridSelectorView { Dock = DockStyle.Top, Height = 300 };

        public LdapGroupDetailView()
        {
            Panel.Controls.Add( _groups );
            _groups.BringToFront();
            ViewModelBinding += ( s, e ) =>
            {
                var viewModel = (LdapGroupDetailViewModel)ViewModel;
                // On binding, the grid is filled with the list and preselects the current group.
                _groups.SetItems( viewModel.ExternalGroups, viewModel.ExternalGroup );
            };
            // A change of selection writes the first selected group, or null when none is
            // selected.
            _groups.SelectionChanged += ( s, e ) => ( (LdapGroupDetailViewModel)ViewModel ).ExternalGroup = _groups.SelectedItems.FirstOrDefault();
        }
    }
}
