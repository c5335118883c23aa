/*
 * Exposes the server's eraser time window and its on/off flag to the retention quota page, reading
 * and writing through the parent's Server object. The two times are kept on the server as OLE
 * Automation date numbers. Getters pass them through FromAODate and FromServerToUiTime to get a
 * UI-time DateTime, and setters take the reverse path back to a server number.
 */
using System;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Views.DetailViews.Server;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.Storage
{
    /// <summary>
    /// ViewModel for the retention quota page.
    /// </summary>
    [View(typeof(RetentionQuotaPageView))]
    public class RetentionQuotaPageViewModel : PageViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RetentionQuotaPageViewModel(StorageViewModel parent)
        {
            this.Parent = parent;
        }

        public DateTime EraserTimeIntervalFromTime
        {
            get { return ConversionHelpers.FromServerToUiTime(ConversionHelpers.FromAODate(this.Parent.Server.EraserTimeIntervalFromTime)); }
            [UsedImplicitly]
            set
            {
                // The UI value is shifted to server time and turned into an OLE Automation date,
                // and GetFractionalPart of that number is what the server stores. In such a date
                // the fraction is the time of day, for example 0.75 for 18:00.
                this.SetProperty2(() => ConversionHelpers.FromServerToUiTime(ConversionHelpers.FromAODate(this.Parent.Server.EraserTimeIntervalFromTime))
                                     , x => this.Parent.Server.EraserTimeIntervalFromTime =ConversionHelpers.GetFractionalPart(ConversionHelpers.FromUiToServerTime(x).ToOADate()), value, "EraserTimeIntervalFromTime");
            }
        }

        public DateTime EraserTimeIntervalToTime
        {
            get { return ConversionHelpers.FromServerToUiTime(ConversionHelpers.FromAODate(this.Parent.Server.EraserTimeIntervalToTime));}
            [UsedImplicitly]
            set
            {
                // This uses the same conversion as EraserTimeIntervalFromTime, applied to the end
                // of the window.
                this.SetProperty2(() => ConversionHelpers.FromServerToUiTime(ConversionHelpers.FromAODate(this.Parent.Server.EraserTimeIntervalToTime))
                                     , x => this.Parent.Server.EraserTimeIntervalToTime = ConversionHelpers.GetFractionalPart(ConversionHelpers.FromUiToServerTime(x).ToOADate()), value, "EraserTimeIntervalToTime");
            }
        }

        /// <summary>
        /// The flag is read and written directly on Parent.Server, with no conversion.
        /// </summary>
        public bool IsEraserTimeIntervalAvailable
        {
            get { return Parent.Server.IsEraserTimeIntervalAvailable; }
            [UsedImplicitly]
            set
            {
                this.SetProperty2(() => Parent.Server.IsEraserTimeIntervalAvailable, x => Parent.Server.IsEraserTimeIntervalAvailable = x, value, "IsEraserTimeIntervalAvailable");
            }
        }

        /// <summary>
        /// Parent model.
        /// </summary>
        public StorageViewModel Parent { get; private set; }
    }
}
