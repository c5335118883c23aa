namespace Garvanex.Shell.Views.DetailViews.User
{
    public class UserView : ResourceView<CentralServer.User>
    {
    }
}
