// Stand-in for the video-surveillance central server's object model and API: its enumerations.
namespace CentralServer
{
    /// <summary>
    /// Kinds of configuration objects. Each value equals the ResourceType value of the same kind.
    /// </summary>
    public enum CSObjectTypes
    {
        None, Organization, Network, Server, ServerGroup, User, UserGroup, UserGroupLdap, Device, DeviceCustom,
        DeviceGroup, DeviceChannel, DeviceChannelGroup, RecordingConfig, RecordingProfile, RecordingSchedule,
        RecordingScheduleItem, DeviceBitrate, AudioChannelOverride, DeviceMotionRegion, Map, GeoMap, MapGroup,
        DevicePosition, DeviceMapPosition, Rule, GlobalEvent, SoftwareCounter, EventCondition, EventSchedule,
        EventScheduleItem, Event, Action, MailServer, FailoverCluster, LayoutTemplate, VisualGroup, Layout,
        LayoutGroup, VideoWall, VideoWallGroup, UserButton, UserButtonGroup, StorageLun, ExternalService,
        ExternalServiceGroup, SharedChannel, DataSource, DataSourceProfile, DataSourceCustom, Report,
        AccessControl, Door, BolidOrionDriver, OpcClient, HttpsCertificate, ExternalStorage
    }

    /// <summary>
    /// The kind of a resource, numerically equal to CSObjectTypes; Any matches every kind. The RS_
    /// names are the legacy names of the kinds that map items link to.
    /// </summary>
    public enum ResourceType
    {
        Any = -1,
        NoneResource, Organization, Network, Server, ServerGroup, User, UserGroup, UserGroupLdap, Device, DeviceCustom,
        DeviceGroup, DeviceChannel, DeviceChannelGroup, RecordingConfig, RecordingProfile, RecordingSchedule,
        RecordingScheduleItem, DeviceBitrate, AudioChannelOverride, DeviceMotionRegion, Map, GeoMap, MapGroup,
        DevicePosition, DeviceMapPosition, Rule, GlobalEvent, SoftwareCounter, EventCondition, EventSchedule,
        EventScheduleItem, Event, Action, MailServer, FailoverCluster, LayoutTemplate, VisualGroup, Layout,
        LayoutGroup, VideoWall, VideoWallGroup, UserButton, UserButtonGroup, StorageLun, ExternalService,
        ExternalServiceGroup, SharedChannel, DataSource, DataSourceProfile, DataSourceCustom, Report,
        AccessControl, Door, BolidOrionDriver, OpcClient, HttpsCertificate, ExternalStorage,
        RS_REGION = Map,
        RS_ESCORT = GeoMap,
        RS_MAP = UserButton
    }

    /// <summary>
    /// What an ICSObject is: a resource, or an object that belongs to one.
    /// </summary>
    public enum ObjectType
    {
        Resource, Policies, MapItem
    }

    public enum AdminPermissions
    {
        Folders, Networks, Servers, DeviceSources, Users, Devices, Channels, SharedChannels, DataSources, Recorders,
        Maps, LayoutTemplates, Layouts, VideoWalls, ViewPreferences, TextureData, Reports, AccessControlDevices,
        Events, MailServers, Monitor, Audit
    }

    /// <summary>
    /// Permissions of the client program.
    /// </summary>
    public enum GlobalUserPermissions
    {
        Live, Archive, Export, Ptz, EditLayouts
    }

    /// <summary>
    /// What a permission on a resource lets its holder do.
    /// </summary>
    [System.Flags]
    public enum ResourceRights
    {
        None = 0, View = 1, Control = 2, Edit = 4
    }

    public enum MailServerSecurityMode
    {
        None, Ssl, StartTls
    }

    [System.Flags]
    public enum PosConfigRuleFlags
    {
        None = 0, Filter = 1, MappingTable = 2
    }

    /// <summary>What the server knows of an object at run time.</summary>
    public enum ObjectState
    {
        Unknown, Online, Offline, NotConnected
    }

    public enum StorageDriveType
    {
        Local, Shared
    }
}
