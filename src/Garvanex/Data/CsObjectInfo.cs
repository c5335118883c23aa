/*
 * Describes kinds of server objects and stores loaded objects by class. CsObjectInfo maps a
 * CSObjectTypes value to its class through a table, finds its display name in the resources, and
 * can create an empty EntityMap for that class. An EntitySet holds one map per class, and
 * GetEntityMap returns all objects assignable to T, either as the one matching map itself or as a
 * merged copy. DefaultResource is a resource with id 0 that is built in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralServer;

namespace Garvanex.Data
{
    /// <summary>
    /// A kind of server object: its class (Type) and its display name.
    /// </summary>
    public class CsObjectInfo
    {
        // Indexed by CSObjectTypes; None is a plain Resource.
        private static readonly Type[] Types =
        {
            typeof(Resource), typeof(Organization), typeof(Network), typeof(Server), typeof(ServerGroup), typeof(User),
            typeof(UserGroup), typeof(LdapUserGroup), typeof(Device), typeof(DeviceCustom), typeof(DeviceGroup),
            typeof(DeviceChannel), typeof(DeviceChannelGroup), typeof(RecordingConfig), typeof(RecordingProfile),
            typeof(RecordingSchedule), typeof(RecordingScheduleItem), typeof(DeviceBitrate), typeof(AudioChannelOverride),
            typeof(DeviceMotionRegion), typeof(Map), typeof(GeoMap), typeof(MapGroup), typeof(DevicePosition),
            typeof(DeviceMapPosition), typeof(Rule), typeof(GlobalEvent), typeof(SoftwareCounter), typeof(EventCondition),
            typeof(EventSchedule), typeof(EventScheduleItem), typeof(Event), typeof(EventAction), typeof(MailServer),
            typeof(FailoverCluster), typeof(LayoutTemplate), typeof(VisualGroup), typeof(Layout), typeof(LayoutGroup),
            typeof(VideoWall), typeof(VideoWallGroup), typeof(UserButtonConfig), typeof(UserButtonGroup), typeof(StorageLun),
            typeof(ExternalService), typeof(ExternalServiceGroup), typeof(SharedChannel), typeof(DataSource),
            typeof(DataSourceProfile), typeof(DataSourceCustom), typeof(ReportConfig), typeof(AccessControlDevice),
            typeof(AccessDoor), typeof(BolidOrionDriver), typeof(OpcClient), typeof(HttpsCertificate), typeof(ExternalStorage)
        };

        public CsObjectInfo(CSObjectTypes csObjectType)
        {
            CsObjectType = csObjectType;
        }

        public CSObjectTypes CsObjectType { get; private set; }

        public Type Type
        {
            // The enum value is used directly as an index. A value outside the table throws
            // IndexOutOfRangeException.
            get { return Types[(int)CsObjectType]; }
        }

        /// <summary>Whether the user may create objects of this kind.</summary>
        public bool IsNewAllowed { get; set; } = true;

        public string Name
        {
            get
            {
                // The resource key looks like "CSObjectTypes_Device_Name". If it is missing, the
                // bare key is returned, for example "NoneResource".
                var key = CsObjectType == CSObjectTypes.None ? "NoneResource" : CsObjectType.ToString();
                return Properties.Resources.ResourceManager.GetString("CSObjectTypes_" + key + "_Name") ?? key;
            }
        }

        public IEntityMap CreateEntityMap()
        {
            // Builds EntityMap<Type> by reflection. MakeGenericType throws if Type does not
            // implement ICSObject.
            return (IEntityMap)Activator.CreateInstance(typeof(EntityMap<>).MakeGenericType(Type));
        }
    }

    public interface IEntityMap
    {
        Type EntityType { get; }
        IEnumerable<KeyValuePair<int, object>> Entities { get; }
        void Add(ICSObject entity);
    }

    /// <summary>Objects of one class by id.</summary>
    public class EntityMap<T> : Dictionary<int, T>, IEntityMap where T : ICSObject
    {
        public Type EntityType
        {
            get { return typeof(T); }
        }

        public IEnumerable<KeyValuePair<int, object>> Entities
        {
            // Each read lazily yields the current entries, with values typed as object.
            get { return this.Select(x => new KeyValuePair<int, object>(x.Key, x.Value)); }
        }

        public void Add(ICSObject entity)
        {
            // Replaces any object that has the same id. An object of another class throws
            // InvalidCastException.
            this[entity.Id] = (T)entity;
        }
    }

    /// <summary>Entity maps by the class of their objects.</summary>
    public class EntitySet
    {
        private readonly Dictionary<Type, IEntityMap> _maps = new Dictionary<Type, IEntityMap>();

        public void Add(Type type, IEntityMap map)
        {
            // Dictionary.Add throws if a map for the type is already registered.
            _maps.Add(type, map);
        }

        /// <summary>The objects of class T and of its subclasses, by id.</summary>
        public IDictionary<int, T> GetEntityMap<T>()
        {
            var maps = _maps.Values.Where(x => typeof(T).IsAssignableFrom(x.EntityType)).ToList();
            // EntityMap<Sub> is not an IDictionary<int, Base>, so the live map is returned only
            // when the class matches T exactly. Otherwise, or when there are several maps, the
            // entries are copied, and an id that appears in two maps makes ToDictionary throw.
            // With no maps the result is an empty dictionary.
            if (maps.Count == 1 && maps[0] is IDictionary<int, T>)
                return (IDictionary<int, T>)maps[0];
            return maps.SelectMany(x => x.Entities).ToDictionary(x => x.Key, x => (T)x.Value);
        }
    }

    /// <summary>A resource that the server does not hold, such as "none".</summary>
    public class DefaultResource : IResource
    {
        public DefaultResource(CSObjectTypes csObjectType, ResourceType resourceType, string title)
        {
            CsObjectType = csObjectType;
            Type = resourceType;
            Title = title;
        }

        public int Id
        {
            get { return 0; }
        }

        public ObjectType ObjectType
        {
            get { return ObjectType.Resource; }
        }

        public CSObjectTypes CsObjectType { get; private set; }
        public ResourceType Type { get; private set; }
        public string Title { get; private set; }
    }

    public static class ResourceTypeExtensions
    {
        public static CSObjectTypes ToCSObjectTypes(this ResourceType type)
        {
            // Converts by numeric value, so both enums must give the same number to the same kind.
            return (CSObjectTypes)(int)type;
        }
    }
}
