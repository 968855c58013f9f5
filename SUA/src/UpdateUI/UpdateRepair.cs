/*
 * Offers to reinstall the phone's current software when no newer one exists. Next moves to the
 * repair download screen r3 and then starts the download.
 */
using System;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class UpdateRepair : Screen
    {
        private Label labDevice;
        private Label labVersion;
        private Button btnNext;
        private Timer tmRefresh;

        public UpdateRepair() : base("Software repair", "There is no newer software for your phone. You can repair it by installing its software again.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labDevice = AddLabel("labDevice", 180);
            this.labVersion = AddLabel("labVersion", 210);
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            // 
            // tmRefresh: the repair version arrives while this screen is shown.
            // 
            this.tmRefresh = new Timer();
            this.tmRefresh.Interval = 500;
            this.tmRefresh.Tick += new EventHandler(this.tmRefresh_Tick);
            this.tmRefresh.Start();
            this.Name = "UpdateRepair";
        }

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // The timer started in the constructor runs every 500 ms while the screen exists, so a
            // repair version that MainForm sets after the screen is built still appears.
            MainForm.SetDeviceName(labDevice);
            labVersion.Text = "Repair software version: " + MainForm.mRepairVersion;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.DOWNLOADING_REPAIR, Program.form.r3);
            Program.form.DownloadThread();
        }
    }
}
