using CentralServer;

namespace Garvanex.Shell.Helpers
{
    public static class ResourceHelpers
    {
        /// <summary>The title to show for the resource; empty for none.</summary>
        public static string GetDisplayTitle( this IResource resource )
        {
            return resource == null ? string.Empty : resource.Title;
        }
    }
}
