/*
 * Installs a driver package by passing an INF path to the Windows setupapi function
 * SetupCopyOEMInf, which copies the INF into the system's INF store. PreInstallDriver makes the
 * call and reads the Win32 error right after it. It then logs the boolean result and turns a
 * failure into an error string holding the code and its system message.
 */
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace SUA
{
    public class DriverInstall
    {
        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error report why the call failed;
        /// CharSet.Auto selects the Unicode form of the function on current Windows.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupCopyOEMInf", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetupCopyOEMInf(
            string SourceInfFileName,
            string OEMSourceMediaLocation,
            OemSourceMediaType OEMSourceMediaType,
            OemCopyStyle CopyStyle,
            StringBuilder DestinationInfFileName,
            int DestinationInfFileNameSize,
            ref int RequiredSize,
            string DestinationInfFileNameComponent);

        //OEMSourceMediaType refers to the Device Install's Source Media Subtypes.
        internal enum OemSourceMediaType
        {
            SPOST_NONE = 0,
            /// <summary>
            /// Passed by PreInstallDriver, so the source location is treated as a directory path.
            /// </summary>
            SPOST_PATH = 1,  //Source represents a directory path containing all media for the install.
            SPOST_URL = 2,
            SPOST_MAX = 3,
        }

        //OEMCopyStyle refers to the copy styles used by calls to the Device Install API.
        internal enum OemCopyStyle
        {
            SP_COPY_DELETESOURCE = 0x0000001,
            SP_COPY_REPLACEONLY = 0x0000002,
            SP_COPY_NEWER = 0x0000004,
            /// <summary>
            /// Shares the value 4 with SP_COPY_NEWER, so both names select the same flag.
            /// </summary>
            SP_COPY_NEWER_OR_SAME = 0x0000004,
            SP_COPY_NOOVERWRITE = 0x0000008,
            SP_COPY_NODECOMP = 0x0000010,
            SP_COPY_LANGUAGEAWARE = 0x0000020,
            SP_COPY_SOURCE_ABSOLUTE = 0x0000040,
            SP_COPY_SOURCEPATH_ABSOLUTE = 0x0000080,
            SP_COPY_IN_USE_NEEDS_REBOOT = 0x0000100,
            SP_COPY_FORCE_IN_USE = 0x0000200,
            SP_COPY_NOSKIP = 0x0000400,
            SP_FLAG_CABINETCONTINUATION = 0x0000800,
            SP_COPY_FORCE_NOOVERWRITE = 0x0001000,
            SP_COPY_FORCE_NEWER = 0x0002000,
            SP_COPY_WARNIFSKIP = 0x0004000,
            SP_COPY_NOBROWSE = 0x0008000,
            SP_COPY_NEWER_ONLY = 0x0010000,
            SP_COPY_SOURCE_SIS_MASTER = 0x0020000,
            SP_COPY_OEMINF_CATALOG_ONLY = 0x0040000,
            SP_COPY_REPLACE_BOOT_FILE = 0x0080000,
            SP_COPY_NOPRUNE = 0x0100000, // Don't prune shell from cabbed OEM INFs that we copy.
        }
        //end of OemCopyStyle

        /// <summary>
        /// Install driver.
        /// </summary>
        /// <param name="infPathPreDriver"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool PreInstallDriver(string infPathPreDriver, out string errorMessage)
        {
            errorMessage = "";
            // 260 characters is the classic Windows path length limit, used here as the capacity
            // for the destination INF name.
            const int bufferSize = 260;
            StringBuilder sb = new StringBuilder(bufferSize);

            int required = 0;
            const OemCopyStyle style = OemCopyStyle.SP_COPY_NEWER;

            bool ret = DriverInstall.SetupCopyOEMInf(
              infPathPreDriver,
              "",
             OemSourceMediaType.SPOST_PATH,
              style,
              sb,
              sb.Capacity,
              ref required,
              null);
             // Read straight after the native call and before logging, so no other call can
             // overwrite the thread's last error. The code is also read on success but is only
             // reported when ret is false.
             int errorCode = Marshal.GetLastWin32Error();
             string message = new Win32Exception(errorCode).Message;

            SUA.HelperClass.Log.I("Driver install result: " + ret);
            // On failure errorMessage reads, for example, "Driver install failed(ErrorCode: 2,
            // ErrorMessage: The system cannot find the file specified..)", where the doubled
            // period comes from the system message plus the literal.
            if (ret == false)
            {
                errorMessage = "Driver install failed(ErrorCode: " + errorCode + ", ErrorMessage: " + message + ".)";
                SUA.HelperClass.Log.I("Driver install fail message: " + errorMessage);
                return false;
            }
            return true;
        }
    }
}
