/*
 * Tells the user to install the update on the phone and wait for the restart. Next only moves to
 * the success screen u6 and does not check the phone.
 */
using System;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class Update5 : Screen
    {
        private Button btnNext;

        public Update5() : base("Install the update", "On your phone, choose Install now. The phone restarts while it updates; keep it connected and charged. Click Next when it has restarted.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Next", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Update5";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            MoveTo(MainForm.UPDATE_SUCCESSFUL, Program.form.u6);
        }
    }
}
