/*
 * A resource view model for CentralServer.MailServer that registers the Details page, matching the
 * page MailServerView adds.
 */
using System.Runtime.CompilerServices;
using Garvanex.Shell.EntityImage;

namespace Garvanex.Shell.Views.DetailViews.MailServer
{
	public class MailServerViewModel : ResourceViewModel<CentralServer.MailServer>
	{
		public MailServerViewModel()
		{
			base.PageViewModelInfos.Register(new PageViewModelInfo(PageViewType.Details));
		}
	}
}
