/*
 * Read-only monitoring tables, each built from a function that asks the current AdminSession for
 * rows when the table refreshes. Most of them derive from MonitoringTableView, which lists objects
 * of the given kinds and pairs each object with its current state. Subclasses append columns after
 * the base constructor has added Title, optional Kind and State. StoragesTableView has its own
 * reader, which crosses online servers with disks. UserSessionsTableView lists sessions directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.TableViews.Monitoring
{
    /// <summary>
    /// The server's objects of the given kinds, each with the state that the server knows of it.
    /// </summary>
    public class MonitoringTableView : ReadOnlyTableView<(Resource Resource, ObjectState State)>
    {
        /// <summary>
        /// The reply is filtered again to the requested kinds and sorted by Title. Each object then
        /// costs one GetObjectState call, made when the row sequence is enumerated during a
        /// refresh.
        /// </summary>
        public MonitoringTableView( params CSObjectTypes[] types )
            : base( s => s.GetObjects( new ObjectRequestEx( types ) ).GetCsObjects<Resource>()
                          .Where( x => types.Contains( x.Type.ToCSObjectTypes() ) ).OrderBy( x => x.Title )
                          .Select( x => ( x, s.GetObjectState( x.Id ) ) ) )
        {
            Column( Resources.TableView_Title_Column, x => x.Resource.Title );
            // A Kind column appears only when several kinds are mixed. With a single kind it would
            // repeat the same name on every row.
            if ( types.Length > 1 )
            {
                Column( Resources.TableView_Kind_Column, x => new CsObjectInfo( x.Resource.Type.ToCSObjectTypes() ).Name );
            }
            // The state name selects a resource string; for example, Online looks up
            // "ObjectState_Online". ResourceManager.GetString gives null for a key it lacks, so
            // such a cell is empty.
            Column( Resources.Monitoring_State_Column, x => Resources.ResourceManager.GetString( "ObjectState_" + x.State ) );
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.AccessControl
{
    public class AccessControlTableView : MonitoringTableView
    {
        public AccessControlTableView() : base( CSObjectTypes.AccessControl, CSObjectTypes.Door )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.ArchiveStats
{
    public class ArchiveStatsTableView : MonitoringTableView
    {
        public ArchiveStatsTableView() : base( CSObjectTypes.DataSource, CSObjectTypes.DataSourceCustom )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Channels
{
    public class ChannelsTableView : MonitoringTableView
    {
        public ChannelsTableView() : base( CSObjectTypes.DeviceChannel )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Devices
{
    public class DevicesTableView : MonitoringTableView
    {
        public DevicesTableView() : base( CSObjectTypes.Device, CSObjectTypes.DeviceCustom )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.ExternalServices
{
    public class ExternalServicesTableView : MonitoringTableView
    {
        public ExternalServicesTableView() : base( CSObjectTypes.ExternalService )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Opc
{
    public class OpcClientTableView : MonitoringTableView
    {
        public OpcClientTableView() : base( CSObjectTypes.OpcClient )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Reports
{
    public class ReportsTableView : MonitoringTableView
    {
        public ReportsTableView() : base( CSObjectTypes.Report )
        {
            // Every Report resource must be a ReportConfig, or this cast throws. The address is
            // shown only for reports sent automatically; other rows get null, which shows as an
            // empty cell.
            Column( Resources.Monitoring_SentTo_Column, x => ( (ReportConfig)x.Resource ).Auto ? ( (ReportConfig)x.Resource ).Email : null );
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Servers
{
    public class ServersTableView : MonitoringTableView
    {
        public ServersTableView() : base( CSObjectTypes.Server )
        {
            // Every Server resource must be a CentralServer.Server for this cast to succeed.
            Column( Resources.Monitoring_Address_Column, x => ( (CentralServer.Server)x.Resource ).Address );
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Storages
{
    /// <summary>
    /// Each online server with each disk of this machine: its space and the server's storage directories on it.
    /// </summary>
    public class StoragesTableView : ReadOnlyTableView<(string Server, RecordingDiskInformation Disk, string Directories)>
    {
        public StoragesTableView() : base( Read )
        {
            Column( Resources.Monitoring_Server_Column, x => x.Server );
            Column( Resources.Monitoring_Disk_Column, x => x.Disk.Path );
            Column( Resources.Monitoring_Directories_Column, x => x.Directories );
            // Space is given in MB and shown in GB to one decimal; for example, 153600 MB becomes
            // 150.0 and 1536 MB becomes 1.5.
            Column( Resources.Monitoring_FreeSpace_Column, x => Math.Round( x.Disk.FreeSpaceMB / 1024.0, 1 ) );
            Column( Resources.Monitoring_TotalSpace_Column, x => Math.Round( x.Disk.TotalSpaceMB / 1024.0, 1 ) );
        }

        /// <summary>A directory lies on the disk with the longest path that begins it.</summary>
        private static IEnumerable<(string, RecordingDiskInformation, string)> Read( AdminSession session )
        {
            // Disks are fetched once and reused for every server. Both the row set and the
            // longest-path choice below depend on this same list.
            List<RecordingDiskInformation> disks = session.GetRecordingDiskInformation();
            // Only servers whose state is Online are listed, ordered by title.
            foreach ( CentralServer.Server server in session.GetObjects( new ObjectRequestEx( CSObjectTypes.Server ) ).GetCsObjects<CentralServer.Server>()
                                                            .Where( x => session.GetObjectState( x.Id ) == ObjectState.Online ).OrderBy( x => x.Title ) )
            {
                // Each disk gives a row for each server, even when none of that server's
                // directories lies on it; such a row has an empty Directories text.
                foreach ( RecordingDiskInformation disk in disks )
                {
                    // The prefix test ignores case. With disks D:\ and D:\Video, the directory
                    // D:\Video\Cam1 begins both paths, but the longer D:\Video wins, so that
                    // directory is listed only on that disk's row. A directory that begins no disk
                    // path appears on no row.
                    yield return ( server.Title, disk, string.Join( ", ", server.StorageDirectories
                        .Where( x => disks.Where( d => ( x.Path ?? "" ).StartsWith( d.Path, StringComparison.OrdinalIgnoreCase ) )
                                          .OrderByDescending( d => d.Path.Length ).FirstOrDefault() == disk )
                        .Select( x => x.Path ) ) );
                }
            }
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.Tracks
{
    public class TracksTableView : MonitoringTableView
    {
        public TracksTableView() : base( CSObjectTypes.DeviceChannel )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.UserSessions
{
    public class UserSessionsTableView : ReadOnlyTableView<AdminSession>
    {
        /// <summary>
        /// Sessions are listed oldest sign-in first.
        /// </summary>
        public UserSessionsTableView() : base( s => s.GetSessions().OrderBy( x => x.SignedInAt ) )
        {
            Column( Resources.Monitoring_User_Column, x => x.CurrentUser.Title );
            Column( Resources.Monitoring_Login_Column, x => x.CurrentUser.Login );
            Column( Resources.Monitoring_Address_Column, x => x.Address );
            Column( Resources.Monitoring_SignedInAt_Column, x => x.SignedInAt );
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Monitoring.VideoWalls
{
    public class VideoWallsTableView : MonitoringTableView
    {
        public VideoWallsTableView() : base( CSObjectTypes.VideoWall )
        {
        }
    }
}
