// Stand-in for the video-surveillance central server's object model and API: an in-process server
// that keeps its objects in memory. It holds no licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CentralServer.Audit;
using Garvanex.Data;

namespace CentralServer
{
    /// <summary>
    /// Starts with the built-in administrator account and this machine as its one server. Ids are
    /// positive and its own. Every change passes through Apply. It records the audit events that
    /// its own server's audit policy lists.
    /// </summary>
    public class CentralServerHost
    {
        private readonly Dictionary<int, CSObject> _objects = new Dictionary<int, CSObject>();
        private readonly List<AdminSession> _sessions = new List<AdminSession>();
        private readonly List<AuditRecord> _audit = new List<AuditRecord>();
        private readonly int _serverId;
        private int _lastId = SystemId.BuiltInAdministratorAccount;

        private static readonly RelationType[] RelationTypes =
        {
            new RelationType(ResourceType.ServerGroup, ResourceType.Server),
            new RelationType(ResourceType.UserGroup, ResourceType.User),
            new RelationType(ResourceType.UserGroupLdap, ResourceType.User),
            new RelationType(ResourceType.DeviceGroup, ResourceType.Device),
            new RelationType(ResourceType.DeviceChannelGroup, ResourceType.DeviceChannel),
            new RelationType(ResourceType.MapGroup, ResourceType.Map),
            new RelationType(ResourceType.MapGroup, ResourceType.GeoMap),
            new RelationType(ResourceType.VisualGroup, ResourceType.Layout),
            new RelationType(ResourceType.VisualGroup, ResourceType.Map),
            new RelationType(ResourceType.VisualGroup, ResourceType.GeoMap),
            new RelationType(ResourceType.VisualGroup, ResourceType.VideoWall),
            new RelationType(ResourceType.LayoutGroup, ResourceType.Layout),
            new RelationType(ResourceType.VideoWallGroup, ResourceType.VideoWall),
            new RelationType(ResourceType.UserButtonGroup, ResourceType.UserButton),
            new RelationType(ResourceType.ExternalServiceGroup, ResourceType.ExternalService),
        };

        /// <summary>Users and user groups may view these kinds of resource, and control channels, video walls, user buttons and doors; control depends on view.</summary>
        private static readonly ResourcesPermission[] ResourcesPermissions =
        {
            new ResourcesPermission
            {
                ResourceTypes = { ResourceType.User, ResourceType.UserGroup, ResourceType.UserGroupLdap },
                Items =
                {
                    Rights(true, ResourceType.DeviceChannel, ResourceType.DeviceChannelGroup, ResourceType.SharedChannel, ResourceType.VideoWall,
                        ResourceType.VideoWallGroup, ResourceType.UserButton, ResourceType.UserButtonGroup, ResourceType.Door),
                    Rights(false, ResourceType.Map, ResourceType.GeoMap, ResourceType.MapGroup, ResourceType.Layout, ResourceType.LayoutGroup,
                        ResourceType.Report)
                }
            }
        };

        public CentralServerHost()
        {
            _objects[SystemId.BuiltInAdministratorAccount] = new User
            {
                Id = SystemId.BuiltInAdministratorAccount,
                Title = "Administrator",
                Login = SystemId.BuiltInAdministratorLogin,
                Password = "",
                AdminPermissions = Enum.GetValues(typeof(AdminPermissions)).Cast<AdminPermissions>().ToList(),
                UserPermissions = Enum.GetValues(typeof(GlobalUserPermissions)).Cast<GlobalUserPermissions>().ToList()
            };
            _serverId = Add(new Server { Title = Environment.MachineName, Address = Environment.MachineName });
            Record(null, EventType.ServerStarted, null);
        }

        public IList<AdminSession> Sessions
        {
            get { lock (this) return _sessions.ToList(); }
        }

        /// <summary>The address must name this machine.</summary>
        public AdminSession SignIn(string address, string login, string password)
        {
            if (!IsThisMachine(address))
                throw new InvalidOperationException("No central server answers at " + address + ".");
            lock (this)
            {
                var user = _objects.Values.OfType<User>().FirstOrDefault(x =>
                    string.Equals(x.Login, login, StringComparison.OrdinalIgnoreCase) && (x.Password ?? "") == (password ?? ""));
                if (user == null)
                    throw new UnauthorizedAccessException("Wrong login or password.");
                var session = new AdminSession(this, (User)user.Clone(), address);
                _sessions.Add(session);
                Record(session.CurrentUser, EventType.SignIn, null);
                return session;
            }
        }

        private static bool IsThisMachine(string address)
        {
            return new[] { "localhost", "127.0.0.1", "::1", Environment.MachineName }.Contains(address, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Puts an object into the server directly, as if created by an update; sets and returns its new id.</summary>
        public int Add(CSObject obj)
        {
            obj.Id = int.MinValue;
            var request = new UpdateRequest();
            request.UpdateRequestObjects.Add(obj.ToUpdateRequestObject());
            return obj.Id = Apply(null, request)[int.MinValue];
        }

        internal void SignOut(AdminSession session)
        {
            lock (this)
            {
                if (_sessions.Remove(session))
                    Record(session.CurrentUser, EventType.SignOut, null);
            }
        }

        internal ObjectResult GetObjects(ObjectRequestEx request)
        {
            var result = new ObjectResult();
            lock (this)
            {
                var ids = new HashSet<int>(request.Ids.Concat(_objects.Values.OfType<Resource>()
                    .Where(x => request.ObjectTypes.Contains((CSObjectTypes)x.Type)).Select(x => x.Id)));
                result.Objects.AddRange(_objects.Values.Where(x => ids.Contains(x.Id)
                        || x is Policies && ids.Contains(((Policies)x).ServerId)
                        || x is MapItem && ids.Contains(((MapItem)x).ResourceId))
                    .OrderBy(x => x.Id).Select(x => (ICSObject)x.Clone()));
            }
            return result;
        }

        /// <summary>
        /// Stores copies of the request's objects and deletes those marked so. Objects with id 0 or
        /// below get new ids, and int properties named ...Id and int lists that hold a new object's
        /// negative id are changed to its new id. Returns the new ids by the ids the request gave.
        /// </summary>
        internal IDictionary<int, int> Apply(AdminSession session, UpdateRequest request)
        {
            lock (this)
            {
                var items = request.UpdateRequestObjects;
                foreach (var item in items)
                {
                    CSObject stored = null;
                    if (item.CSObject.Id > 0 && !_objects.TryGetValue(item.CSObject.Id, out stored))
                        throw new KeyNotFoundException("The server holds no object " + item.CSObject.Id + ".");
                    if (stored != null && stored.GetType() != item.CSObject.GetType())
                        throw new InvalidOperationException("Object " + item.CSObject.Id + " is a " + stored.GetType().Name + ".");
                    if (item.IsDelete && item.CSObject.Id == SystemId.BuiltInAdministratorAccount)
                        throw new InvalidOperationException("The built-in administrator account can't be deleted.");
                }
                var newIds = new Dictionary<int, int>();
                var assigned = new Dictionary<UpdateRequestObject, int>();
                foreach (var item in items.Where(x => !x.IsDelete && x.CSObject.Id <= 0))
                {
                    assigned[item] = ++_lastId;
                    if (item.CSObject.Id < 0)
                        newIds[item.CSObject.Id] = _lastId;
                }
                foreach (var item in items)
                {
                    CSObject old;
                    _objects.TryGetValue(item.CSObject.Id, out old);
                    if (item.IsDelete)
                    {
                        Delete(item.CSObject.Id);
                        Record(session?.CurrentUser, EventType.ObjectDeleted, old);
                        continue;
                    }
                    var copy = (CSObject)((CSObject)item.CSObject).Clone();
                    if (copy.Id <= 0)
                        copy.Id = assigned[item];
                    Remap(copy, newIds);
                    var server = copy as Server;
                    if (server != null)
                    {
                        foreach (var directory in server.StorageDirectories.Where(x => x.Id <= 0))
                        {
                            if (directory.Id < 0)
                                newIds[directory.Id] = _lastId + 1;
                            directory.Id = ++_lastId;
                        }
                        if (!_objects.ContainsKey(copy.Id))
                        {
                            var policies = new Policies { Id = ++_lastId, ServerId = copy.Id };
                            _objects[policies.Id] = policies;
                        }
                    }
                    _objects[copy.Id] = copy;
                    Record(session?.CurrentUser, old == null ? EventType.ObjectCreated : EventType.ObjectChanged, copy);
                    if (copy is Device && old == null)
                        AddChannel(session, (Device)copy);
                }
                return newIds;
            }
        }

        /// <summary>Stores the channel that the server finds on a device that was added: titled after it, with one counter.</summary>
        private void AddChannel(AdminSession session, Device device)
        {
            var channel = new DeviceChannel { Id = ++_lastId, Title = device.Title, ServerId = _serverId };
            channel.Counters.Add(new VcaCounters.Counter { ChannelId = channel.Id, DeviceCounterId = 1, Name = device.Title + ": counter 1" });
            _objects[channel.Id] = channel;
            Record(session?.CurrentUser, EventType.ObjectCreated, channel);
        }

        private void Delete(int id)
        {
            _objects.Remove(id);
            foreach (var group in _objects.Values.OfType<ResourceGroup>())
                group.MemberIds.RemoveAll(x => x == id);
            foreach (var owned in _objects.Values.Where(x => x is Policies && ((Policies)x).ServerId == id
                    || x is MapItem && ((MapItem)x).ResourceId == id).Select(x => x.Id).ToList())
                _objects.Remove(owned);
        }

        private static void Remap(object obj, IDictionary<int, int> newIds)
        {
            int newId;
            foreach (var property in obj.GetType().GetProperties())
            {
                if (property.PropertyType == typeof(int) && property.Name != "Id" && property.Name.EndsWith("Id") && property.CanWrite)
                {
                    if (newIds.TryGetValue((int)property.GetValue(obj), out newId))
                        property.SetValue(obj, newId);
                }
                else if (typeof(IList<int>).IsAssignableFrom(property.PropertyType))
                {
                    var list = (IList<int>)property.GetValue(obj);
                    for (var i = 0; list != null && i < list.Count; i++)
                        if (newIds.TryGetValue(list[i], out newId))
                            list[i] = newId;
                }
            }
        }

        /// <summary>
        /// Records an event of the user (null: of the server itself) on the resource (null: on none) if
        /// the audit policy lists its type, then drops the records past the policy's limits. Events on
        /// objects other than resources are not recorded.
        /// </summary>
        private void Record(User user, EventType type, CSObject obj)
        {
            var policies = _objects.Values.OfType<Policies>().FirstOrDefault(x => x.ServerId == _serverId);
            var resource = obj as Resource;
            if (policies == null || !policies.GetAuditPolicy().Events.Contains(type) || obj != null && resource == null)
                return;
            var policy = policies.GetAuditPolicy();
            _audit.Add(new AuditRecord
            {
                Time = DateTime.Now,
                EventType = type,
                ServerTitle = ((Resource)_objects[_serverId]).Title,
                UserId = user == null ? 0 : user.Id,
                UserTitle = user == null ? null : user.Title,
                ObjectId = resource == null ? 0 : resource.Id,
                ObjectTitle = resource == null ? null : resource.Title,
                ObjectType = resource == null ? ResourceType.NoneResource : resource.Type
            });
            if (policy.MaxDaysToHold > 0)
                _audit.RemoveAll(x => x.Time < DateTime.Now.AddDays(-policy.MaxDaysToHold));
            if (_audit.Count > policy.MaxRecordsToHold)
                _audit.RemoveRange(0, _audit.Count - policy.MaxRecordsToHold);
        }

        internal List<AuditRecord> GetAuditRecords()
        {
            lock (this) return DeepCopy.Of(_audit);
        }

        /// <summary>Servers at this machine's address are online; no device is attached to the stand-in.</summary>
        internal ObjectState GetObjectState(int id)
        {
            CSObject obj;
            lock (this) _objects.TryGetValue(id, out obj);
            var server = obj as Server;
            if (server != null)
                return IsThisMachine(server.Address) ? ObjectState.Online : ObjectState.Offline;
            return obj is Device || obj is DeviceCustom || obj is DeviceChannel || obj is DataSource || obj is DataSourceCustom
                || obj is VideoWall || obj is ExternalService || obj is AccessControlDevice || obj is AccessDoor || obj is OpcClient
                ? ObjectState.NotConnected : ObjectState.Unknown;
        }

        internal IList<RelationType> GetRelationTypes()
        {
            return RelationTypes.ToList();
        }

        private static ResourcesPermissionItem Rights(bool control, params ResourceType[] types)
        {
            var item = new ResourcesPermissionItem { ResourceTypes = types.ToList() };
            item.PermissionDict[ResourceRights.View] = ResourceRights.None;
            if (control)
                item.PermissionDict[ResourceRights.Control] = ResourceRights.View;
            return item;
        }

        internal List<ResourcesPermission> GetResourcesPermissions()
        {
            return DeepCopy.Of(ResourcesPermissions).ToList();
        }

        internal VcaCounters GetCounters()
        {
            var counters = new VcaCounters();
            lock (this)
                foreach (var channel in _objects.Values.OfType<DeviceChannel>())
                    counters.Counters.AddRange(channel.Counters.Select(x =>
                        new VcaCounters.Counter { ChannelId = channel.Id, DeviceCounterId = x.DeviceCounterId, Name = x.Name }));
            return counters;
        }

        /// <summary>Permission → 0 (the whole system) → member id → the ids of the groups that grant it.</summary>
        internal InheritedPermissions GetInheritedPermissions(int memberId)
        {
            var result = new InheritedPermissions();
            lock (this)
                foreach (var group in _objects.Values.OfType<ResourceGroup>().Where(x => x.MemberIds.Contains(memberId)))
                {
                    var holder = group as IPermissionHolder;
                    if (holder != null)
                        foreach (Enum permission in holder.AdminPermissions.Cast<Enum>().Concat(holder.UserPermissions.Cast<Enum>()))
                            result.Add(permission, 0, memberId, group.Id);
                }
            return result;
        }

        internal static List<RecordingDiskInformation> GetRecordingDiskInformation()
        {
            var result = new List<RecordingDiskInformation>();
            foreach (var drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.TotalSize > 0)
                        result.Add(new RecordingDiskInformation
                        {
                            Path = drive.RootDirectory.FullName,
                            FreeSpaceMB = drive.AvailableFreeSpace >> 20,
                            TotalSpaceMB = drive.TotalSize >> 20
                        });
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
            }
            return result;
        }
    }

    /// <summary>A signed-in user's session: the server's API.</summary>
    public class AdminSession
    {
        private readonly CentralServerHost _host;

        internal AdminSession(CentralServerHost host, User user, string address)
        {
            _host = host;
            CurrentUser = user;
            Address = address;
            SignedInAt = DateTime.Now;
        }

        public User CurrentUser { get; private set; }
        /// <summary>The address signed in to.</summary>
        public string Address { get; private set; }
        public DateTime SignedInAt { get; private set; }
        public bool IsSignedIn { get; private set; } = true;

        private CentralServerHost Host
        {
            get
            {
                if (!IsSignedIn)
                    throw new InvalidOperationException("The session is signed out.");
                return _host;
            }
        }

        /// <summary>Copies of the objects: changes reach the server only through Update.</summary>
        public ObjectResult GetObjects(ObjectRequestEx request)
        {
            return Host.GetObjects(request);
        }

        public IDictionary<int, int> Update(UpdateRequest request)
        {
            return Host.Apply(this, request);
        }

        public IList<RelationType> GetRelationTypes()
        {
            return Host.GetRelationTypes();
        }

        /// <summary>Which rights users and user groups may hold on each kind of resource.</summary>
        public List<ResourcesPermission> GetResourcesPermissions()
        {
            return Host.GetResourcesPermissions();
        }

        /// <summary>The signed-in sessions of the server.</summary>
        public IList<AdminSession> GetSessions()
        {
            return Host.Sessions;
        }

        public ObjectState GetObjectState(int id)
        {
            return Host.GetObjectState(id);
        }

        /// <summary>The server's audit records, oldest first.</summary>
        public List<AuditRecord> GetAuditRecords()
        {
            return Host.GetAuditRecords();
        }

        /// <summary>The licensed features' codes. The stand-in holds no licence.</summary>
        public ICollection<int> GetLicensedFeatures()
        {
            return new int[0];
        }

        public List<RecordingDiskInformation> GetRecordingDiskInformation()
        {
            return CentralServerHost.GetRecordingDiskInformation();
        }

        public VcaCounters GetCounters()
        {
            return Host.GetCounters();
        }

        public InheritedPermissions GetInheritedPermissions(int memberId)
        {
            return Host.GetInheritedPermissions(memberId);
        }

        /// <summary>The groups of the directory that users sign in through; LDAP user groups map them.</summary>
        public List<ExternalUserGroup> GetExternalUserGroups()
        {
            return LocalDirectory.GetGroups();
        }

        public void SignOut()
        {
            IsSignedIn = false;
            _host.SignOut(this);
        }
    }

    internal static class DeepCopy
    {
        private static readonly MethodInfo CloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static T Of<T>(T obj)
        {
            return (T)Copy(obj);
        }

        private static object Copy(object obj)
        {
            if (obj == null || obj is string || obj is Type || obj is Delegate || obj.GetType().IsPrimitive || obj.GetType().IsEnum)
                return obj;
            var array = obj as Array;
            if (array != null)
            {
                array = (Array)array.Clone();
                if (array.Rank == 1)
                    for (var i = 0; i < array.Length; i++)
                        array.SetValue(Copy(array.GetValue(i)), i);
                return array;
            }
            var copy = CloneMethod.Invoke(obj, null);
            for (var type = obj.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum)
                        field.SetValue(copy, Copy(field.GetValue(obj)));
            return copy;
        }
    }
}
