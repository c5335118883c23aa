using System.Drawing;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// ViewModel for storage dialog.
    /// </summary>
    public class StorageDialogViewModel : MultiPageDialogViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StorageDialogViewModel()
        {
            // The caption comes from localised resources.
            this.Caption = Resources.StorageDialogViewModel_Caption;
        }

        /// <summary>
        /// Gets the icon of the dialog.
        /// </summary>
        public override Bitmap IconBitmap
        {
            // This returns the shared 16-pixel storage icon from Images.
            get { return Images.icon_16_storage; }
        }
    }
}
