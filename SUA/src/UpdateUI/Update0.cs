/*
 * Welcome step with a Next picture button and a How to connect link that opens Program.form's help
 * dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MESUtils;

namespace SUA.UpdateUI
{
    public class Update0 : Screen
    {
        public PictureBox pbRight;
        private LinkLabel llHowToConnect;

        public Update0() : base("Welcome", "Connect your phone to this computer with its USB cable and switch it on. Click Next when it is found.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pbRight = new PictureBox();
            this.llHowToConnect = new LinkLabel();
            // 
            // pbRight
            // 
            this.pbRight.Cursor = Cursors.Hand;
            this.pbRight.Image = Properties.Resources.btn_next_disable;
            this.pbRight.Location = new Point(600, 360);
            this.pbRight.Name = "pbRight";
            this.pbRight.Size = new Size(120, 40);
            this.pbRight.Click += new EventHandler(this.pbRight_Click);
            // 
            // llHowToConnect
            // 
            this.llHowToConnect.Location = new Point(60, 170);
            this.llHowToConnect.Name = "llHowToConnect";
            this.llHowToConnect.Size = new Size(200, 25);
            this.llHowToConnect.Text = "How to connect?";
            this.llHowToConnect.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llHowToConnect_LinkClicked);
            this.Controls.Add(this.pbRight);
            this.Controls.Add(this.llHowToConnect);
            this.Name = "Update0";
        }

        private void llHowToConnect_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.form.ShowHowToConnectDialog();
        }

        private void pbRight_Click(object sender, EventArgs e)
        {
            MainForm form = Program.form;
            // Any port matching ConfigManagerEx's download-port pattern stops here with the
            // error-mode dialog, before the device count is looked at.
            foreach (string port in form.mDevicesInfo)
            {
                if (RegExprUtils.IsMatch(ConfigManagerEx.PatternQualcomDownloadPort, port))
                {
                    form.ShowErrorModeDialog();
                    return;
                }
            }
            // More than one device goes through form.u1 and the WHICH_DEVICES index. A count of 0
            // or 1 goes straight to CHECK_FOR_UPDATE and calls CheckForFotaUpdate(0).
            if (form.mConnectDevicesCount > 1)
            {
                form.u1.ShowDevices();
                MoveTo(MainForm.WHICH_DEVICES, form.u1);
            }
            else
            {
                MoveTo(MainForm.CHECK_FOR_UPDATE, form.u2);
                form.CheckForFotaUpdate(0);
            }
        }
    }
}
