using System.Drawing;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Views;

namespace Garvanex.Shell.Properties
{
    /// <summary>
    /// Icons by name. The art is not part of this program: each is a blank placeholder of the right size.
    /// </summary>
    public static class Images
    {
        public static Bitmap icon_16_storage
        {
            get { return (Bitmap)ImageHelper.GetImage16( ImageType.Storage ); }
        }
    }
}
