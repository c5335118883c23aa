// Stand-in for the directory (LDAP) that the central server signs users in through: this machine's local groups.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CentralServer
{
    internal static class LocalDirectory
    {
        /// <summary>On Unix the groups in /etc/group, on Windows those that `net localgroup` lists.</summary>
        public static List<ExternalUserGroup> GetGroups()
        {
            IEnumerable<string> names = Environment.OSVersion.Platform == PlatformID.Unix
                ? File.ReadLines( "/etc/group" ).Select( x => x.Split( ':' )[0] )
                : NetLocalGroup();
            return names.Where( x => x.Length > 0 && !x.StartsWith( "#" ) ).Distinct().OrderBy( x => x, StringComparer.OrdinalIgnoreCase )
                        .Select( x => new ExternalUserGroup { Title = x } ).ToList();
        }

        private static IEnumerable<string> NetLocalGroup()
        {
            var info = new ProcessStartInfo( "net", "localgroup" ) { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
            using ( Process process = Process.Start( info ) )
                return process.StandardOutput.ReadToEnd().Split( '\n' ).Where( x => x.StartsWith( "*" ) ).Select( x => x.Substring( 1 ).Trim() ).ToList();
        }
    }
}
