/*
 * Adds the permissions pages to the user editor's page list when the view is constructed.
 */
using Garvanex.Shell.Views.DetailViews.Shared.AdministrationProfile;

namespace Garvanex.Shell.Views.DetailViews.User
{
    public class UserView : ResourceView<CentralServer.User>
    {
        public UserView()
        {
            PermissionsView.AddTo( this, ( (ResourceViewModel<CentralServer.User>)ViewModel ).PageViewModelInfos );
        }
    }
}
