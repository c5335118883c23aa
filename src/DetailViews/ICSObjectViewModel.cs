/*
 * An object view model that also exposes a CentralServer.CSObjectTypes value as CsObjectType.
 */
using ObjectResult = CentralServer.ObjectResult;
using UpdateRequest = CentralServer.UpdateRequest;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface ICSObjectViewModel : IGarvanexObjectViewModel
	{
		CentralServer.CSObjectTypes CsObjectType { get; }

	}
}
