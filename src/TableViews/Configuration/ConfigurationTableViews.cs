/*
 * Declares one table view per configuration area, each in its own namespace. Each class only picks
 * the object types it passes to ResourceTableView. ChannelsTableView instead passes a
 * ChannelsTableViewModel, which brings the channel types and its bulk edit action. Each has a
 * public parameterless constructor, so it can be created from its type alone, as MainForm.Show
 * does.
 */
using CentralServer;

namespace Garvanex.Shell.Views.TableViews.Configuration.AccessControl
{
    /// <summary>
    /// Access controls, doors and BolidOrionDriver objects share one table.
    /// </summary>
    public class AccessControlTableView : ResourceTableView
    {
        public AccessControlTableView() : base( CSObjectTypes.AccessControl, CSObjectTypes.Door, CSObjectTypes.BolidOrionDriver )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Channels
{
    public class ChannelsTableView : ResourceTableView
    {
        /// <summary>
        /// The model fixes the types, DeviceChannel and DeviceChannelGroup, and adds the
        /// motion-detector bulk edit.
        /// </summary>
        public ChannelsTableView() : base( new ChannelsTableViewModel() )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.DataSources
{
    public class DataSourcesTableView : ResourceTableView
    {
        /// <summary>
        /// Data sources together with their profiles.
        /// </summary>
        public DataSourcesTableView() : base( CSObjectTypes.DataSource, CSObjectTypes.DataSourceProfile )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Devices
{
    public class DevicesTableView : ResourceTableView
    {
        /// <summary>
        /// Devices and device groups.
        /// </summary>
        public DevicesTableView() : base( CSObjectTypes.Device, CSObjectTypes.DeviceGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.ExternalServices
{
    public class ExternalServicesTableView : ResourceTableView
    {
        /// <summary>
        /// External services and their groups.
        /// </summary>
        public ExternalServicesTableView() : base( CSObjectTypes.ExternalService, CSObjectTypes.ExternalServiceGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.FailoverClusters
{
    public class FailoverClustersTableView : ResourceTableView
    {
        /// <summary>
        /// Failover clusters only, with no group type.
        /// </summary>
        public FailoverClustersTableView() : base( CSObjectTypes.FailoverCluster )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Layouts
{
    public class LayoutsTableView : ResourceTableView
    {
        /// <summary>
        /// Layouts and layout groups.
        /// </summary>
        public LayoutsTableView() : base( CSObjectTypes.Layout, CSObjectTypes.LayoutGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.LayoutTemplates
{
    public class LayoutTemplatesTableView : ResourceTableView
    {
        /// <summary>
        /// Layout templates only.
        /// </summary>
        public LayoutTemplatesTableView() : base( CSObjectTypes.LayoutTemplate )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Maps
{
    public class MapsTableView : ResourceTableView
    {
        /// <summary>
        /// Plain maps, geo maps and map groups in one table.
        /// </summary>
        public MapsTableView() : base( CSObjectTypes.Map, CSObjectTypes.GeoMap, CSObjectTypes.MapGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Networks
{
    public class NetworksTableView : ResourceTableView
    {
        /// <summary>
        /// Networks only.
        /// </summary>
        public NetworksTableView() : base( CSObjectTypes.Network )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Organizations
{
    public class OrganizationsTableView : ResourceTableView
    {
        /// <summary>
        /// Organizations only.
        /// </summary>
        public OrganizationsTableView() : base( CSObjectTypes.Organization )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Recording
{
    public class RecordingTableView : ResourceTableView
    {
        /// <summary>
        /// Recording configurations, profiles and schedules together.
        /// </summary>
        public RecordingTableView() : base( CSObjectTypes.RecordingConfig, CSObjectTypes.RecordingProfile, CSObjectTypes.RecordingSchedule )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Reports
{
    public class ReportsTableView : ResourceTableView
    {
        /// <summary>
        /// Reports only.
        /// </summary>
        public ReportsTableView() : base( CSObjectTypes.Report )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Servers
{
    public class ServersTableView : ResourceTableView
    {
        /// <summary>
        /// Servers and server groups, plus HTTPS certificates.
        /// </summary>
        public ServersTableView() : base( CSObjectTypes.Server, CSObjectTypes.ServerGroup, CSObjectTypes.HttpsCertificate )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Servers2
{
    public class Servers2TableView : ResourceTableView
    {
        /// <summary>
        /// The same types as ServersTableView, without HttpsCertificate.
        /// </summary>
        public Servers2TableView() : base( CSObjectTypes.Server, CSObjectTypes.ServerGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.SharedChannels
{
    public class SharedChannelsTableView : ResourceTableView
    {
        /// <summary>
        /// Shared channels only; ordinary channels are in ChannelsTableView.
        /// </summary>
        public SharedChannelsTableView() : base( CSObjectTypes.SharedChannel )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.UserButtons
{
    public class UserButtonsTableView : ResourceTableView
    {
        /// <summary>
        /// User buttons and their groups.
        /// </summary>
        public UserButtonsTableView() : base( CSObjectTypes.UserButton, CSObjectTypes.UserButtonGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.Users
{
    public class UsersTableView : ResourceTableView
    {
        /// <summary>
        /// Users, user groups and LDAP user groups.
        /// </summary>
        public UsersTableView() : base( CSObjectTypes.User, CSObjectTypes.UserGroup, CSObjectTypes.UserGroupLdap )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.VideoWalls
{
    public class VideoWallsTableView : ResourceTableView
    {
        /// <summary>
        /// Video walls and video wall groups.
        /// </summary>
        public VideoWallsTableView() : base( CSObjectTypes.VideoWall, CSObjectTypes.VideoWallGroup )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Configuration.VisualGroups
{
    public class VisualGroupsTableView : ResourceTableView
    {
        /// <summary>
        /// Visual groups only, with no separate group type.
        /// </summary>
        public VisualGroupsTableView() : base( CSObjectTypes.VisualGroup )
        {
        }
    }
}

