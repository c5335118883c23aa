// The editors of the object kinds that have no pages of their own: the shared details page, and for a group
// its members.

namespace Garvanex.Shell.Views.DetailViews.ExternalServiceGroup
{
    /// <summary>
    /// All behaviour comes from GenericGroupView closed over the group record type; the class adds
    /// no members.
    /// </summary>
    public class ExternalServiceGroupView : GenericGroup.GenericGroupView<CentralServer.ExternalServiceGroup>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.AccessControlConfig
{
    /// <summary>
    /// Edits AccessControlDevice records. Unlike MapView, which registers a Map page in its
    /// constructor, the classes here add nothing to ResourceView beyond the record type.
    /// </summary>
    public class AccessControlConfigView : ResourceView<CentralServer.AccessControlDevice>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Action
{
    /// <summary>
    /// Edits EventAction records.
    /// </summary>
    public class ActionView : ResourceView<CentralServer.EventAction>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.BolidOrionConfig
{
    /// <summary>
    /// Edits BolidOrionDriver records.
    /// </summary>
    public class BolidOrionConfigView : ResourceView<CentralServer.BolidOrionDriver>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Channel
{
    /// <summary>
    /// Edits DeviceChannel records.
    /// </summary>
    public class ChannelView : ResourceView<CentralServer.DeviceChannel>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Counter
{
    /// <summary>
    /// Edits SoftwareCounter records.
    /// </summary>
    public class CounterView : ResourceView<CentralServer.SoftwareCounter>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.DataSource
{
    public class DataSourceView : ResourceView<CentralServer.DataSource>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Device
{
    public class DeviceView : ResourceView<CentralServer.Device>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.DigitalCertificate
{
    /// <summary>
    /// Edits HttpsCertificate records.
    /// </summary>
    public class DigitalCertificateView : ResourceView<CentralServer.HttpsCertificate>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.DoorConfig
{
    /// <summary>
    /// Edits AccessDoor records, not Door.
    /// </summary>
    public class DoorConfigView : ResourceView<CentralServer.AccessDoor>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.EventCondition
{
    public class EventConditionView : ResourceView<CentralServer.EventCondition>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.EventSchedule
{
    /// <summary>
    /// Shares its namespace with EventScheduleItemView, which edits the schedule's item records.
    /// </summary>
    public class EventScheduleView : ResourceView<CentralServer.EventSchedule>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.EventSchedule
{
    /// <summary>
    /// Edits EventScheduleItem records, separately from their EventSchedule.
    /// </summary>
    public class EventScheduleItemView : ResourceView<CentralServer.EventScheduleItem>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Event
{
    public class EventView : ResourceView<CentralServer.Event>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.ExternalService
{
    public class ExternalServiceView : ResourceView<CentralServer.ExternalService>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.FailoverCluster
{
    /// <summary>
    /// Edits FailoverCluster records.
    /// </summary>
    public class FailoverClusterView : ResourceView<CentralServer.FailoverCluster>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.GlobalEvent
{
    public class GlobalEventView : ResourceView<CentralServer.GlobalEvent>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Layout
{
    public class LayoutView : ResourceView<CentralServer.Layout>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.LayoutTemplate
{
    public class LayoutTemplateView : ResourceView<CentralServer.LayoutTemplate>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Network
{
    public class NetworkView : ResourceView<CentralServer.Network>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.OpcClientConfig
{
    /// <summary>
    /// Edits OpcClient records.
    /// </summary>
    public class OpcClientConfigView : ResourceView<CentralServer.OpcClient>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.Organization
{
    public class OrganizationView : ResourceView<CentralServer.Organization>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.RecordingConfig
{
    public class RecordingConfigView : ResourceView<CentralServer.RecordingConfig>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.RecordingProfile
{
    public class RecordingProfileView : ResourceView<CentralServer.RecordingProfile>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.RecordingSchedule
{
    /// <summary>
    /// Shares its namespace with RecordingScheduleItemView.
    /// </summary>
    public class RecordingScheduleView : ResourceView<CentralServer.RecordingSchedule>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.RecordingSchedule
{
    /// <summary>
    /// Edits RecordingScheduleItem records, separately from their RecordingSchedule.
    /// </summary>
    public class RecordingScheduleItemView : ResourceView<CentralServer.RecordingScheduleItem>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.ServerStorage
{
    /// <summary>
    /// Edits StorageLun records.
    /// </summary>
    public class ServerStorageView : ResourceView<CentralServer.StorageLun>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.SharedChannel
{
    public class SharedChannelView : ResourceView<CentralServer.SharedChannel>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.UserButton
{
    /// <summary>
    /// Edits UserButtonConfig records.
    /// </summary>
    public class UserButtonView : ResourceView<CentralServer.UserButtonConfig>
    {
    }
}

namespace Garvanex.Shell.Views.DetailViews.VideoWall
{
    public class VideoWallView : ResourceView<CentralServer.VideoWall>
    {
    }
}
