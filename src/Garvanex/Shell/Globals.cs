using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using CentralServer;
using Garvanex.Data;

namespace Garvanex.Shell
{
    /// <summary>
    /// The program's session and what comes with it.
    /// </summary>
    public static class Globals
    {
        private static GarvanexConnection _currentSession;

        /// <summary>Setting it reads the licensed features from the session's server.</summary>
        public static GarvanexConnection CurrentSession
        {
            get { return _currentSession; }
            set
            {
                _currentSession = value;
                Features = value == null
                    ? new Feature[0]
                    : value.DataManager.Do(x => x.GetLicensedFeatures()).Select(x => (Feature)x).ToArray();
            }
        }

        /// <summary>The features of the server's licence (read-only).</summary>
        public static ICollection<Feature> Features { get; private set; } = new Feature[0];

        public static FormatterSet Formatters { get; } = new FormatterSet();

        public static IDictionary<string, Image> BitmapCache { get; } = new Dictionary<string, Image>();

        public class FormatterSet
        {
            /// <summary>Formats a resource id as that resource's title; an id the server lacks as itself.</summary>
            public ICustomFormatter ResourceDisplayNameFormatter { get; } = new ResourceTitleFormatter();
        }

        private class ResourceTitleFormatter : ICustomFormatter
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg is int && CurrentSession != null)
                {
                    var request = new ObjectRequestEx();
                    request.Ids.Add((int)arg);
                    var resource = CurrentSession.DataManager.Do(x => x.GetObjects(request)).GetCsObjects<IResource>().FirstOrDefault();
                    if (resource != null)
                        return resource.Title;
                }
                return Convert.ToString(arg, CultureInfo.CurrentCulture);
            }
        }
    }
}
