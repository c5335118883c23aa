using System.Linq;
using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.Common
{
    /// <summary>
    /// Pickers of the server's resources.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Lets the user pick one of the server's mail servers, or none when allowNone; resource gets the pick.
        /// Returns false when the user cancels.
        /// </summary>
        public static bool SelectMailServer( ref IResource resource, bool allowNone )
        {
            return SelectResource( ref resource, Resources.Utils_SelectMailServer_Caption, allowNone, CSObjectTypes.MailServer );
        }

        /// <summary>
        /// A modal list of the server's resources of the given kinds, the current one selected.
        /// </summary>
        public static bool SelectResource( ref IResource resource, string caption, bool allowNone, params CSObjectTypes[] types )
        {
            return SelectAddableResource( ref resource, caption, string.Empty, x => types.Contains( x.Type.ToCSObjectTypes() ),
                                          allowNone ? new Resource { Title = Resources.Utils_None_Text } : null );
        }
    }
}
