using System;
using System.Threading;
using CentralServer;

namespace Garvanex.Data
{
    /// <summary>
    /// The client's session with the central server.
    /// </summary>
    public class GarvanexConnection
    {
        public GarvanexConnection(AdminSession adminSession)
        {
            DataManager = new DataManager(adminSession);
            IdGenerator = new IdGenerator();
        }

        public DataManager DataManager { get; private set; }

        /// <summary>Ids for new objects: negative, until the server gives its own.</summary>
        public IdGenerator IdGenerator { get; private set; }

        public IdGenerator ObjectFactory
        {
            get { return IdGenerator; }
        }

        /// <summary>0: the user works in no particular organization.</summary>
        public int CurrentOrganizationId { get; set; }
    }

    public class DataManager
    {
        public DataManager(AdminSession adminSession)
        {
            AdminSession = adminSession;
        }

        public AdminSession AdminSession { get; private set; }

        public T Do<T>(Func<AdminSession, T> func)
        {
            return func(AdminSession);
        }
    }

    public class IdGenerator
    {
        private int _lastId;

        public int GetNextId()
        {
            return Interlocked.Decrement(ref _lastId);
        }
    }
}
