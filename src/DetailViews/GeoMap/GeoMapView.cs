namespace Garvanex.Shell.Views.DetailViews.GeoMap
{
    public class GeoMapView : ResourceView<CentralServer.GeoMap>
    {
    }
}
