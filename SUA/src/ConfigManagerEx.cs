/*
 * Exposes regex patterns for spotting flash image files, Qualcomm serial ports and search folders,
 * plus two tool location settings, as static properties over the inherited ReadConfigItem and
 * WriteConfigItem. Each getter reads its configuration key once, passing a built-in pattern
 * alongside the key. It keeps the result in a private static field so later reads skip the lookup.
 * Each setter hands the value to WriteConfigItem under the same key constant that its getter
 * reads.
 */
using MESUtils;

namespace SUA
{
    class ConfigManagerEx : ConfigManager
    {
        #region Pattern

        /// <summary>
        /// Key names under which each pattern is read and written; a property's getter and setter
        /// must use the same constant, or they address different items.
        /// </summary>
        private const string PTN_PROG_FIREHOSE = "PatternProgFirehose";
        private const string PTN_RAW_PROGRAM = "PatternRawProgram";
        private const string PTN_PATCH = "PatternPatch";
        private const string PTN_QUALCOM_DOWNLOAD_PORT = "PatternQualcomDownloadPort";
        private const string PTN_QUALCOM_DIAG_PORT = "PatternQualcomDiagPort";
        private const string PTN_SEARCH_PATH = "PatternSearchPath";

        /// <summary>
        /// Caches filled on first read, where null means not yet read; if a lookup returns null,
        /// the field stays null and the next access performs the lookup again.
        /// </summary>
        private static string _patternProgFirehose = null;
        private static string _patternRawProgram = null;
        private static string _patternPatch = null;
        private static string _patternQualcomDownloadPort = null;
        private static string _patternQualcomDiagPort = null;
        private static string _patternSearchPath = null;

        public static string PatternProgFirehose
        {
            get
            {
                if (_patternProgFirehose == null)
                {
                    // Example: "prog_emmc_firehose_8953.mbn" and "prog_emmc_firehose_8953_ddr.mbn"
                    // both match, since \S{0,5} takes up to five non-space characters between the
                    // four digits and ".mbn".
                    _patternProgFirehose = ReadConfigItem(PTN_PROG_FIREHOSE, "^prog_emmc_firehose_\\d{4}\\S{0,5}(\\.mbn)$");
                }
                return _patternProgFirehose;
            }
            set
            {
                WriteConfigItem(PTN_PROG_FIREHOSE, value);
            }
        }
        public static string PatternRawProgram
        {
            get
            {
                if(_patternRawProgram == null)
                {
                    // Example: "rawprogram_unsparse.xml" matches, because \S+ allows any run of
                    // non-space characters after the underscore.
                    _patternRawProgram = ReadConfigItem(PTN_RAW_PROGRAM, "^rawprogram_\\S+.xml$");
                }
                return _patternRawProgram;
            }
            set
            {
                WriteConfigItem(PTN_RAW_PROGRAM, value);
            }
        }
        public static string PatternPatch
        {
            get
            {
                if(_patternPatch == null)
                {
                    // Example: "patch0.xml" matches, because at least one non-space character must
                    // follow "patch".
                    _patternPatch = ReadConfigItem(PTN_PATCH, "^patch\\S+.xml$");
                }
                return _patternPatch;
            }
            set
            {
                WriteConfigItem(PTN_PATCH, value);
            }
        }
        public static string PatternQualcomDownloadPort
        {
            get
            {
                if (_patternQualcomDownloadPort == null)
                {
                    // Example: "Qualcomm HS-USB QDLoader 9008 (COM12)" matches, with exactly four
                    // letters or digits followed by a COM number of one to five digits in
                    // parentheses.
                    _patternQualcomDownloadPort = ReadConfigItem(PTN_QUALCOM_DOWNLOAD_PORT, "^Qualcomm\\sHS-USB\\sQDLoader\\s[A-Za-z0-9]{4}\\s\\(COM\\d{1,5}\\)$");
                }
                return _patternQualcomDownloadPort;
            }
            set
            {
                WriteConfigItem(PTN_QUALCOM_DOWNLOAD_PORT, value);
            }
        }
        public static string PatternQualcomDiagPort
        {
            get
            {
                if (_patternQualcomDiagPort == null)
                {
                    // Same shape as the download-port pattern but with "Diagnostics", e.g.
                    // "Qualcomm HS-USB Diagnostics 901D (COM7)".
                    _patternQualcomDiagPort = ReadConfigItem(PTN_QUALCOM_DIAG_PORT, "^Qualcomm\\sHS-USB\\sDiagnostics\\s[A-Za-z0-9]{4}\\s\\(COM\\d{1,5}\\)$");
                }
                return _patternQualcomDiagPort;
            }
            set
            {
                WriteConfigItem(PTN_QUALCOM_DIAG_PORT, value);
            }
        }
        public static string PatternSearchPath
        {
            get
            {
                if (_patternSearchPath == null)
                {
                    // The doubled escaping yields a regex matching one literal backslash, so a
                    // folder name must start with "galbelix_" after some separator, e.g.
                    // "D:\images\galbelix_v2".
                    _patternSearchPath = ReadConfigItem(PTN_SEARCH_PATH, "^.+\\\\galbelix_\\S+$");
                }
                return _patternSearchPath;
            }
            set
            {
                WriteConfigItem(PTN_SEARCH_PATH, value);
            }
		}
		#endregion

		#region Third Tool path


		private const string TOOL_REMOTE_URL = "ToolRemoteURL";
		private const string TOOL_LOCAL_PATH = "ToolLocalPath";

		/// <summary>
		/// Cached the same way as the pattern fields and filled lazily by the properties below.
		/// </summary>
		private static string _toolRemoteURL = null;
		private static string _toolLocalPath = null;

		public static string ToolRemoteURL
		{
			get
			{
				if (_toolRemoteURL == null)
				{
					_toolRemoteURL = ReadConfigItem(TOOL_REMOTE_URL, "");
				}
				return _toolRemoteURL;
			}
			set
			{
				WriteConfigItem(TOOL_REMOTE_URL, value);
			}
		}
		public static string ToolLocalPath
		{
			get
			{
				if (_toolLocalPath == null)
				{
					_toolLocalPath = ReadConfigItem(TOOL_LOCAL_PATH, "");
				}
				return _toolLocalPath;
			}
			set
			{
				WriteConfigItem(TOOL_LOCAL_PATH, value);
			}
		}
#endregion

	}

}
