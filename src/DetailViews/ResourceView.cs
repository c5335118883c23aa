using CentralServer;
using Garvanex.Shell.Views.DetailViews.Shared;

namespace Garvanex.Shell.Views.DetailViews
{
    /// <summary>
    /// The editor of an object kind that has no editor of its own: the shared details page.
    /// </summary>
    public class ResourceView<T> : CSGarvanexObjectView where T : Resource
    {
        public ResourceView()
        {
            ViewInfos.Add( PageViewType.Details, ResourceDetailView.CreateViewInfo() );
            var viewModel = new ResourceViewModel<T>();
            viewModel.PageViewModelInfos.Register( new PageViewModelInfo( PageViewType.Details ) );
            ViewModel = viewModel;
        }
    }
}
