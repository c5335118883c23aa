/*
 * Edits an object's Title through ViewTitle: Load copies the title in and Save copies it back. A
 * validation rule rejects empty or whitespace-only titles, and TrackChanges makes ViewTitle edits
 * count toward IsChanged. The view binds a text box to ViewTitle and registers an error manager
 * that shows the validation errors.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Helpers;
using Garvanex.Controls.UserControls;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.Shared
{
    /// <summary>
    /// The details page of an object that has no page of its own: its title.
    /// </summary>
    public class ResourceDetailViewModel : TitleProviderResourcePageViewModel, ICSObjectPageViewModel
    {
        public ResourceDetailViewModel()
        {
            // A title of only spaces, such as "   ", is invalid, as is an empty one.
            AddValidationRule( () => ViewTitle, () => this, x => !string.IsNullOrWhiteSpace( x.ViewTitle ),
                               x => Resources.GenericValidation_FieldCannotBeEmptyOrSpaces_ErrorFormat );
            TrackChanges( () => ViewTitle );
        }

        public void Load( ICSObject resource, ObjectResult response )
        {
            // The object must derive from Resource, or the cast throws.
            ViewTitle = ( (Resource)resource ).Title;
        }

        public void Save( ICSObject resource, UpdateRequest request )
        {
            ( (Resource)resource ).Title = ViewTitle;
        }
    }

    public class ResourceDetailView : DetailPageView
    {
        private readonly GarvanexTextBox _title = new GarvanexTextBox { Caption = Resources.GarvanexUiProperties_Title, Dock = DockStyle.Top, Name = "Title" };

        public ResourceDetailView()
        {
            Panel.Controls.Add( _title );
            ViewModelBinding += ( s, e ) =>
            {
                var viewModel = (ResourceDetailViewModel)ViewModel;
                // Pairs the property name ViewTitle with the text box caption.
                viewModel.FieldNames = new Dictionary<string, string>
                                       {
                                           { ReflectionHelpers.GetPropertyName<ResourceDetailViewModel, string>( x => x.ViewTitle ), _title.Caption }
                                       };
                ControlBindings.AddBinding( _title.TextEdit, x => x.EditValue, viewModel, x => x.ViewTitle );
                // The error manager reads its errors from this page's view model.
                ControlBindings.Register( new DxPropertyErrorManager( this ) { DataSource = ViewModel } );
            };
        }

        /// <summary>
        /// The page list entry of this page.
        /// </summary>
        public static ViewInfo CreateViewInfo()
        {
            // The Activator creates the view and its view model together, only when the page is
            // needed.
            return new ViewInfo
            {
                Text = Resources.MailServerView_Text,
                Image = ImageHelper.GetImage16( ImageType.SettingsWithCircle ),
                Activator = () => new ResourceDetailView { ViewModel = new ResourceDetailViewModel() }
            };
        }
    }
}
