/*
 * Groups an ICSObject list, one ObjectResult and one UpdateRequest, all through getters.
 */
using System.Collections.Generic;
using CentralServer;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface IObjectContext
	{
		IList<ICSObject> Objects { get; }
		ObjectResult ObjectResult { get; }
		UpdateRequest UpdateRequest { get; }
	}
}
