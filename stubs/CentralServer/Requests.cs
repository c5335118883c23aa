// Stand-in for the video-surveillance central server's object model and API: requests and results.
using System.Collections.Generic;
using System.Linq;
using CentralServer.Audit;

namespace CentralServer
{
    /// <summary>
    /// Asks for the resources of the kinds in ObjectTypes and those with the ids in Ids. The
    /// answer also holds what belongs to them: a server's Policies, a map's MapItems.
    /// </summary>
    public class ObjectRequestEx
    {
        public ObjectRequestEx(params CSObjectTypes[] objectTypes)
        {
            ObjectTypes = objectTypes.ToList();
        }

        public List<CSObjectTypes> ObjectTypes { get; private set; }
        public List<int> Ids { get; } = new List<int>();
    }

    public class ObjectResult
    {
        public List<ICSObject> Objects { get; } = new List<ICSObject>();

        public IEnumerable<T> GetCsObjects<T>()
        {
            return Objects.OfType<T>();
        }
    }

    /// <summary>
    /// Objects to store (new ones carry negative ids) and to delete, applied together.
    /// </summary>
    public class UpdateRequest
    {
        public List<UpdateRequestObject> UpdateRequestObjects { get; } = new List<UpdateRequestObject>();
    }

    public class UpdateRequestObject
    {
        public UpdateRequestObject(ICSObject csObject, bool delete = false)
        {
            CSObject = csObject;
            IsDelete = delete;
        }

        public ICSObject CSObject { get; private set; }
        public bool IsDelete { get; private set; }
    }

    /// <summary>A server's policies; the server keeps one for each Server.</summary>
    public class Policies : CSObject
    {
        public Policies() : base(ObjectType.Policies) { }

        public int ServerId { get; set; }

        private ServerAuditPolicy _auditPolicy = new ServerAuditPolicy();

        public ServerAuditPolicy GetAuditPolicy()
        {
            return _auditPolicy;
        }

        public void SetAuditPolicy(ServerAuditPolicy auditPolicy)
        {
            _auditPolicy = auditPolicy;
        }
    }
}
