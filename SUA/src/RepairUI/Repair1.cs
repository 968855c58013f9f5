/*
 * Second repair step, a notice screen. Next moves the wizard to the WHAT_TO_DO index and shows
 * Program.form.r2 in place of this screen.
 */
using System;
using System.Windows.Forms;

namespace SUA.RepairUI
{
    public class Repair1 : Screen
    {
        private Button btnNext;

        public Repair1() : base("Google account", "After the repair, the phone asks for the Google account that was last used on it. Make sure you know its e-mail address and password.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Repair1";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.WHAT_TO_DO, Program.form.r2);
        }
    }
}
