/*
 * Lets the user pick one of several connected phones. ShowDevices fills the list from
 * Program.form.mDevicesInfo, adding each phone's software version. Next stores the chosen entry in
 * MainForm.mPort, moves to the checking screen u2 and only then starts the update check for that
 * index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class Update1 : Screen
    {
        private ListBox lbDevices;
        private Button btnNext;

        public Update1() : base("Which device?", "Several phones are connected. Choose the one to check, then click Next.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lbDevices = new ListBox();
            // 
            // lbDevices
            // 
            this.lbDevices.Font = new Font("Microsoft YaHei UI", 10F);
            this.lbDevices.Location = new Point(60, 170);
            this.lbDevices.Name = "lbDevices";
            this.lbDevices.Size = new Size(650, 160);
            this.Controls.Add(this.lbDevices);
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Update1";
        }

        /// <summary>
        /// Lists the connected phones with their software versions.
        /// </summary>
        public void ShowDevices()
        {
            lbDevices.Items.Clear();
            for (int i = 0; i < Program.form.mDevicesInfo.Count; i++)
            {
                string com;
                string version = Program.form.GetSoftwareVersion(i, out com);
                lbDevices.Items.Add(Program.form.mDevicesInfo[i] + "    " + version);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Rows are added in mDevicesInfo order, so SelectedIndex is also the device index. It
            // is -1 when no row is chosen; that case shows the not-found dialog and keeps this
            // screen.
            int i = lbDevices.SelectedIndex;
            if (i < 0)
            {
                Program.form.ShowDeviceNotFoundDialog();
                return;
            }
            MainForm.mPort = Program.form.mDevicesInfo[i];
            MoveTo(MainForm.CHECK_FOR_UPDATE, Program.form.u2);
            Program.form.CheckForFotaUpdate(i);
        }
    }
}
