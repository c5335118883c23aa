// Stand-in for the video-surveillance central server's object model and API: objects and resources.
using System;
using System.Collections.Generic;

namespace CentralServer
{
    public interface ICSObject
    {
        int Id { get; }
        ObjectType ObjectType { get; }
    }

    public interface IResource : ICSObject
    {
        ResourceType Type { get; }
        string Title { get; }
    }

    /// <summary>
    /// Base of every stored object. Clone is a deep copy.
    /// </summary>
    public abstract class CSObject : ICSObject, ICloneable
    {
        protected CSObject(ObjectType objectType)
        {
            ObjectType = objectType;
        }

        public int Id { get; set; }
        public ObjectType ObjectType { get; private set; }

        public object Clone()
        {
            return DeepCopy.Of(this);
        }

        public UpdateRequestObject ToUpdateRequestObject()
        {
            return new UpdateRequestObject(this);
        }
    }

    public class Resource : CSObject, IResource
    {
        public Resource() : this(ResourceType.NoneResource)
        {
        }

        protected Resource(ResourceType type) : base(ObjectType.Resource)
        {
            Type = type;
        }

        public ResourceType Type { get; protected set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// A group: MemberIds are the ids of its member resources (RelationType says of which kinds).
    /// </summary>
    public abstract class ResourceGroup : Resource
    {
        protected ResourceGroup(ResourceType type) : base(type)
        {
        }

        public List<int> MemberIds { get; set; } = new List<int>();
    }

    /// <summary>
    /// A user or user group: the permissions it holds itself.
    /// </summary>
    public interface IPermissionHolder : IResource
    {
        List<AdminPermissions> AdminPermissions { get; }
        List<GlobalUserPermissions> UserPermissions { get; }
    }

    public static class SystemId
    {
        public const int BuiltInAdministratorAccount = 1;
        public const string BuiltInAdministratorLogin = "admin";
    }

    public class Organization : Resource { public Organization() : base(ResourceType.Organization) { } }
    public class Network : Resource { public Network() : base(ResourceType.Network) { } }

    public class Server : Resource
    {
        public Server() : base(ResourceType.Server) { }
        public string Address { get; set; }
        /// <summary>The eraser window, as OLE Automation dates of which only the time of day counts.</summary>
        public double EraserTimeIntervalFromTime { get; set; }
        public double EraserTimeIntervalToTime { get; set; }
        public bool IsEraserTimeIntervalAvailable { get; set; }
        public List<StorageDirectory> StorageDirectories { get; set; } = new List<StorageDirectory>();
    }

    public class ServerGroup : ResourceGroup { public ServerGroup() : base(ResourceType.ServerGroup) { } }

    public class User : Resource, IPermissionHolder
    {
        public User() : base(ResourceType.User) { }
        public string Login { get; set; }
        public string Password { get; set; }
        public List<AdminPermissions> AdminPermissions { get; set; } = new List<AdminPermissions>();
        public List<GlobalUserPermissions> UserPermissions { get; set; } = new List<GlobalUserPermissions>();
    }

    public class UserGroup : ResourceGroup, IPermissionHolder
    {
        public UserGroup() : base(ResourceType.UserGroup) { }
        public List<AdminPermissions> AdminPermissions { get; set; } = new List<AdminPermissions>();
        public List<GlobalUserPermissions> UserPermissions { get; set; } = new List<GlobalUserPermissions>();
    }

    public class LdapUserGroup : ResourceGroup, IPermissionHolder
    {
        public LdapUserGroup() : base(ResourceType.UserGroupLdap) { }
        /// <summary>Title of the directory's group that this group maps.</summary>
        public string ExternalGroup { get; set; }
        public List<AdminPermissions> AdminPermissions { get; set; } = new List<AdminPermissions>();
        public List<GlobalUserPermissions> UserPermissions { get; set; } = new List<GlobalUserPermissions>();
    }

    /// <summary>A group of the directory (LDAP) that an LdapUserGroup may map.</summary>
    public class ExternalUserGroup
    {
        public string Title { get; set; }
    }

    public class Device : Resource { public Device() : base(ResourceType.Device) { } }
    public class DeviceCustom : Resource { public DeviceCustom() : base(ResourceType.DeviceCustom) { } }
    public class DeviceGroup : ResourceGroup { public DeviceGroup() : base(ResourceType.DeviceGroup) { } }

    public class DeviceChannel : Resource
    {
        public DeviceChannel() : base(ResourceType.DeviceChannel) { }
        public int ServerId { get; set; }
        /// <summary>The channel's video analytics counters; their ChannelId is the channel's Id.</summary>
        public List<VcaCounters.Counter> Counters { get; set; } = new List<VcaCounters.Counter>();
        public MotionDetectorMode MotionDetectorMode { get; set; }
    }

    public enum MotionDetectorMode
    {
        Disabled, HardwareOrSoftwareHighPerformance, HardwareOrSoftwareHighAccuracy, Hardware, SoftwareHighPerformance, SoftwareHighAccuracy
    }

    public class DeviceChannelGroup : ResourceGroup { public DeviceChannelGroup() : base(ResourceType.DeviceChannelGroup) { } }
    public class RecordingConfig : Resource { public RecordingConfig() : base(ResourceType.RecordingConfig) { } }
    public class RecordingProfile : Resource { public RecordingProfile() : base(ResourceType.RecordingProfile) { } }
    public class RecordingSchedule : Resource { public RecordingSchedule() : base(ResourceType.RecordingSchedule) { } }
    public class RecordingScheduleItem : Resource { public RecordingScheduleItem() : base(ResourceType.RecordingScheduleItem) { } }
    public class DeviceBitrate : Resource { public DeviceBitrate() : base(ResourceType.DeviceBitrate) { } }
    public class AudioChannelOverride : Resource { public AudioChannelOverride() : base(ResourceType.AudioChannelOverride) { } }
    public class DeviceMotionRegion : Resource { public DeviceMotionRegion() : base(ResourceType.DeviceMotionRegion) { } }

    public class Map : Resource
    {
        public Map() : base(ResourceType.Map) { }
        public int OrganizationId { get; set; }
        public string UIData { get; set; }
    }

    public class GeoMap : Resource
    {
        public GeoMap() : base(ResourceType.GeoMap) { }
        public int OrganizationId { get; set; }
        public string UIData { get; set; }
    }

    public class MapGroup : ResourceGroup { public MapGroup() : base(ResourceType.MapGroup) { } }

    /// <summary>An item placed on a map; ResourceId is the map, LinkedResourceId what the item shows.</summary>
    public class MapItem : CSObject
    {
        public MapItem() : base(ObjectType.MapItem) { }
        public int Type { get; set; }
        public int ResourceId { get; set; }
        public int LinkedResourceId { get; set; }
        public string UIData { get; set; }
        public bool Trackable { get; set; }
    }

    public class DevicePosition : Resource { public DevicePosition() : base(ResourceType.DevicePosition) { } }
    public class DeviceMapPosition : Resource { public DeviceMapPosition() : base(ResourceType.DeviceMapPosition) { } }
    public class Rule : Resource { public Rule() : base(ResourceType.Rule) { } }
    public class GlobalEvent : Resource { public GlobalEvent() : base(ResourceType.GlobalEvent) { } }

    public class SoftwareCounter : Resource
    {
        public SoftwareCounter() : base(ResourceType.SoftwareCounter) { }
        public int ServerId { get; set; }
    }

    public class EventCondition : Resource
    {
        public EventCondition() : base(ResourceType.EventCondition) { }
        public int ServerId { get; set; }
    }

    public class EventSchedule : Resource { public EventSchedule() : base(ResourceType.EventSchedule) { } }
    public class EventScheduleItem : Resource { public EventScheduleItem() : base(ResourceType.EventScheduleItem) { } }
    public class Event : Resource { public Event() : base(ResourceType.Event) { } }
    public class EventAction : Resource { public EventAction() : base(ResourceType.Action) { } }

    public class MailServer : Resource
    {
        public MailServer() : base(ResourceType.MailServer) { }
        public string Host { get; set; }
        public int Port { get; set; }
        public MailServerSecurityMode SecurityMode { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Sender { get; set; }
        public int AgregationCount { get; set; }
        /// <summary>Milliseconds.</summary>
        public int AgregationTime { get; set; }
    }

    public class FailoverCluster : Resource { public FailoverCluster() : base(ResourceType.FailoverCluster) { } }
    public class LayoutTemplate : Resource { public LayoutTemplate() : base(ResourceType.LayoutTemplate) { } }
    public class VisualGroup : ResourceGroup { public VisualGroup() : base(ResourceType.VisualGroup) { } }
    public class Layout : Resource { public Layout() : base(ResourceType.Layout) { } }
    public class LayoutGroup : ResourceGroup { public LayoutGroup() : base(ResourceType.LayoutGroup) { } }
    public class VideoWall : Resource { public VideoWall() : base(ResourceType.VideoWall) { } }
    public class VideoWallGroup : ResourceGroup { public VideoWallGroup() : base(ResourceType.VideoWallGroup) { } }
    public class UserButtonConfig : Resource { public UserButtonConfig() : base(ResourceType.UserButton) { } }
    public class UserButtonGroup : ResourceGroup { public UserButtonGroup() : base(ResourceType.UserButtonGroup) { } }
    public class StorageLun : Resource { public StorageLun() : base(ResourceType.StorageLun) { } }
    public class ExternalService : Resource { public ExternalService() : base(ResourceType.ExternalService) { } }
    public class ExternalServiceGroup : ResourceGroup { public ExternalServiceGroup() : base(ResourceType.ExternalServiceGroup) { } }
    public class SharedChannel : Resource { public SharedChannel() : base(ResourceType.SharedChannel) { } }
    public class DataSource : Resource { public DataSource() : base(ResourceType.DataSource) { } }

    public class DataSourceProfile : Resource
    {
        public DataSourceProfile() : base(ResourceType.DataSourceProfile) { }
        public List<PosConfigRule> Rules { get; set; } = new List<PosConfigRule>();
    }

    /// <summary>A rule of a data-source profile; Value holds its parameters.</summary>
    public class PosConfigRule
    {
        public PosConfigRuleFlags Type { get; set; }
        public string Value { get; set; }
    }

    public class DataSourceCustom : Resource { public DataSourceCustom() : base(ResourceType.DataSourceCustom) { } }
    public class AccessControlDevice : Resource { public AccessControlDevice() : base(ResourceType.AccessControl) { } }
    public class AccessDoor : Resource { public AccessDoor() : base(ResourceType.Door) { } }
    public class BolidOrionDriver : Resource { public BolidOrionDriver() : base(ResourceType.BolidOrionDriver) { } }
    public class OpcClient : Resource { public OpcClient() : base(ResourceType.OpcClient) { } }
    public class HttpsCertificate : Resource { public HttpsCertificate() : base(ResourceType.HttpsCertificate) { } }
    public class ExternalStorage : Resource { public ExternalStorage() : base(ResourceType.ExternalStorage) { } }

    /// <summary>A recording directory of a server (Server.StorageDirectories).</summary>
    public class StorageDirectory
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public int StorageId { get; set; }
        /// <summary>MB.</summary>
        public long QuotaSpace { get; set; }
        public int PriorityIndex { get; set; }
        public bool IsEncryptionEnabled { get; set; }
    }

    /// <summary>A directory as edited, beside the one the server gave (null for a new one).</summary>
    public class StorageDirectoryData
    {
        public StorageDirectoryData(StorageDirectory originalDirectory, StorageDriveType driveType)
        {
            OriginalDirectory = originalDirectory;
            DriveType = driveType;
        }

        public StorageDirectory Directory { get; set; }
        public StorageDirectory OriginalDirectory { get; private set; }
        public StorageDriveType DriveType { get; private set; }
    }

    public class RecordingDiskInformation
    {
        public string Path { get; set; }
        public long FreeSpaceMB { get; set; }
        public long TotalSpaceMB { get; set; }
    }

    /// <summary>Group kind Parent may hold members of kind Child.</summary>
    public class RelationType
    {
        public RelationType(ResourceType parent, ResourceType child)
        {
            Parent = parent;
            Child = child;
        }

        public ResourceType Parent { get; private set; }
        public ResourceType Child { get; private set; }
    }

    /// <summary>What holders of the resource kinds ResourceTypes may be granted on the kinds of each item.</summary>
    public class ResourcesPermission
    {
        public List<ResourceType> ResourceTypes { get; set; } = new List<ResourceType>();
        public List<ResourcesPermissionItem> Items { get; set; } = new List<ResourcesPermissionItem>();
    }

    /// <summary>PermissionDict: each grantable right, and the right it depends on.</summary>
    public class ResourcesPermissionItem
    {
        public List<ResourceType> ResourceTypes { get; set; } = new List<ResourceType>();
        public Dictionary<ResourceRights, ResourceRights> PermissionDict { get; set; } = new Dictionary<ResourceRights, ResourceRights>();
    }
}
