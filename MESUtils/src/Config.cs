/*
 * Reads and writes single values in a text file of bracketed section headers and key=value lines,
 * matching section and key names regardless of case. Every call rereads the whole file and keeps
 * no state beyond the path, and WriteString rewrites the whole file on each change.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MESUtils
{
    /// <summary>
    /// INI file of "[section]" headers and "key=value" lines.
    /// </summary>
    public class Config
    {
        private readonly string mIniPath;

        public Config(string iniPath)
        {
            mIniPath = iniPath;
        }

        /// <summary>
        /// Returns the trimmed text after the first '=' of the first matching key inside a matching
        /// section, or defaultValue when the file, the section or the key is missing. For example,
        /// "[Main]" followed by " Port = COM3 " makes ReadString("main", "PORT", "") return "COM3".
        /// </summary>
        public string ReadString(string section, string key, string defaultValue)
        {
            if (!File.Exists(mIniPath))
            {
                return defaultValue;
            }
            // Stays null until the first header, so key lines above any header never match.
            string current = null;
            foreach (string raw in File.ReadAllLines(mIniPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (SameName(current, section) && line.Contains("=")
                    && SameName(line.Substring(0, line.IndexOf('=')).Trim(), key))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return defaultValue;
        }

        public void WriteString(string section, string key, string value)
        {
            List<string> lines = File.Exists(mIniPath) ? new List<string>(File.ReadAllLines(mIniPath)) : new List<string>();
            string current = null;
            // Index where a new key is inserted: just after the matching header or after its last
            // non-blank line, so trailing blank lines stay below the new key. -1 means the section
            // was not found.
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (SameName(current, section))
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (SameName(current, section))
                {
                    if (line.Contains("=") && SameName(line.Substring(0, line.IndexOf('=')).Trim(), key))
                    {
                        // Replaces the whole line, so the caller's spelling of the key is written
                        // and the old spacing is lost; only the first match is changed.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(mIniPath, lines);
                        return;
                    }
                    if (line.Length > 0)
                    {
                        sectionEnd = i + 1;
                    }
                }
            }
            // A missing section is appended at the end with the key under it; the file is created
            // if it did not exist.
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            // Example: for ["[A]", "x=1", "", "[B]"], WriteString("A", "y", "2") leaves sectionEnd
            // at 2 and gives ["[A]", "x=1", "y=2", "", "[B]"].
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(mIniPath, lines);
        }

        private static bool SameName(string a, string b)
        {
            // A null name, meaning no header has been seen yet, never matches.
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
