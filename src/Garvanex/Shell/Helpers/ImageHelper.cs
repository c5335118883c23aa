using System.Collections.Generic;
using System.Drawing;
using CentralServer;
using Garvanex.Shell.Views;

namespace Garvanex.Shell.Helpers
{
    /// <summary>
    /// Icons by kind. The art is not part of this program: each icon is a blank placeholder of the right size.
    /// </summary>
    public static class ImageHelper
    {
        private static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>();

        public static Image GetImage16( ImageType imageType )
        {
            return GetImage( "16/" + imageType, 16 );
        }

        public static Image GetImage16( IResource resource )
        {
            return GetImage( "16/" + ( resource == null ? ResourceType.NoneResource : resource.Type ), 16 );
        }

        private static Image GetImage( string key, int size )
        {
            Image image;
            if ( !Images.TryGetValue( key, out image ) )
            {
                Images[key] = image = new Bitmap( size, size );
            }
            return image;
        }
    }
}
