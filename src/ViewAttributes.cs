/*
 * Declares the icon kinds used by the views and four attributes that tag fields, and for
 * ViewAttribute also classes, with an icon, a view type, a required admin permission or a required
 * licence feature. Each attribute only stores its constructor argument, to be read back through
 * reflection.
 */
using System;
using CentralServer;
using Garvanex.Data;

namespace Garvanex.Shell.Views
{
    public enum ImageType
    {
        /// <summary>
        /// As the first member, None is the value 0, the default of an ImageType that has not been
        /// set.
        /// </summary>
        None,
        Organization,
        Network,
        Server,
        ExternalService,
        User,
        Device,
        Channel,
        SharedChannel,
        DataSource,
        Recorder,
        Map,
        FailoverCluster,
        LayoutTemplate,
        Layout,
        VideoWall,
        VisualGroup,
        UserButton,
        Report,
        AccessControlDevice,
        EventActionRule,
        Event,
        Action,
        GlobalEvent,
        Counter,
        EventCondition,
        EventSchedule,
        MailServer,
        OpcServer,
        Track,
        DataSourceStats,
        Storage,
        SettingsWithCircle,
        ReportDetails,
        ReportCounterFilters
    }

    [AttributeUsage( AttributeTargets.Field )]
    public sealed class ImageTypeAttribute : Attribute
    {
        public ImageTypeAttribute( ImageType imageType )
        {
            ImageType = imageType;
        }

        public ImageType ImageType { get; private set; }
    }

    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Class )]
    public sealed class ViewAttribute : Attribute
    {
        public ViewAttribute( Type viewType )
        {
            ViewType = viewType;
        }

        public Type ViewType { get; private set; }
    }

    /// <summary>
    /// AllowMultiple is not set, so a field can carry at most one required permission.
    /// </summary>
    [AttributeUsage( AttributeTargets.Field )]
    public sealed class RequiredPermissionAttribute : Attribute
    {
        public RequiredPermissionAttribute( AdminPermissions permission )
        {
            Permission = permission;
        }

        public AdminPermissions Permission { get; private set; }
    }

    /// <summary>
    /// The licence must hold the feature; a member may carry several, and all are needed.
    /// </summary>
    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true )]
    public sealed class RequiredFeatureAttribute : Attribute
    {
        public RequiredFeatureAttribute( Feature feature )
        {
            Feature = feature;
        }

        public Feature Feature { get; private set; }
    }
}
