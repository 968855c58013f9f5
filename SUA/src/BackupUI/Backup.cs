/*
 * Wizard step that starts the backup and holds the routine that copies the phone's files to this
 * computer. The button only calls Program.form.BackupThread. BackupUserData talks to the phone
 * through QMSLWrapper2 on the COM port named in MainForm.mPort.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MESUtils;
using SUA.HelperClass;

namespace SUA.BackupUI
{
    public class Backup : Screen
    {
        private Button btnBackup;

        public Backup() : base("Back up your data", "Click Back up to copy the files on your phone to this computer. The repair starts when they are saved.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnBackup = AddButton("btnBackup", "Back up", 600, new EventHandler(this.btnBackup_Click));
            this.Name = "Backup";
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            Program.form.BackupThread();
        }

        /// <summary>
        /// Copies every file of the EFS root of the phone on mPort into BACK_UP_DIR.
        /// </summary>
        public bool BackupUserData()
        {
            // The named group takes the 1 to 5 digits after "(COM", so a port text containing
            // "(COM7)" gives "7".
            string com = RegExprUtils.MatchNameGroup(@"\(COM(?<name>\d{1,5})\)", MainForm.mPort);
            try
            {
                // int.Parse is inside the try, so DisconnectServer in finally runs even when the
                // port text holds no number or the connection fails.
                if (!QMSLWrapper2.ConnectServer(int.Parse(com)))
                {
                    return false;
                }
                Directory.CreateDirectory(GlobalConstString.BACK_UP_DIR);
                foreach (string name in QMSLWrapper2.EfsDirectory("/"))
                {
                    Log.I(Log.LogInfo() + "Back up " + name);
                    // The local path is BACK_UP_DIR and the name joined with nothing between them,
                    // so BACK_UP_DIR needs a trailing separator. The first failed read stops the
                    // backup and leaves the files copied so far.
                    if (!QMSLWrapper2.EfsReadFile("/" + name, GlobalConstString.BACK_UP_DIR + name))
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
