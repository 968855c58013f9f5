/*
 * Restore confirmation step. Restore moves to the RESTORING index with Program.form.rs2 shown,
 * then calls Program.form.RestoreThread.
 */
using System;
using System.Windows.Forms;

namespace SUA.RestoreUI
{
    public class Restore1 : Screen
    {
        private Button btnNext;

        public Restore1() : base("Begin restore", "Click Restore to copy the files you backed up back to your phone.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Restore", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Restore1";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.RESTORING, Program.form.rs2);
            Program.form.RestoreThread();
        }
    }
}
