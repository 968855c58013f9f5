// Stand-in for Windows' WMI (System.Management), which Mono does not implement.
// Win32_PnPEntity is read from the simulated phones: each subfolder of $SUA_PHONES (default
// "phones" in the working directory) is one device port, named by its friendly name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly string mName;

        internal ManagementObject(string name)
        {
            mName = name;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "Name" ? mName : null; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> mObjects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            mObjects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string mQuery;

        public ManagementObjectSearcher(string queryString)
        {
            mQuery = queryString;
        }

        /// <summary>
        /// The PnP entities whose Name matches the LIKE clause of the query (all when it has none).
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match like = Regex.Match(mQuery, @"Name\s+LIKE\s+'(?<p>[^']*)'", RegexOptions.IgnoreCase);
            string pattern = "^" + Regex.Escape(like.Success ? like.Groups["p"].Value : "%").Replace("%", ".*").Replace("_", ".") + "$";
            string phones = Environment.GetEnvironmentVariable("SUA_PHONES") ?? "phones";
            List<ManagementObject> objects = new List<ManagementObject>();
            if (Directory.Exists(phones))
            {
                foreach (string dir in Directory.GetDirectories(phones))
                {
                    string name = Path.GetFileName(dir);
                    if (Regex.IsMatch(name, pattern))
                    {
                        objects.Add(new ManagementObject(name));
                    }
                }
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }
}
