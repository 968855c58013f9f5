using System;
using System.IO;

namespace MESUtils
{
    /// <summary>
    /// Settings of a tool, in section "Config" of Config.ini beside the executable.
    /// </summary>
    public class ConfigManager
    {
        private const string SECTION_NAME = "Config";
        private static readonly Config sConfig = new Config(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini"));

        public static string ReadConfigItem(string key, string defaultValue)
        {
            return sConfig.ReadString(SECTION_NAME, key, defaultValue);
        }

        public static void WriteConfigItem(string key, string value)
        {
            sConfig.WriteString(SECTION_NAME, key, value);
        }
    }
}
