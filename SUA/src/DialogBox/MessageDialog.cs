/*
 * A fixed-size dialog showing a title, a wrapped message and an OK button that closes it, plus
 * subclasses that only supply preset titles and texts. DialogRepairUnsuccessful also adds a Try
 * again button, which closes the dialog and asks Program.form to run the repair again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SUA.DialogBox
{
    /// <summary>
    /// A message with an OK button; the dialogs of the wizard.
    /// </summary>
    public class MessageDialog : Form
    {
        public Label labErrorMessage;
        /// <summary>
        /// Protected so subclasses can relabel it, as DialogRepairUnsuccessful does with "Close".
        /// </summary>
        protected Button btnOK;

        public MessageDialog(string title, string message)
        {
            InitializeComponent();
            this.Text = title;
            this.labErrorMessage.Text = message;
        }

        private void InitializeComponent()
        {
            this.labErrorMessage = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // labErrorMessage
            // 
            this.labErrorMessage.Font = new Font("Microsoft YaHei UI", 10F);
            this.labErrorMessage.Location = new Point(30, 25);
            this.labErrorMessage.Name = "labErrorMessage";
            this.labErrorMessage.Size = new Size(440, 110);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(370, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(100, 30);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // MessageDialog
            // 
            this.ClientSize = new Size(500, 200);
            this.Controls.Add(this.labErrorMessage);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Closing is all OK does; no DialogResult is set here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }

    public class DialogHowToConnect : MessageDialog
    {
        public DialogHowToConnect() : base("How to connect?", "Switch the phone on and connect it to this computer with its USB cable. When the driver is installed, the phone appears as a Qualcomm HS-USB Diagnostics port and Next can be clicked.")
        {
        }
    }

    public class DialogDeviceNotFound : MessageDialog
    {
        public DialogDeviceNotFound() : base("Device not found", "No phone was found or chosen. Connect your phone, choose it and try again.")
        {
        }
    }

    public class DialogDownloadFail : MessageDialog
    {
        /// <summary>
        /// The message starts empty, so the label stays blank unless labErrorMessage.Text, which is
        /// public, is set afterwards.
        /// </summary>
        public DialogDownloadFail() : base("Download failed", "")
        {
        }
    }

    public class DialogWentWrong : MessageDialog
    {
        /// <summary>
        /// Same as DialogDownloadFail: an empty message until labErrorMessage.Text is set.
        /// </summary>
        public DialogWentWrong() : base("Something went wrong", "")
        {
        }
    }

    public class DialogNoNetwork : MessageDialog
    {
        public DialogNoNetwork() : base("No network", "This computer is not connected to the internet. Connect it and try again.")
        {
        }
    }

    public class DialogNotEnoughSpace : MessageDialog
    {
        public DialogNotEnoughSpace() : base("Not enough space", "There is not enough free disk space for the repair software. Free some space and try again.")
        {
        }
    }

    public class DialogUnableToBackup : MessageDialog
    {
        public DialogUnableToBackup() : base("Unable to back up", "Sorry, we weren't able to back up the files on your phone. Check that it is connected and try again.")
        {
        }
    }

    public class DialogErrorMode : MessageDialog
    {
        public DialogErrorMode() : base("Phone in download mode", "Your phone is in download mode. Disconnect it, switch it off and on again, then connect it.")
        {
        }
    }

    public class DialogRepairUnsuccessful : MessageDialog
    {
        private Button btnTryAgain;

        public DialogRepairUnsuccessful() : base("Repair unsuccessful", GlobalConstString.ERROR_REPAIR_MESSAGE_EMAIL)
        {
            this.btnTryAgain = new Button();
            // At x 250 with width 100 it ends 20 pixels left of OK at x 370, inside the 500-wide
            // client area.
            this.btnTryAgain.Location = new Point(250, 150);
            this.btnTryAgain.Name = "btnTryAgain";
            this.btnTryAgain.Size = new Size(100, 30);
            this.btnTryAgain.Text = "Try again";
            this.btnTryAgain.Click += new EventHandler(this.btnTryAgain_Click);
            this.Controls.Add(this.btnTryAgain);
            this.btnOK.Text = "Close";
        }

        private void btnTryAgain_Click(object sender, EventArgs e)
        {
            // Closes this dialog first, then hands control to ReRepair.
            Close();
            Program.form.ReRepair();
        }
    }
}
