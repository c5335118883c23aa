using System;
using System.Collections.Generic;
using CentralServer;

namespace Garvanex.Data
{
    /// <summary>
    /// Permissions that a user holds through groups: permission → resource id (0: the whole
    /// system) → member id → the ids of the groups that grant it.
    /// </summary>
    public class InheritedPermissions : Dictionary<Enum, Dictionary<int, Dictionary<int, HashSet<int>>>>
    {
        public Dictionary<int, Dictionary<int, HashSet<int>>> GetRelations(Enum permission)
        {
            Dictionary<int, Dictionary<int, HashSet<int>>> relations;
            return TryGetValue(permission, out relations) ? relations : null;
        }

        public void Add(Enum permission, int resourceId, int memberId, int groupId)
        {
            var relations = GetRelations(permission) ?? (this[permission] = new Dictionary<int, Dictionary<int, HashSet<int>>>());
            Dictionary<int, HashSet<int>> members;
            if (!relations.TryGetValue(resourceId, out members))
                relations[resourceId] = members = new Dictionary<int, HashSet<int>>();
            HashSet<int> groups;
            if (!members.TryGetValue(memberId, out groups))
                members[memberId] = groups = new HashSet<int>();
            groups.Add(groupId);
        }
    }

    /// <summary>A right that holders of kind From may get on resources of kind To.</summary>
    public class Verb
    {
        public ResourceType From { get; set; }
        public ResourceType To { get; set; }
        public ResourceRights AllowedPermission { get; set; }
        public ResourceRights DepenendsOn { get; set; }
    }
}
