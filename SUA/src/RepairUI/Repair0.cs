/*
 * First repair step, a notice screen. Next sets the step index to GOOGLE_ACCOUNT_INFO and, through
 * Screen.MoveTo, swaps Program.form.r1 into the status panel.
 */
using System;
using System.Windows.Forms;

namespace SUA.RepairUI
{
    public class Repair0 : Screen
    {
        private Button btnNext;

        public Repair0() : base("Before the repair", "The repair installs the phone's software again. Keep the phone connected and charged until it has finished.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Repair0";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.GOOGLE_ACCOUNT_INFO, Program.form.r1);
        }
    }
}
