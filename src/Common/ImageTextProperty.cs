/*
 * Shows a view model value as text plus an icon. The base class takes the text from the value's
 * ToString and has no icon. The derived class treats the value as a resource id and fetches that
 * resource from the server for both its title and its icon. Text and Image are registered with the
 * base view model and are derived from Value.
 */
using System.Drawing;
using CentralServer;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Shell.Helpers;

namespace Garvanex.Shell.Views.Common
{
    /// <summary>
    /// A value shown as a text with an icon.
    /// </summary>
    public class ImageTextProperty : ValidatableViewModel
    {
        private object _value;

        public ImageTextProperty()
        {
            RegisterProperty<ImageTextProperty, string>( x => x.Text, true );
            RegisterProperty<ImageTextProperty, Image>( x => x.Image, true );
            TrackChanges( () => Value );
        }

        public object Value
        {
            get { return _value; }
            set { SetProperty2( ref _value, value ); }
        }

        public bool HasValue
        {
            get { return _value != null; }
        }

        public virtual string Text
        {
            // Gives an empty string, not null, when there is no value.
            get { return _value == null ? string.Empty : _value.ToString(); }
        }

        public virtual Image Image
        {
            get { return null; }
        }
    }

    /// <summary>
    /// A resource id, shown by the resource's title and icon; 0 is no resource.
    /// </summary>
    public class ResourceIdImageTextProperty : ImageTextProperty
    {
        /// <summary>
        /// Fetched again from the server on each read, so Text and Image each make their own
        /// request. When Value is set, it must hold a boxed int.
        /// </summary>
        private IResource Resource
        {
            get
            {
                // Null or 0 makes no request, which gives an empty Text and a null Image.
                if ( !HasValue || (int)Value == 0 ) return null;
                var request = new ObjectRequestEx();
                request.Ids.Add( (int)Value );
                // Only the first resource the request returns is used; if it returns none, the
                // result is null.
                foreach ( IResource resource in Globals.CurrentSession.DataManager.Do( x => x.GetObjects( request ) ).GetCsObjects<IResource>() )
                {
                    return resource;
                }
                return null;
            }
        }

        public override string Text
        {
            get
            {
                IResource resource = Resource;
                return resource == null ? string.Empty : resource.Title;
            }
        }

        public override Image Image
        {
            get
            {
                IResource resource = Resource;
                return resource == null ? null : ImageHelper.GetImage16( resource );
            }
        }
    }
}
