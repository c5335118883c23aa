/*
 * Keeps one static table that pairs each server object type with its user-interface settings: the
 * detail view to open, whether it acts as a group, an optional member filter and the caption of
 * its create command. Two dictionaries are built from that table when the class initializes, one
 * for lookups by object type and one for lookups by CLR type, and CreateEntitySet builds entity
 * maps from the same entries. Member and membership filters are derived from RelationTypes, and
 * permission verbs from _resourcesPermissions, both of which are assigned from outside the class.
 * TryGetServerId resolves which server owns a resource held in an entity set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvanex.Data;
using CentralServer;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.AccessControlConfig;
using Garvanex.Shell.Views.DetailViews.Action;
using Garvanex.Shell.Views.DetailViews.BolidOrionConfig;
using Garvanex.Shell.Views.DetailViews.Channel;
using Garvanex.Shell.Views.DetailViews.Counter;
using Garvanex.Shell.Views.DetailViews.DataSource;
using Garvanex.Shell.Views.DetailViews.DataSourceProfile;
using Garvanex.Shell.Views.DetailViews.Device;
using Garvanex.Shell.Views.DetailViews.DigitalCertificate;
using Garvanex.Shell.Views.DetailViews.DoorConfig;
using Garvanex.Shell.Views.DetailViews.Event;
using Garvanex.Shell.Views.DetailViews.EventCondition;
using Garvanex.Shell.Views.DetailViews.EventSchedule;
using Garvanex.Shell.Views.DetailViews.ExternalService;
using Garvanex.Shell.Views.DetailViews.ExternalServiceGroup;
using Garvanex.Shell.Views.DetailViews.FailoverCluster;
using Garvanex.Shell.Views.DetailViews.GenericGroup;
using Garvanex.Shell.Views.DetailViews.GeoMap;
using Garvanex.Shell.Views.DetailViews.GlobalEvent;
using Garvanex.Shell.Views.DetailViews.Layout;
using Garvanex.Shell.Views.DetailViews.LayoutTemplate;
using Garvanex.Shell.Views.DetailViews.Map;
using Garvanex.Shell.Views.DetailViews.MailServer;
using Garvanex.Shell.Views.DetailViews.Network;
using Garvanex.Shell.Views.DetailViews.OpcClientConfig;
using Garvanex.Shell.Views.DetailViews.Organization;
using Garvanex.Shell.Views.DetailViews.RecordingConfig;
using Garvanex.Shell.Views.DetailViews.RecordingProfile;
using Garvanex.Shell.Views.DetailViews.RecordingSchedule;
using Garvanex.Shell.Views.DetailViews.Report;
using Garvanex.Shell.Views.DetailViews.Server;
using Garvanex.Shell.Views.DetailViews.ServerStorage;
using Garvanex.Shell.Views.DetailViews.SharedChannel;
using Garvanex.Shell.Views.DetailViews.User;
using Garvanex.Shell.Views.DetailViews.UserButton;
using Garvanex.Shell.Views.DetailViews.UserGroupLdap;
using Garvanex.Shell.Views.DetailViews.VideoWall;

namespace Garvanex.Shell.Data
{
    /// <summary>
    /// Класс объекта ServerModelHelpers
    /// </summary>
    public static class ServerModelHelpers
    {
        /// <summary>
        /// Single placeholder resource of type None, carrying the localized "none" name; being
        /// static readonly, the same instance is shared by every caller.
        /// </summary>
        public static readonly IResource NoneResource = new DefaultResource(
            CSObjectTypes.None,
            ResourceType.NoneResource,
            Garvanex.Data.Properties.Resources.CSObjectTypes_NoneResource_Name);

        /// <summary>
        /// Master table of per-type UI settings. Each entry must have a distinct CsObjectType and a
        /// distinct Type, because the two dictionaries below are built with ToDictionary, which
        /// throws on a duplicate key and makes the whole class fail to initialize. Entries that do
        /// not set DefaultViewType or NewItemCommandTitle keep null there, and DeviceChannel is
        /// marked IsNewAllowed = false. List order is also the order in which CreateEntitySet adds
        /// entity maps.
        /// </summary>
        private static readonly List<CsObjectUiInfo> CsObjectInfos = new List<CsObjectUiInfo>{
                new CsObjectUiInfo(CSObjectTypes.None),
                new CsObjectUiInfo(CSObjectTypes.Organization){
                    DefaultViewType = typeof(OrganizationView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_organisation
                },
                new CsObjectUiInfo(CSObjectTypes.Network){
                    DefaultViewType = typeof(NetworkView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_network
                },
                new CsObjectUiInfo(CSObjectTypes.Server){
                    DefaultViewType = typeof(ServerView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_server
                },
                new CsObjectUiInfo(CSObjectTypes.ServerGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<ServerGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_server_group
                },
                new CsObjectUiInfo(CSObjectTypes.User){
                    DefaultViewType = typeof(UserView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_user
                },
                new CsObjectUiInfo(CSObjectTypes.UserGroup){
                    IsGroup = true,
                    MemberPredicate = x => x.Id != SystemId.BuiltInAdministratorAccount,
                    DefaultViewType = typeof(GenericGroupView<UserGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_user_group
                },
				new CsObjectUiInfo(CSObjectTypes.UserGroupLdap){
                    IsGroup = true,
                    MemberPredicate = x => x.Id != SystemId.BuiltInAdministratorAccount,
                    DefaultViewType = typeof(LdapGroupView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_ldap_user_group
                },
                new CsObjectUiInfo(CSObjectTypes.Device){
                    DefaultViewType = typeof(DeviceView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_device
                },
                new CsObjectUiInfo(CSObjectTypes.DeviceCustom),
                new CsObjectUiInfo(CSObjectTypes.DeviceGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<DeviceGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_device_group
                },
                new CsObjectUiInfo(CSObjectTypes.DeviceChannel){
                    DefaultViewType = typeof(ChannelView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_channel,
                    IsNewAllowed = false
                },
                new CsObjectUiInfo(CSObjectTypes.DeviceChannelGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<DeviceChannelGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_channel_group
                },
                new CsObjectUiInfo(CSObjectTypes.RecordingConfig){
                    DefaultViewType = typeof(RecordingConfigView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_recording_configuration
                },
                new CsObjectUiInfo(CSObjectTypes.RecordingProfile){
                    DefaultViewType = typeof(RecordingProfileView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_recording_profile
                },
                new CsObjectUiInfo(CSObjectTypes.RecordingSchedule){
                    DefaultViewType = typeof(RecordingScheduleView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_recording_schedule
                },
                new CsObjectUiInfo(CSObjectTypes.RecordingScheduleItem){
                    DefaultViewType = typeof(RecordingScheduleItemView)
                },
                new CsObjectUiInfo(CSObjectTypes.DeviceBitrate),
                new CsObjectUiInfo(CSObjectTypes.AudioChannelOverride),
                new CsObjectUiInfo(CSObjectTypes.DeviceMotionRegion),
                new CsObjectUiInfo(CSObjectTypes.Map){
                    DefaultViewType = typeof(MapView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_map
                },
                new CsObjectUiInfo(CSObjectTypes.GeoMap){
                    DefaultViewType = typeof(GeoMapView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_geomap
                },
                new CsObjectUiInfo(CSObjectTypes.MapGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<MapGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_map_group
                },
                new CsObjectUiInfo(CSObjectTypes.DevicePosition),
                new CsObjectUiInfo(CSObjectTypes.DeviceMapPosition),
                new CsObjectUiInfo(CSObjectTypes.Rule){
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_rule
                },
                new CsObjectUiInfo(CSObjectTypes.GlobalEvent){
                    DefaultViewType = typeof(GlobalEventView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_global_event
                },
                new CsObjectUiInfo(CSObjectTypes.SoftwareCounter){
                    DefaultViewType = typeof(CounterView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_Counter
                },
                new CsObjectUiInfo(CSObjectTypes.EventCondition){
                    DefaultViewType = typeof(EventConditionView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_condition
                },
                new CsObjectUiInfo(CSObjectTypes.EventSchedule){
                    DefaultViewType = typeof(EventScheduleView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_schedule
                },
                new CsObjectUiInfo(CSObjectTypes.EventScheduleItem){
                    DefaultViewType = typeof(EventScheduleItemView)
                },
                new CsObjectUiInfo(CSObjectTypes.Event){
                    DefaultViewType = typeof(EventView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_event
                },
                new CsObjectUiInfo(CSObjectTypes.Action){
                    DefaultViewType = typeof(ActionView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_action
                },
                new CsObjectUiInfo(CSObjectTypes.MailServer){
                    DefaultViewType = typeof(MailServerView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_mail_server
                },
                new CsObjectUiInfo(CSObjectTypes.FailoverCluster){
                    DefaultViewType = typeof(FailoverClusterView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_failover_cluster
                },
                new CsObjectUiInfo(CSObjectTypes.LayoutTemplate){
                    DefaultViewType = typeof(LayoutTemplateView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_layout_template
                },
                new CsObjectUiInfo(CSObjectTypes.VisualGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<VisualGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_visual_group
                },
                new CsObjectUiInfo(CSObjectTypes.Layout){
                    DefaultViewType = typeof(LayoutView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_layout
                },
                new CsObjectUiInfo(CSObjectTypes.LayoutGroup){
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<LayoutGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_layout_group
                },
                new CsObjectUiInfo(CSObjectTypes.VideoWall) {
                    DefaultViewType = typeof(VideoWallView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_video_wall
                },
                new CsObjectUiInfo(CSObjectTypes.VideoWallGroup) {
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<VideoWallGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_video_wall_group
                },
                new CsObjectUiInfo(CSObjectTypes.UserButton){
                    DefaultViewType = typeof(UserButtonView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_user_button
                },
                new CsObjectUiInfo(CSObjectTypes.UserButtonGroup) {
                    IsGroup = true,
                    DefaultViewType = typeof(GenericGroupView<UserButtonGroup>),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_user_button_group
                },
                new CsObjectUiInfo(CSObjectTypes.StorageLun){
                    NewItemCommandTitle = "New storage",
                    DefaultViewType = typeof(ServerStorageView)
                },
                new CsObjectUiInfo(CSObjectTypes.ExternalService){
                    DefaultViewType = typeof(ExternalServiceView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_external_service
                },
                new CsObjectUiInfo(CSObjectTypes.ExternalServiceGroup){
                    DefaultViewType = typeof(ExternalServiceGroupView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_external_service_group
                },
                new CsObjectUiInfo(CSObjectTypes.SharedChannel){
                    DefaultViewType = typeof(SharedChannelView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_shared_channel
                },
                new CsObjectUiInfo(CSObjectTypes.DataSource){
                    DefaultViewType = typeof(DataSourceView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_data_source
                },
                new CsObjectUiInfo(CSObjectTypes.DataSourceProfile){
                    DefaultViewType = typeof(DataSourceProfileView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_data_source_profile
                },
                new CsObjectUiInfo(CSObjectTypes.DataSourceCustom),
                new CsObjectUiInfo(CSObjectTypes.Report){
                    DefaultViewType = typeof(ReportView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_report
                },
                new CsObjectUiInfo(CSObjectTypes.AccessControl){
                    DefaultViewType = typeof(AccessControlConfigView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_access_control
                },
                new CsObjectUiInfo(CSObjectTypes.Door){
                    DefaultViewType = typeof(DoorConfigView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_door
                },
                new CsObjectUiInfo(CSObjectTypes.BolidOrionDriver){
                    DefaultViewType = typeof(BolidOrionConfigView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_bolid_orion
                },
                new CsObjectUiInfo(CSObjectTypes.OpcClient){
                    DefaultViewType = typeof(OpcClientConfigView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_OpcClient
                },
                new CsObjectUiInfo(CSObjectTypes.HttpsCertificate){
                    DefaultViewType = typeof(DigitalCertificateView),
                    NewItemCommandTitle = Resources.ServerModelHelpers_CsObjectInfos_New_HttpsCertificate
                },
                new CsObjectUiInfo(CSObjectTypes.ExternalStorage),
            };

        /// <summary>
        /// Lookup by server object type, used by most getters below. Static field initializers run
        /// in textual order, so this must stay below CsObjectInfos; otherwise it would read a null
        /// list during initialization.
        /// </summary>
        private static readonly Dictionary<CSObjectTypes, CsObjectUiInfo> CsObjectInfosByCsObjectType =
            CsObjectInfos.ToDictionary(x => x.CsObjectType);

        /// <summary>
        /// Lookup by the CLR type that each entry reports through the inherited Type property; it
        /// serves GetCsObjectInfo(Type), which throws KeyNotFoundException for a type missing from
        /// the table.
        /// </summary>
        private static readonly Dictionary<Type, CsObjectUiInfo> CsObjectInfosByObjectType =
           CsObjectInfos.ToDictionary(x => x.Type);

        /// <summary>
        /// Adds UI-only settings to the base object-type info. Instances are created once in
        /// CsObjectInfos and handed out by reference, so setting a property on a returned instance
        /// changes it for every later caller.
        /// </summary>
        public class CsObjectUiInfo : CsObjectInfo
        {
            public CsObjectUiInfo(CSObjectTypes csObjectTypes) : base(csObjectTypes)
            {
            }

            /// <summary>
            /// View class opened for objects of this type; null where the table entry sets none.
            /// </summary>
            public Type DefaultViewType { get; set; }
            /// <summary>
            /// Marks container types; GetIsGroup reads it.
            /// </summary>
            public bool IsGroup { get; set; }
            /// <summary>
            /// Optional extra filter that GetMemberFunction applies on top of the relation-type
            /// check; for user groups and LDAP user groups it keeps the built-in administrator
            /// account out of the accepted members.
            /// </summary>
            public Func<IResource, bool> MemberPredicate { get; set; }
            /// <summary>
            /// Caption for the create command; null where the table entry sets none.
            /// </summary>
            public string NewItemCommandTitle { get; set; }
        }

        /// <summary>
        /// Parent-child relations between resource types, assigned from outside. While it is null,
        /// GetMemberFunction and GetMembershipFunction return null instead of a filter.
        /// </summary>
        public static IList<RelationType> RelationTypes { get; set; }

        /// <summary>
        /// Builds an entity set with one entity map per requested object type, each made by the
        /// entry's CreateEntityMap and keyed by the entry's CLR Type. Requested types missing from
        /// the table are skipped without error. Duplicates in the input add nothing extra, because
        /// the loop runs over the table and not over the input. Example: Server, Device and an
        /// unlisted value give two maps, Server then Device, in table order.
        /// </summary>
        public static EntitySet CreateEntitySet(IEnumerable<CSObjectTypes> objectTypeses)
        {
            var entitySet = new EntitySet();

            // Contains is called on objectTypeses once per table entry, so a lazily computed
            // sequence is enumerated again each time; passing a list or array avoids that.
            foreach (var csObjectInfo in CsObjectInfos.Where(x => objectTypeses.Contains(x.CsObjectType)))
            {
                entitySet.Add(csObjectInfo.Type, csObjectInfo.CreateEntityMap());
            }
            return entitySet;
        }

        public static CsObjectUiInfo GetCsObjectInfo(Type objectType)
        {
            return CsObjectInfosByObjectType[objectType];
        }

        public static CsObjectUiInfo GetCsObjectInfo(CSObjectTypes csObjectTypes)
        {
            // An unknown value throws KeyNotFoundException rather than returning null.
            return CsObjectInfosByCsObjectType[csObjectTypes];
        }

        public static CsObjectUiInfo GetCsObjectInfo(ResourceType resourceType)
        {
            // The resource type is first converted with ToCSObjectTypes and then looked up; a
            // value that converts to a type missing from the table throws KeyNotFoundException.
            return CsObjectInfosByCsObjectType[resourceType.ToCSObjectTypes()];
        }

        public static string GetCsObjectName(CSObjectTypes type)
        {
            // Returns the Name held by the base info, so a type's display name comes from the same
            // table entry as its view and caption.
            return CsObjectInfosByCsObjectType[type].Name;
        }

        public static bool GetIsGroup(ResourceType resourceType)
        {
            // Only entries that set IsGroup report true; every other listed type reports false,
            // and unlisted types throw.
            return CsObjectInfosByCsObjectType[resourceType.ToCSObjectTypes()].IsGroup;
        }

        /// <summary>
        /// Builds a filter that tells whether a resource may be a member of an object of
        /// csObjectType. The resource's Type must be a child of csObjectType in RelationTypes, and
        /// if the entry has a MemberPredicate, that predicate must pass too. Example: if
        /// RelationTypes lists UserGroup as the parent of User, then for UserGroup a User resource
        /// passes unless its Id is the built-in administrator account, while a Device resource
        /// fails.
        /// </summary>
        public static Func<IResource, bool> GetMemberFunction(CSObjectTypes csObjectType)
        {
            if (RelationTypes == null)
                return null;

            // Parent is compared with csObjectType by numeric value, so matching depends on the
            // numbers, not the enum names. The child types are copied into a list once, so the
            // returned filter does not scan RelationTypes again.
            var childResourceTypes = RelationTypes.Where(x => (int)x.Parent == (int)csObjectType).Select(x => x.Child).ToList();
            if (!childResourceTypes.Any())
            {
                // When no children are declared, callers get null rather than a filter that
                // rejects everything, so they must check for null.
                return null;
            }

            // Throws KeyNotFoundException if csObjectType has no entry in CsObjectInfos, even when
            // RelationTypes names it as a parent.
            var predicate = CsObjectInfosByCsObjectType[csObjectType].MemberPredicate;

            if (predicate == null)
            {
                // Without a member predicate, only the child-type check applies.
                return x => childResourceTypes.Any(t => t == x.Type);
            }

            // The predicate runs before the type check, and both must pass.
            return x => predicate(x) && childResourceTypes.Any(t => t == x.Type);
        }

        /// <summary>
        /// Works in the opposite direction to GetMemberFunction. The returned filter accepts
        /// resources whose Type RelationTypes lists as a parent of csObjectType, that is, types
        /// that can contain an object of this type. No MemberPredicate is applied here.
        /// </summary>
        public static Func<IResource, bool> GetMembershipFunction(CSObjectTypes csObjectType)
        {
            if (RelationTypes == null)
                return null;

            // Child is compared by numeric value, as above; the parent types are copied into a
            // list once.
            var parentResourceTypes = RelationTypes.Where(x => (int)x.Child == (int)csObjectType).Select(x => x.Parent).ToList();
            if (!parentResourceTypes.Any())
            {
                // Returns null when the type has no declared parents, so callers must check for
                // null.
                return null;
            }

            return x => parentResourceTypes.Any(t => t == x.Type);
        }

        /// <summary>
        /// Lazily yields one Verb for each permission binding whose source type matches from and
        /// whose target type matches to; ResourceType.Any acts as a wildcard on either side.
        /// Nothing runs until the result is enumerated, so _resourcesPermissions must be assigned
        /// by then, and its contents at that moment are the ones used.
        /// </summary>
        public static IEnumerable<Verb> GetVerbs(ResourceType from, ResourceType to)
        {
            foreach (var resourcesPermission in _resourcesPermissions)
                foreach (var resourceType in resourcesPermission.ResourceTypes)
                {
                    // With from set to Any, every source type of every permission is reported.
                    if (from != ResourceType.Any && resourceType != from)
                        continue;
                    foreach (var resourcesPermissionItem in resourcesPermission.Items)
                        foreach (var itemResourceType in resourcesPermissionItem.ResourceTypes)
                        {
                            // With to set to Any, every target type of every item is reported.
                            if (to != ResourceType.Any && itemResourceType != to)
                                continue;
                            // Each PermissionDict entry becomes one Verb, with the key as the
                            // allowed permission and the value as what it depends on. Example: one
                            // permission with source types {A, B}, one item with target types {C}
                            // and two dictionary entries yields 2 verbs for GetVerbs(A, C) and 4
                            // for GetVerbs(Any, Any).
                            foreach (var permissionBind in resourcesPermissionItem.PermissionDict)
                            {
                                // A new Verb is created for each binding; the same from/to pair is
                                // yielded more than once when several permissions or items list
                                // it.
                                yield return new Verb
                                {
                                    From = resourceType,
                                    To = itemResourceType,
                                    AllowedPermission = permissionBind.Key,
                                    DepenendsOn = permissionBind.Value
                                };
                            }
                        }
                }
        }

        /// <summary>
        /// Treats Id 0 as the none value, so an object with Id 0 counts as none just like a null
        /// reference. Because the null check comes first, this extension method can be called on a
        /// null reference without throwing.
        /// </summary>
        public static bool IsNullOrNone(this ICSObject resource)
        {
            return resource == null || resource.Id == 0;
        }

        /// <summary>
        /// Finds the server that owns the resource with the given id in entitySet. The Resource map
        /// is read first to learn the type, and then the type-specific map supplies ServerId.
        /// Example: id 15 of type DeviceChannel with ServerId 3 gives serverId 3 and true; id 7 of
        /// type Server gives 7; any other type, or an id missing from either map, gives 0 and
        /// false.
        /// </summary>
        public static bool TryGetServerId(EntitySet entitySet, int id, out int serverId)
        {
            Resource resource;
            // An id missing from the Resource map ends the lookup at once, with serverId 0.
            if (!entitySet.GetEntityMap<Resource>().TryGetValue(id, out resource))
            {
                serverId = 0;
                return false;
            }

            switch (resource.Type)
            {
                case ResourceType.Server:
                    // A server owns itself, so its own id is the answer.
                    serverId = id;
                    return true;
                case ResourceType.DeviceChannel:
                    DeviceChannel deviceChannel;
                    // The typed map can lack the id even when the Resource map has it; that case
                    // returns false with serverId 0.
                    if (!entitySet.GetEntityMap<DeviceChannel>().TryGetValue(id, out deviceChannel))
                    {
                        serverId = 0;
                        return false;
                    }
                    serverId = deviceChannel.ServerId;
                    return true;
                case ResourceType.EventCondition:
                    EventCondition eventCondition;
                    if (!entitySet.GetEntityMap<EventCondition>().TryGetValue(id, out eventCondition))
                    {
                        serverId = 0;
                        return false;
                    }
                    serverId = eventCondition.ServerId;
                    return true;
                case ResourceType.SoftwareCounter:
                    SoftwareCounter softwareCounter;
                    if (!entitySet.GetEntityMap<SoftwareCounter>().TryGetValue(id, out softwareCounter))
                    {
                        serverId = 0;
                        return false;
                    }
                    serverId = softwareCounter.ServerId;
                    return true;
                // All other resource types report no owning server.
                default:
                    serverId = 0;
                    return false;
            }
        }

        /// <summary>
        /// Permission table read by GetVerbs each time its result is enumerated. It is assigned
        /// from outside this class and must be non-null before that enumeration.
        /// </summary>
        public static List<ResourcesPermission> _resourcesPermissions;
    }
}
