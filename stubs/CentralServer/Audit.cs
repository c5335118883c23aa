// Stand-in for the video-surveillance central server's object model and API: audit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CentralServer.Audit
{
    public enum EventClass
    {
        Configuration, Security, UserActivity, SystemInformation
    }

    public enum EventType
    {
        SignIn = 1, SignOut, SignInFailed, ObjectCreated, ObjectChanged, ObjectDeleted, ServerStarted
    }

    /// <summary>Which events a server records and how long it keeps them (0 days: no limit).</summary>
    public class ServerAuditPolicy
    {
        public const int LimitMinRecordsToHold = 100;
        public const int LimitMaxRecordsToHold = 1000000;

        public List<EventType> Events { get; set; } = Enum.GetValues(typeof(EventType)).Cast<EventType>().ToList();
        public int MaxDaysToHold { get; set; } = 90;
        public int MaxRecordsToHold { get; set; } = 10000;
    }

    /// <summary>An event as the server recorded it, with the titles its user and object had then.</summary>
    public class AuditRecord
    {
        public DateTime Time { get; set; }
        public EventType EventType { get; set; }
        public string ServerTitle { get; set; }
        /// <summary>0: an event of the server itself.</summary>
        public int UserId { get; set; }
        public string UserTitle { get; set; }
        /// <summary>0: an event on no object.</summary>
        public int ObjectId { get; set; }
        public string ObjectTitle { get; set; }
        public ResourceType ObjectType { get; set; }
    }
}
