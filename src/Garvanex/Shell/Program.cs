using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Data;
using Garvanex.Shell.Data;
using Garvanex.Shell.Views.MainView;

namespace Garvanex.Shell
{
    public static class Program
    {
        /// <summary>
        /// Starts the central server stand-in, signs in as its built-in administrator at the address that the
        /// ServerAddress setting names, and opens the main window.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );
            var host = new CentralServerHost();
            AdminSession session = host.SignIn( ConfigurationManager.AppSettings["ServerAddress"], SystemId.BuiltInAdministratorLogin, string.Empty );
            Globals.CurrentSession = new GarvanexConnection( session );
            ServerModelHelpers.RelationTypes = session.GetRelationTypes();
            ServerModelHelpers._resourcesPermissions = session.GetResourcesPermissions();
            User user = session.CurrentUser;
            var permissions = user.AdminPermissions.Union( session.GetInheritedPermissions( user.Id ).Keys.OfType<AdminPermissions>() ).ToList();
            Application.Run( new MainForm( permissions, Globals.Features ) );
            session.SignOut();
        }
    }
}
