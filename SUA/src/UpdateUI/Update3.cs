/*
 * Offers an available update, showing the phone's name and the new version; Next moves to the
 * download step u4.
 */
using System;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class Update3 : Screen
    {
        private Label labDevice;
        private Label labVersion;
        private Button btnNext;

        public Update3() : base("Ready to start", "New software is available for your phone. Click Next to get it.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labDevice = AddLabel("labDevice", 180);
            this.labVersion = AddLabel("labVersion", 210);
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Update3";
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // The labels are refilled whenever the screen gets or loses a parent, so values set on
            // MainForm before MoveTo appear when it is shown.
            base.OnParentChanged(e);
            MainForm.SetDeviceName(labDevice);
            labVersion.Text = "New software version: " + MainForm.mUpdateVersion;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.DOWNLOAD_UPDATE, Program.form.u4);
        }
    }
}
