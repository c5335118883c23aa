/*
 * Load and Save each pair one ICSObject with a response or request.
 */
using CentralServer;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface ISaveLoadUpdateRequest
	{
		void Load(ICSObject resource, ObjectResult response);
		void Save(ICSObject resource, UpdateRequest request);
	}
}
