/*
 * Restoring step screen and the routine that writes each file saved in BACK_UP_DIR back to the
 * phone's EFS root. It goes through QMSLWrapper2, on the COM port parsed from MainForm.mPort.
 */
using System.IO;
using MESUtils;
using SUA.HelperClass;

namespace SUA.RestoreUI
{
    public class Restore2 : Screen
    {
        public Restore2() : base("Restoring", "Please wait while your files are put back on your phone.")
        {
            this.Name = "Restore2";
        }

        /// <summary>
        /// Writes every file of BACK_UP_DIR into the EFS root of the phone on mPort.
        /// </summary>
        public bool RestoreUserData()
        {
            string com = RegExprUtils.MatchNameGroup(@"\(COM(?<name>\d{1,5})\)", MainForm.mPort);
            try
            {
                if (!QMSLWrapper2.ConnectServer(int.Parse(com)))
                {
                    return false;
                }
                // Only files directly inside BACK_UP_DIR are sent, each to "/" plus its name, and
                // the first failed write stops the restore. A missing folder makes GetFiles throw,
                // and finally still calls DisconnectServer.
                foreach (string file in Directory.GetFiles(GlobalConstString.BACK_UP_DIR))
                {
                    Log.I(Log.LogInfo() + "Restore " + Path.GetFileName(file));
                    if (!QMSLWrapper2.EfsWriteFile(file, "/" + Path.GetFileName(file)))
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                QMSLWrapper2.DisconnectServer();
            }
        }
    }
}
