/*
 * Tells the user to download the update on the phone itself. The tool does no work on this screen,
 * and Next only moves to the install step u5.
 */
using System;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class Update4 : Screen
    {
        private Button btnNext;

        public Update4() : base("Download the update", "On your phone, open Settings > Software update and choose Download. Click Next when the download has finished.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Update4";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.UPDATING, Program.form.u5);
        }
    }
}
