namespace Garvanex.Shell.Views.DetailViews.Server
{
    public class ServerView : ResourceView<CentralServer.Server>
    {
    }
}
