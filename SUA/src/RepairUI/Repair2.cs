/*
 * Branch before repairing: Back up first moves to the BACK_UP step, and Repair now moves to the
 * REPAIRING step and starts the repair.
 */
using System;
using System.Windows.Forms;

namespace SUA.RepairUI
{
    public class Repair2 : Screen
    {
        private Button btnBackup;
        private Button btnRepair;

        public Repair2() : base("What would you like to do?", "The repair deletes the files on your phone. Back them up first to restore them after the repair.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnBackup = AddButton("btnBackup", "Back up first", 450, new EventHandler(this.btnBackup_Click));
            this.btnRepair = AddButton("btnRepair", "Repair now", 600, new EventHandler(this.btnRepair_Click));
            this.Name = "Repair2";
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.BACK_UP, Program.form.b0);
        }

        private void btnRepair_Click(object sender, EventArgs e)
        {
            // The screen is swapped before RepairThread is called, so the repairing step is
            // already in the panel when the repair starts.
            MoveTo(MainForm.REPAIRING, Program.form.r4);
            Program.form.RepairThread();
        }
    }
}
