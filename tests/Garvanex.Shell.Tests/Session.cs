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
            // Tests run no message loop: views must not make loads wait for the Windows Forms context.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            var host = new CentralServerHost();
            AdminSession session = host.SignIn( "localhost", SystemId.BuiltInAdministratorLogin, string.Empty );
            Globals.CurrentSession = new GarvanexConnection( session );
            ServerModelHelpers.RelationTypes = session.GetRelationTypes();
            ServerModelHelpers._resourcesPermissions = session.GetResourcesPermissions();
            return host;
        }
    }
}
