using CentralServer;

namespace Garvanex.Shell.Views.TableViews.Monitoring.AccessControl
{
    public class AccessControlTableView : ResourceTableView
    {
        public AccessControlTableView() : base( CSObjectTypes.AccessControl )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.ArchiveStats
{
    public class ArchiveStatsTableView : ResourceTableView
    {
        public ArchiveStatsTableView() : base( CSObjectTypes.DataSource )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Channels
{
    public class ChannelsTableView : ResourceTableView
    {
        public ChannelsTableView() : base( CSObjectTypes.DeviceChannel )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Devices
{
    public class DevicesTableView : ResourceTableView
    {
        public DevicesTableView() : base( CSObjectTypes.Device )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.ExternalServices
{
    public class ExternalServicesTableView : ResourceTableView
    {
        public ExternalServicesTableView() : base( CSObjectTypes.ExternalService )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Opc
{
    public class OpcClientTableView : ResourceTableView
    {
        public OpcClientTableView() : base( CSObjectTypes.OpcClient )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Reports
{
    public class ReportsTableView : ResourceTableView
    {
        public ReportsTableView() : base( CSObjectTypes.Report )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Servers
{
    public class ServersTableView : ResourceTableView
    {
        public ServersTableView() : base( CSObjectTypes.Server )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Storages
{
    public class StoragesTableView : ResourceTableView
    {
        public StoragesTableView() : base( CSObjectTypes.Server )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Tracks
{
    public class TracksTableView : ResourceTableView
    {
        public TracksTableView() : base( CSObjectTypes.DeviceChannel )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.UserSessions
{
    public class UserSessionsTableView : ResourceTableView
    {
        public UserSessionsTableView() : base( CSObjectTypes.User )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.VideoWalls
{
    public class VideoWallsTableView : ResourceTableView
    {
        public VideoWallsTableView() : base( CSObjectTypes.VideoWall )
        {
        }
    }
}
