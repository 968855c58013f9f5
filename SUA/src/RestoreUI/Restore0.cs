/*
 * Restore entry step. Its Next picture button starts with the disabled image, and
 * Program.form.EnableRightButtonOrNot is called whenever this screen is added to or removed from a
 * parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SUA.RestoreUI
{
    public class Restore0 : Screen
    {
        public PictureBox pbRight;

        public Restore0() : base("Restore your data", "Your phone was repaired. Keep it connected and click Next to put back the files you backed up.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pbRight = new PictureBox();
            // 
            // pbRight
            // 
            this.pbRight.Cursor = Cursors.Hand;
            this.pbRight.Image = Properties.Resources.btn_next_disable;
            this.pbRight.Location = new Point(600, 360);
            this.pbRight.Name = "pbRight";
            this.pbRight.Size = new Size(120, 40);
            this.pbRight.Click += new EventHandler(this.pbRight_Click);
            this.Controls.Add(this.pbRight);
            this.Name = "Restore0";
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Program.form.EnableRightButtonOrNot();
        }

        private void pbRight_Click(object sender, EventArgs e)
        {
            // The picture box takes clicks whatever image it shows, so the device count is checked
            // here. With no device, the not-found dialog appears and the step stays the same.
            if (Program.form.mConnectDevicesCount == 0)
            {
                Program.form.ShowDeviceNotFoundDialog();
                return;
            }
            MoveTo(MainForm.BEGIN_RESTORE, Program.form.rs1);
        }
    }
}
