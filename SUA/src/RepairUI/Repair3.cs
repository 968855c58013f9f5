/*
 * Download step with a white 650-pixel track, panel1, holding a green label that starts zero
 * pixels wide; both are public, so the green width can be set from outside.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SUA.RepairUI
{
    public class Repair3 : Screen
    {
        public Panel panel1;
        public Label labGreen;

        public Repair3() : base("Downloading the repair software", "Please wait while the repair software is downloaded.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.labGreen = new Label();
            this.panel1.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.labGreen);
            this.panel1.Location = new Point(60, 200);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(650, 20);
            // 
            // labGreen
            // 
            this.labGreen.BackColor = Color.FromArgb(76, 175, 80);
            this.labGreen.Location = new Point(0, 0);
            this.labGreen.Name = "labGreen";
            this.labGreen.Size = new Size(0, 20);
            this.Controls.Add(this.panel1);
            this.Name = "Repair3";
            this.panel1.ResumeLayout(false);
        }
    }
}
