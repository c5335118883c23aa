using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Data;
using Xunit;

// The tests share Globals (the current session): one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

// net48 lacks it: the compiler runs a method so marked when the test assembly loads.
namespace System.Runtime.CompilerServices
{
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Garvanex.Shell.Tests
{
    /// <summary>
    /// A fresh central server stand-in, signed in to as the program signs in.
    /// </summary>
    public static class Session
    {
        /// <summary>
        /// The texts of the message boxes shown: no one is there to click them, so each is answered OK.
        /// </summary>
        public static readonly List<string> Shown = new List<string>();

        [ModuleInitializer]
        internal static void AnswerMessageBoxes()
        {
            DialogUtils.Show = ( text, caption, buttons, icon ) => { Shown.Add( text ); return DialogResult.OK; };
        }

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
