namespace Garvanex.Shell.Views.DetailViews.Map
{
    public class MapView : ResourceView<CentralServer.Map>
    {
    }
}
