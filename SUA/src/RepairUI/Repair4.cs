/*
 * Repair step screen and the routine that flashes the phone. Repair scans the subfolders of
 * Program.form.mRepairPath and takes the first one whose path matches
 * ConfigManagerEx.PatternSearchPath. It finds that folder's programmer, rawprogram and patch files
 * by pattern and passes them to QMSLWrapper2.FirehoseDownload over the COM port in MainForm.mPort.
 */
using System.IO;
using MESUtils;
using SUA.HelperClass;

namespace SUA.RepairUI
{
    public class Repair4 : Screen
    {
        public Repair4() : base("Repairing", "Please wait while your phone is repaired. Don't disconnect it.")
        {
            this.Name = "Repair4";
        }

        /// <summary>
        /// Flashes the phone on mPort with the unpacked repair package in mRepairPath.
        /// </summary>
        public bool Repair()
        {
            string repairPath = Program.form.mRepairPath;
            foreach (string dir in Directory.GetDirectories(repairPath))
            {
                // The path tested is rebuilt from repairPath, a backslash and the folder name;
                // folders that don't match are skipped.
                if (!RegExprUtils.IsMatch(ConfigManagerEx.PatternSearchPath, repairPath + "\\" + Path.GetFileName(dir)))
                {
                    continue;
                }
                string programmer = FindFile(dir, ConfigManagerEx.PatternProgFirehose);
                string rawprogram = FindFile(dir, ConfigManagerEx.PatternRawProgram);
                string patch = FindFile(dir, ConfigManagerEx.PatternPatch);
                Log.I(Log.LogInfo() + "Repair files: " + programmer + ", " + rawprogram + ", " + patch);
                // The first matching folder decides the result: if any of the three files is
                // missing, the repair fails without trying later folders.
                if (programmer == null || rawprogram == null || patch == null)
                {
                    return false;
                }
                string com = RegExprUtils.MatchNameGroup(@"\(COM(?<name>\d{1,5})\)", MainForm.mPort);
                try
                {
                    // FirehoseDownload runs only when ConnectServer returned true.
                    // DisconnectServer in finally runs either way, even when the port number fails
                    // to parse.
                    return QMSLWrapper2.ConnectServer(int.Parse(com))
                        && QMSLWrapper2.FirehoseDownload(programmer, rawprogram, patch);
                }
                finally
                {
                    QMSLWrapper2.DisconnectServer();
                }
            }
            // Reached only when no subfolder matched the search pattern.
            Log.I(Log.LogInfo() + GlobalConstString.REPAIR_FAIL_WRONG_SOFTWARE_PATH);
            return false;
        }

        private static string FindFile(string dir, string pattern)
        {
            // Returns the first file, in the order Directory.GetFiles lists them, whose name alone
            // matches the pattern, or null when none does.
            foreach (string file in Directory.GetFiles(dir))
            {
                if (RegExprUtils.IsMatch(pattern, Path.GetFileName(file)))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
