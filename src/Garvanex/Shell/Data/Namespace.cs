// GarvanexGeoCamera imports this namespace; ServerModelHelpers fills it once it joins the build (#4).
namespace Garvanex.Shell.Data
{
}
