/*
 * Windows Forms view for StorageDialogViewModel: after designer initialization it declares that
 * view model type and sets the OK and Cancel button captions from localized resources.
 */
using Garvanex.Infrastructure.Bindings;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// View for <see cref="StorageDialogViewModel"/>.
    /// </summary>
    public partial class StorageDialogView : MultiDetailPageView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StorageDialogView()
        {
            InitializeComponent();

            this.ViewModelType = typeof(StorageDialogViewModel);
            this._okButton.Text = Resources.StorageDialogView_OkButtonText;
            this._cancelButton.Text = Resources.StorageDialogView_CancelButtonText;
        }
    }
}
