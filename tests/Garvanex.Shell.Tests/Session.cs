using CentralServer;
using Garvanex.Data;
using Xunit;

// The tests share Globals (the current session): one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Garvanex.Shell.Tests
{
    public static class Session
    {
        /// <summary>A new server stand-in, signed in to as its built-in administrator as the current session.</summary>
        public static CentralServerHost SignIn()
        {
            var host = new CentralServerHost();
            Globals.CurrentSession = new GarvanexConnection( host.SignIn( "localhost", SystemId.BuiltInAdministratorLogin, "" ) );
            return host;
        }
    }
}
