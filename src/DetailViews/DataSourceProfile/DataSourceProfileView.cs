/*
 * Adds a Mappings page to the data-source profile editor, built as a MappingsView with a new
 * MappingsViewModel. It also registers that page type with the editor's view model.
 */
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.DataSourceProfile
{
    /// <summary>
    /// The editor of a data-source profile: its details and its mapping rules.
    /// </summary>
    public class DataSourceProfileView : ResourceView<CentralServer.DataSourceProfile>
    {
        public DataSourceProfileView()
        {
            // ViewModel must already be a ResourceViewModel of DataSourceProfile when this
            // constructor runs, as the cast after this entry requires.
            ViewInfos.Add( PageViewType.Mappings, new ViewInfo
            {
                Text = Resources.DataSourceProfileView_Mappings_Text,
                Image = ImageHelper.GetImage16( ImageType.DataSource ),
                Activator = () => new MappingsView { ViewModel = new MappingsViewModel() }
            } );
            ( (ResourceViewModel<CentralServer.DataSourceProfile>)ViewModel ).PageViewModelInfos.Register( new PageViewModelInfo( PageViewType.Mappings ) );
        }
    }
}
