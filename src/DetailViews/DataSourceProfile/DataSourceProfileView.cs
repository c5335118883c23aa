namespace Garvanex.Shell.Views.DetailViews.DataSourceProfile
{
    public class DataSourceProfileView : ResourceView<CentralServer.DataSourceProfile>
    {
    }
}
