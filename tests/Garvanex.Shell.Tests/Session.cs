using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Data;
using Xunit;

// The tests share Globals (the current session): one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Garvanex.Shell.Tests
{
    /// <summary>
    /// A fresh central server stand-in, signed in to as the program signs in.
    /// </summary>
    public static class Session
    {
        public static CentralServerHost Start()
        {
            var host = new CentralServerHost();
            AdminSession session = host.SignIn( "localhost", SystemId.BuiltInAdministratorLogin, string.Empty );
            Globals.CurrentSession = new GarvanexConnection( session );
            ServerModelHelpers.RelationTypes = session.GetRelationTypes();
            return host;
        }
    }
}
