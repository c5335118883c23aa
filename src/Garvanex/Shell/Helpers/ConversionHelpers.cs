using System;

namespace Garvanex.Shell.Helpers
{
    /// <summary>
    /// The server keeps times of day in UTC, as OLE Automation dates; the console shows them in local time. The
    /// current UTC offset is used whatever the date, so that a time of day keeps its meaning.
    /// </summary>
    public static class ConversionHelpers
    {
        public static DateTime FromAODate( double oaDate )
        {
            return DateTime.FromOADate( oaDate );
        }

        /// <summary>
        /// The time of day of an OLE Automation date (its fraction; before 30 Dec 1899 the fraction is negative).
        /// </summary>
        public static double GetFractionalPart( double oaDate )
        {
            return Math.Abs( oaDate % 1 );
        }

        public static DateTime FromServerToUiTime( DateTime time )
        {
            return time + TimeZoneInfo.Local.GetUtcOffset( DateTime.Now );
        }

        public static DateTime FromUiToServerTime( DateTime time )
        {
            return time - TimeZoneInfo.Local.GetUtcOffset( DateTime.Now );
        }
    }
}
