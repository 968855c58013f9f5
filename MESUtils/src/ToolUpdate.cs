/*
 * Decides whether a newer build of a named tool has been published. It loads the XML document at
 * the ToolRemoteURL config item and compares the Version under the Tool element with this Name
 * against the file version of the executable at mExePath.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace MESUtils
{
    /// <summary>
    /// Compares the version of a tool on the update server (item ToolRemoteURL of Config.ini)
    /// with the FileVersion of the running executable.
    /// </summary>
    public class ToolUpdate
    {
        private readonly string mExePath;
        private readonly string mToolName;

        public ToolUpdate(string exePath, string toolName)
        {
            mExePath = exePath;
            mToolName = toolName;
        }

        public bool IsUpdate
        {
            get
            {
                string url = ConfigManager.ReadConfigItem("ToolRemoteURL", "");
                if (url == "")
                {
                    return false;
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(url);
                // Expects /Software/Tool[@Name=...]/Version; a tool missing from the list reports
                // no update.
                XmlNode node = xmlDoc.SelectSingleNode("/Software/Tool[@Name='" + mToolName + "']/Version");
                if (node == null)
                {
                    return false;
                }
                Version local = new Version(FileVersionInfo.GetVersionInfo(mExePath).FileVersion);
                // System.Version compares part by part as numbers, so a remote "1.2.10" is newer
                // than a local "1.2.9". A string that isn't a dotted version makes the constructor
                // throw, and Load failures also propagate out of this getter.
                return new Version(node.InnerText.Trim()) > local;
            }
        }
    }
}
