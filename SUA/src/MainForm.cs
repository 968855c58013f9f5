/*
 * A borderless wizard window that helps a user update or repair a connected phone. It watches
 * serial ports for matching devices, reads the device's software version over a diagnostic
 * connection, and fetches an XML catalog to decide between an update and a repair. It then
 * downloads and unpacks a repair package and runs backup, repair and restore. Screens are user
 * controls swapped in and out of plStatus, and mCurrentIndex holds the current step constant.
 * Background threads share the static fields and reach the UI by re-invoking their method on the
 * form's thread.
 */
namespace SUA
{
    using MESUtils;
    using SUA.BackupUI;
    using SUA.DialogBox;
    using SUA.HelperClass;
    using SUA.RepairUI;
    using SUA.RestoreUI;
    using SUA.UpdateUI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    public class MainForm : Form
    {
        /// <summary>
        /// Captured once when the form is built; DownloadThread both downloads the package into
        /// this folder and unpacks it there.
        /// </summary>
        public string mRepairPath = Environment.CurrentDirectory;
        /// <summary>
        /// Each screen is created once and reused, so a screen keeps its state when the wizard
        /// removes it from plStatus and adds it back later.
        /// </summary>
        public SUA.UpdateUI.Update0 u0 = new SUA.UpdateUI.Update0();
        public SUA.UpdateUI.Update1 u1 = new SUA.UpdateUI.Update1();
        public SUA.UpdateUI.Update2 u2 = new SUA.UpdateUI.Update2();
        public SUA.UpdateUI.Update3 u3 = new SUA.UpdateUI.Update3();
        public SUA.UpdateUI.Update4 u4 = new SUA.UpdateUI.Update4();
        public SUA.UpdateUI.Update5 u5 = new SUA.UpdateUI.Update5();
        public SUA.UpdateUI.Update6 u6 = new SUA.UpdateUI.Update6();
        public SUA.UpdateUI.UpdateRepair ur = new SUA.UpdateUI.UpdateRepair();
        public SUA.RepairUI.Repair0 r0 = new SUA.RepairUI.Repair0();
        public SUA.RepairUI.Repair1 r1 = new SUA.RepairUI.Repair1();
        public SUA.RepairUI.Repair2 r2 = new SUA.RepairUI.Repair2();
        public SUA.RepairUI.Repair3 r3 = new SUA.RepairUI.Repair3();
        public SUA.RepairUI.Repair4 r4 = new SUA.RepairUI.Repair4();
        public SUA.RepairUI.Repair5 r5 = new SUA.RepairUI.Repair5();
        public SUA.BackupUI.Backup b0 = new SUA.BackupUI.Backup();
        public SUA.RestoreUI.Restore0 rs0 = new SUA.RestoreUI.Restore0();
        public SUA.RestoreUI.Restore1 rs1 = new SUA.RestoreUI.Restore1();
        public SUA.RestoreUI.Restore2 rs2 = new SUA.RestoreUI.Restore2();
        public SUA.RestoreUI.Restore3 rs3 = new SUA.RestoreUI.Restore3();
        /// <summary>
        /// Port changes arrive in MPortDetector_OnPortChanged, which filters them and passes the
        /// list to the UI thread through ThreadUtils.SafeExecute.
        /// </summary>
        public WMIPortDetector mPortDetector = new WMIPortDetector();
        /// <summary>
        /// Number of matching ports in the last report. mDevicesInfo is replaced only when that
        /// list is non-empty, so after every device leaves it still holds the old entries while the
        /// count is 0.
        /// </summary>
        public int mConnectDevicesCount = 0;
        public List<string> mDevicesInfo = new List<string>();
        public Dictionary<string, string> mDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Holds one of the step constants below and starts at WELCOME (0); EnableRightButton,
        /// DisableRightButton, UpdateDeviceList and ChangeUI all branch on it.
        /// </summary>
        public int mCurrentIndex = 0;
        /// <summary>
        /// These static fields are written by background threads and read by later steps. A version
        /// is split on '_': for "F100_R012", the prefix is "F100" and the number is 12.
        /// </summary>
        public static string mSoftwareVersion;
        public static string mDeviceName;
        public static string mPort;
        public static string mUpdateVersion;
        public static string mUpdateUrl;
        public static string mRepairVersion;
        public static string mRepairUrl;
        /// <summary>
        /// Last segment of mRepairUrl, e.g. ".../pkg/F100_R012.zip" gives "F100_R012.zip".
        /// FileDownload and DownloadThread use it as the local file name, so it must be set before
        /// a download starts.
        /// </summary>
        public static string REPAIR_NAME_INCLUDE_EXTENSION;
        /// <summary>
        /// Starts at 1, and RepairThread raises it before each attempt. A first repair makes it 2,
        /// one ReRepair retry makes it 3, and a further ReRepair shows the unsuccessful dialog
        /// instead of repairing.
        /// </summary>
        private int mCurrentRepairTime = 1;
        /// <summary>
        /// Set only by a successful BackupThread. After a repair, ChangeUI reads it to decide
        /// between the restore tips and the success screen.
        /// </summary>
        private bool mIsBackUp = false;
        private Process mProcess;
        public const int WELCOME = 0;
        public const int WHICH_DEVICES = 1;
        public const int CHECK_FOR_UPDATE = 2;
        public const int READY_TO_START = 3;
        public const int DOWNLOAD_UPDATE = 4;
        public const int UPDATING = 5;
        public const int UPDATE_SUCCESSFUL = 6;
        public const int SOFTWARE_REPAIR = 7;
        public const int REPAIR_STEP_TIPS = 8;
        public const int GOOGLE_ACCOUNT_INFO = 9;
        public const int WHAT_TO_DO = 10;
        public const int DOWNLOADING_REPAIR = 11;
        public const int REPAIRING = 12;
        public const int REPAIR_SUCCESSFUL = 13;
        public const int BACK_UP = 14;
        public const int RESTORE_TIPS = 15;
        public const int BEGIN_RESTORE = 16;
        public const int RESTORING = 17;
        public const int RESTORE_SUCCESSFUL = 18;
        /// <summary>
        /// Cursor position inside plMove at mouse-down, kept so dragging moves the window without
        /// the grabbed point jumping.
        /// </summary>
        private Point mousePoint = new Point();
        private IContainer components = null;
        public Panel plStatus;
        private Panel plMove;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;

        /// <summary>
        /// CheckForUpdate runs in the constructor, before Load. If a newer tool is reported, the
        /// process exits before any screen is shown or the port detector starts.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            ConfigManagerEx.ToolLocalPath = Environment.CurrentDirectory;
            mProcess = Process.GetCurrentProcess();
            CheckForUpdate();
        }

        /// <summary>
        /// ToolUpdate is asked whether this executable needs updating. If it does, the updater
        /// executable beside it is launched and the process exits. A failure inside the check is
        /// logged and shown, and the tool carries on.
        /// </summary>
        public void CheckForUpdate()
        {
            Log.I("-------------------- START RUN --------------------");
            ToolUpdate toolUpdate = new ToolUpdate(Application.ExecutablePath, "SUA");
            try
            {
                bool IsUpdate = toolUpdate.IsUpdate;
                Log.I("Need update: " + IsUpdate.ToString());
                if (IsUpdate)
                {
                    string file = Application.StartupPath + "\\" + "SUAAutoUpdate" + ".exe";
                    try
                    {
                        Process.Start(file);
                    }
                    catch (Exception ex)
                    {
                        Log.E(ex);
                        this.ShowWentWrongDialog("Dalradex Software Upgrade Assistant update failed." + ex.Message);
                    }
                    // Exit also runs when launching the updater failed, so an update that was
                    // found never leaves this tool running.
                    Environment.Exit(Environment.ExitCode);
                }
            }
            catch (Exception e)
            {
                Log.E(e);
                this.ShowWentWrongDialog(e.Message + "Sorry, we weren't able to repair your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
            }
        }

        /// <summary>
        /// Shows the welcome screen with Next disabled until a device appears, pre-installs the
        /// serial driver and deletes a leftover updater file. The port handler is attached before
        /// Start so that every report from the started detector reaches it.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            u1.Location = new Point(0, 0);
            this.plStatus.Controls.Add(u0);
            u0.pbRight.Enabled = false;
            // The discarded out value means driver installation problems do not stop startup.
            DriverInstall.PreInstallDriver(Environment.CurrentDirectory + "\\" + "Signed_driver" + "\\" + "qcser.inf", out _);
            string updateFile = Environment.CurrentDirectory + "\\" + "ToolAutoUpdate.exe";
            if (File.Exists(updateFile))
            {
                File.Delete(updateFile);
            }
            mPortDetector.OnPortChanged += new WMIPortDetector.OnPortChangedHandler(MPortDetector_OnPortChanged);
            mPortDetector.Start();
        }

        /// <summary>
        /// Keeps only ports whose names match the configured diagnostic or download patterns; all
        /// other ports are ignored.
        /// </summary>
        private void MPortDetector_OnPortChanged(string[] ports)
        {
            List<string> list = new List<string>();
            foreach (string port in ports)
            {
                if (RegExprUtils.IsMatch(ConfigManagerEx.PatternQualcomDiagPort, port)
                    || RegExprUtils.IsMatch(ConfigManagerEx.PatternQualcomDownloadPort, port))
                {
                    list.Add(port);
                }
            }
            ThreadUtils.SafeExecute<List<string>>(this, new Action<List<string>>(UpdateDeviceList), list);
        }

        /// <summary>
        /// Runs on the UI thread. mPort is set only when exactly one device is present; with two or
        /// more, it keeps its previous value.
        /// </summary>
        private void UpdateDeviceList(List<string> devices)
        {
            mConnectDevicesCount = devices.Count;
            if (mConnectDevicesCount > 0)
            {
                mDevicesInfo = devices;
            }
            if (mConnectDevicesCount == 1)
            {
                mPort = devices[0];
            }
            // On these two steps the Next button is left as it is, whatever devices come and go.
            if (mCurrentIndex != UPDATE_SUCCESSFUL && mCurrentIndex != REPAIR_STEP_TIPS)
            {
                EnableRightButtonOrNot();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            mPortDetector.Stop();
        }

        /// <summary>
        /// An unset or empty name shows the fixed placeholder name, the same one
        /// ConnectAndGetDeviceName stores on failure.
        /// </summary>
        public static void SetDeviceName(Label l)
        {
            if (mDeviceName != null && !mDeviceName.Equals(""))
            {
                l.Text = mDeviceName;
            }
            else
            {
                l.Text = "VELTENOR-F000";
            }
        }

        public static string GetDeviceName()
        {
            return mDeviceName;
        }

        /// <summary>
        /// Runs on a background thread. After a network check and a 3 s pause, it reads the device,
        /// picks the device family by substring, looks up that family's update entry and chooses
        /// the next screen. The checks run in order, so the first family constant found in the name
        /// wins.
        /// </summary>
        public void CheckForFotaUpdate(int devicesListIndex)
        {
            new Thread(() =>
            {
                if (!HelperUtils.IsNetworkAvailable())
                {
                    Log.I(Log.LogInfo() + "Network is Unavailable!");
                    ShowNoNetworkDialog();
                    return;
                }
                Thread.Sleep(3000);
                // Fills the static mSoftwareVersion and mDeviceName read below. On any failure,
                // the placeholder name is stored, which reaches the invalid-name branch unless a
                // family constant is contained in it.
                Program.form.ConnectAndGetDeviceName(devicesListIndex);
                if (mDeviceName.Contains(GlobalConstString.DEVICE_PRE_PAID))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_UPDATE, GlobalConstString.DEVICE_PRE_PAID, out mUpdateVersion, out mUpdateUrl);
                    SkipToUpdateOrRepair();
                }
                else if (mDeviceName.Contains(GlobalConstString.DEVICE_POST_PAY))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_UPDATE, GlobalConstString.DEVICE_POST_PAY, out mUpdateVersion, out mUpdateUrl);
                    SkipToUpdateOrRepair();
                }
                else if (mDeviceName.Contains(GlobalConstString.DEVICE_N20))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_UPDATE, GlobalConstString.DEVICE_N20, out mUpdateVersion, out mUpdateUrl);
                    SkipToUpdateOrRepair();
                }
                else
                {
                    Log.I(Log.LogInfo() + "Device name(" + mDeviceName + ") is invalid!");
                    ShowWentWrongDialog(GlobalConstString.ERROR_MESSAGE_UPDATE_GET_VERSION_FAILED);
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Compares the catalog version with the device version. With device "F100_R010" and update
        /// "F100_R012", the prefixes match and 12 &gt; 10, so the ready screen follows. A different
        /// prefix, or a number that is not higher, leads to the repair path instead.
        /// </summary>
        public void SkipToUpdateOrRepair()
        {
            try
            {
                // TrimStart removes every leading 'R'. A string with no '_' or a non-numeric rest
                // throws here and ends in the catch block.
                int dstVer = int.Parse(mUpdateVersion.Split('_')[1].TrimStart('R'));
                int srcVer;
                string srcVerText = mSoftwareVersion.Split('_')[1].TrimStart('R');
                // A device number such as "1.5" cannot be compared as an integer, so a dialog is
                // shown and no screen changes.
                if (srcVerText.Contains("."))
                {
                    ShowWentWrongDialog(GlobalConstString.ERROR_UPDATE_MESSAGE_ILLEGAL_SOFTWARE_VERSION);
                    return;
                }
                else
                {
                    srcVer = int.Parse(srcVerText);
                }
                if (mUpdateVersion.Split('_')[0].Equals(mSoftwareVersion.Split('_')[0])
                    && dstVer > srcVer)
                {
                    SkipToReady();
                }
                else
                {
                    // The screen switches first on the UI thread; the repair package lookup then
                    // runs on its own thread.
                    UpdateSkipToRepair();
                    CheckAndSkipToRepair();
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
                this.ShowWentWrongDialog(ex.Message + "Sorry, we weren't able to update your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
            }
        }

        /// <summary>
        /// Mirrors CheckForFotaUpdate but looks up the repair entry and derives the package file
        /// name from its URL. For an unknown family, REPAIR_NAME_INCLUDE_EXTENSION keeps its
        /// previous value, which is what gets logged.
        /// </summary>
        public void CheckAndSkipToRepair()
        {
            new Thread(() =>
            {
                if (!HelperUtils.IsNetworkAvailable())
                {
                    ShowNoNetworkDialog();
                    return;
                }
                if (mDeviceName.Contains(GlobalConstString.DEVICE_PRE_PAID))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_REPAIR, GlobalConstString.DEVICE_PRE_PAID, out mRepairVersion, out mRepairUrl);
                    REPAIR_NAME_INCLUDE_EXTENSION = mRepairUrl.Substring(mRepairUrl.LastIndexOf("/") + 1);
                    SkipToRepair();
                }
                else if (mDeviceName.Contains(GlobalConstString.DEVICE_POST_PAY))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_REPAIR, GlobalConstString.DEVICE_POST_PAY, out mRepairVersion, out mRepairUrl);
                    REPAIR_NAME_INCLUDE_EXTENSION = mRepairUrl.Substring(mRepairUrl.LastIndexOf("/") + 1);
                    SkipToRepair();
                }
                else if (mDeviceName.Contains(GlobalConstString.DEVICE_N20))
                {
                    GetDownloadUrl(GlobalConstString.TYPE_REPAIR, GlobalConstString.DEVICE_N20, out mRepairVersion, out mRepairUrl);
                    REPAIR_NAME_INCLUDE_EXTENSION = mRepairUrl.Substring(mRepairUrl.LastIndexOf("/") + 1);
                    SkipToRepair();
                }
                else
                {
                    ShowWentWrongDialog("Unknown software version. Sorry, we weren't able to update your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
                }
                Log.I("Repair file name: " + REPAIR_NAME_INCLUDE_EXTENSION);
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Invoke is synchronous, so a background caller waits until the screen has been swapped
        /// from u2 to u3.
        /// </summary>
        public void SkipToReady()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    SkipToReady();
                }));
                return;
            }
            mCurrentIndex = READY_TO_START;
            u3.Location = new Point(0, 0);
            plStatus.Controls.Remove(u2);
            plStatus.Controls.Add(u3);
        }

        /// <summary>
        /// Loads the XML catalog and looks among the children of the root "Software" element for
        /// one named by type whose Name attribute equals deviceType. Inside it, a "Version" child
        /// sets version and any other child sets url. If several entries match, the last one wins.
        /// The outputs start as "" and stay empty when nothing matches or loading fails.
        /// </summary>
        public void GetDownloadUrl(string type, string deviceType, out string version, out string url)
        {
            version = "";
            url = "";
            try
            {
                WebClient webClient = new WebClient();
                var stream = webClient.OpenRead(GlobalConstString.updateUrl);
                var xmlDoc = new XmlDocument();
                // With no resolver, loading the catalog fetches no external DTDs or entities.
                xmlDoc.XmlResolver = null;
                // The stream is opened before these blocks; the using blocks dispose of it and the
                // client once the load finishes or throws.
                using (webClient)
                using (stream)
                {
                    xmlDoc.Load(stream);
                }
                var root = xmlDoc.SelectSingleNode("Software");
                foreach (XmlNode node in root)
                {
                    if (node.Name == type && node.Attributes["Name"].Value == deviceType)
                    {
                        foreach (XmlNode subNode in node)
                        {
                            if (subNode.Name == "Version")
                            {
                                version = subNode.InnerText;
                                Log.I(Log.LogInfo() + "Download version: " + version);
                            }
                            else
                            {
                                url = subNode.InnerText;
                                Log.I(Log.LogInfo() + "Download url: " + url);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.E(e);
                this.ShowWentWrongDialog(e.Message + "Sorry, we weren't able to update your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
            }
        }

        /// <summary>
        /// The COM number comes from the device entry; for example, "Qualcomm Diag (COM7)" gives
        /// "7". The result is "F000_R000" unless the connection succeeds. DisconnectServer runs in
        /// finally on every path, including a failed parse of an empty number.
        /// </summary>
        public string GetSoftwareVersion(int i, out string com)
        {
            com = RegExprUtils.MatchNameGroup(@"\(COM(?<name>\d{1,5})\)", mDevicesInfo[i]);
            string ver = "F000_R000";
            try
            {
                if (QMSLWrapper2.ConnectServer(int.Parse(com)))
                {
                    ver = QMSLWrapper2.ReadNv71531();
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
                this.ShowWentWrongDialog("Connect phone failed: " + ex.Message);
            }
            finally
            {
                QMSLWrapper2.DisconnectServer();
            }
            return ver;
        }

        /// <summary>
        /// Reads the version and forms the device name from the text before the first '_'. For
        /// example, "F100_R012" gives a name ending in "-F100". A version that is empty or starts
        /// with "exception occurred:" yields the placeholder. One without '_' makes Substring
        /// throw, which also ends with the placeholder plus a dialog.
        /// </summary>
        public void ConnectAndGetDeviceName(int i)
        {
            string com = mDevicesInfo[i];
            com = RegExprUtils.MatchNameGroup(@"\(COM(?<name>\d{1,5})\)", com);
            try
            {
                if (QMSLWrapper2.ConnectServer(int.Parse(com)))
                {
                    mSoftwareVersion = QMSLWrapper2.ReadNv71531();
                    Log.I(Log.LogInfo() + "Software version: " + mSoftwareVersion);
                    if (!mSoftwareVersion.Equals("") && !mSoftwareVersion.StartsWith("exception occurred:"))
                    {
                        mDeviceName = "VELTENOR-" + mSoftwareVersion.Substring(0, mSoftwareVersion.IndexOf("_"));
                    }
                    else
                    {
                        mDeviceName = "VELTENOR-F000";
                    }
                }
                else
                {
                    mDeviceName = "VELTENOR-F000";
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
                mDeviceName = "VELTENOR-F000";
                this.ShowWentWrongDialog("Connect phone failed: " + ex.Message);
            }
            finally
            {
                QMSLWrapper2.DisconnectServer();
            }
            Log.I("Device name is: " + mDeviceName);
        }

        private void plMove_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.mousePoint.X = e.X;
            this.mousePoint.Y = e.Y;
        }

        /// <summary>
        /// With the left button held, the window's corner is placed at the screen cursor minus the
        /// stored offset. Because plMove sits at (0,0) in a borderless form, this keeps the grabbed
        /// point under the cursor.
        /// </summary>
        private void plMove_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                this.Top = Control.MousePosition.Y - this.mousePoint.Y;
                this.Left = Control.MousePosition.X - this.mousePoint.X;
            }
        }

        /// <summary>
        /// Same destination as SkipToRepair; they differ only in the screen removed, u2 here and u0
        /// there.
        /// </summary>
        public void UpdateSkipToRepair()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    UpdateSkipToRepair();
                }));
                return;
            }
            mCurrentIndex = SOFTWARE_REPAIR;
            ur.Location = new Point(0, 0);
            plStatus.Controls.Remove(u2);
            plStatus.Controls.Add(ur);
        }

        public void SkipToRepair()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    SkipToRepair();
                }));
                return;
            }
            mCurrentIndex = SOFTWARE_REPAIR;
            ur.Location = new Point(0, 0);
            plStatus.Controls.Remove(u0);
            plStatus.Controls.Add(ur);
        }

        public void CloseForm()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    CloseForm();
                }));
                return;
            }
            Close();
        }

        /// <summary>
        /// The retry limit is checked on the UI thread before RepairThread starts another attempt.
        /// </summary>
        public void ReRepair()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ReRepair();
                }));
                return;
            }
            if (mCurrentRepairTime < 3)
            {
                mCurrentIndex = REPAIRING;
                r4.Location = new Point(0, 0);
                plStatus.Controls.Remove(r4);
                plStatus.Controls.Add(r4);
                RepairThread();
            }
            else
            {
                ShowRepairUnsuccessfulDialog();
            }
        }

        /// <summary>
        /// The two success screens are left alone. Elsewhere, Next follows whether any device is
        /// connected.
        /// </summary>
        public void EnableRightButtonOrNot()
        {
            if (mCurrentIndex == REPAIR_SUCCESSFUL || mCurrentIndex == RESTORE_SUCCESSFUL)
            {
                return;
            }
            if (mConnectDevicesCount > 0)
            {
                EnableRightButton();
            }
            else
            {
                DisableRightButton();
            }
        }

        /// <summary>
        /// Only the welcome and restore-tips screens react. On restore tips, only the image changes
        /// and Enabled is not touched.
        /// </summary>
        private void EnableRightButton()
        {
            switch (mCurrentIndex)
            {
                case WELCOME:
                    u0.pbRight.Enabled = true;
                    u0.pbRight.Image = Properties.Resources.btn_next;
                    break;
                case RESTORE_TIPS:
                    rs0.pbRight.Image = Properties.Resources.btn_next;
                    break;
                default: break;
            }
        }

        private void DisableRightButton()
        {
            switch (mCurrentIndex)
            {
                case WELCOME:
                    u0.pbRight.Enabled = false;
                    u0.pbRight.Image = Properties.Resources.btn_next_disable;
                    break;
                case RESTORE_TIPS:
                    rs0.pbRight.Image = Properties.Resources.btn_next_disable;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Downloads into folder + '\\' + REPAIR_NAME_INCLUDE_EXTENSION, resuming a partial file.
        /// The error texts "NOT ENOUGH SPACE" and the "Exception occurred: " prefix are matched by
        /// DownloadThread, so changing them here changes which dialog appears.
        /// </summary>
        public bool FileDownload(string url, string localFile, out string errMsg)
        {
            errMsg = "";
            bool result = false;
            long totalLen = 0;
            FileStream fs = null;
            Stream responseStream = null;
            if (localFile == "" || localFile == null)
            {
                localFile = Environment.CurrentDirectory;
            }
            if (!localFile.EndsWith("\\"))
            {
                localFile += "\\";
            }
            localFile += REPAIR_NAME_INCLUDE_EXTENSION;
            // A remote length of 0 (HEAD failed or empty file) and a length of exactly 745 are
            // both reported as a missing remote file.
            long length = HelperUtils.GetHttpLength(url);
            if (length == 745L)
            {
                errMsg = "Remote file does not exist. Please contact Solveto Customer Service at support@customer-care.example.";
                return false;
            }
            if (length == 0L)
            {
                errMsg = "Remote file does not exist. Please contact Solveto Customer Service at support@customer-care.example.";
                return false;
            }
            // Both sides are in KB, measured on the drive letter of the current directory. For
            // example, a 524,288,000-byte file needs 512,000 KB free.
            if (HelperUtils.GetHardDiskSpace(Environment.CurrentDirectory.Substring(0, 1)) < length / 1024L)
            {
                errMsg = "NOT ENOUGH SPACE";
                return false;
            }
            try
            {
                if (File.Exists(localFile))
                {
                    fs = File.OpenWrite(localFile);
                    totalLen = fs.Length;
                    // A local file at least as long as the remote one is reported through
                    // ERROR_MESSAGE_ALREADY_DOWNLOAD and returns false, so the caller does not
                    // unpack it.
                    if (totalLen >= length)
                    {
                        errMsg = GlobalConstString.ERROR_MESSAGE_ALREADY_DOWNLOAD;
                        fs.Close();
                        return false;
                    }
                    // OpenWrite leaves the position at 0, so seeking totalLen from there moves to
                    // the end and new bytes append.
                    fs.Seek(totalLen, SeekOrigin.Current);
                }
                else
                {
                    fs = new FileStream(localFile, FileMode.Create);
                    totalLen = 0;
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (totalLen > 0)
                {
                    // Asks the server for bytes from totalLen onward, so the received data
                    // continues the partial file.
                    request.AddRange((int)totalLen);
                }
                responseStream = request.GetResponse().GetResponseStream();
                byte[] bytes = new byte[512];
                int readLength = responseStream.Read(bytes, 0, bytes.Length);
                long downLen = totalLen;
                int progress = 0;
                while (readLength > 0)
                {
                    downLen += readLength;
                    // Counts bytes already on disk. For example, 300 of 1,200 bytes gives 25, so a
                    // resumed download starts at its earlier percentage.
                    int percent = (int)(downLen * 100L / length);
                    if (progress != percent)
                    {
                        progress = percent;
                    }
                    fs.Write(bytes, 0, readLength);
                    readLength = responseStream.Read(bytes, 0, bytes.Length);

                    // The progress bar on r3 is updated after every 512-byte chunk. Through
                    // UpdateProgress's synchronous Invoke, each update waits for the UI thread.
                    UpdateProgress(percent, r3.labGreen, r3.panel1);
                }
                fs.Close();
                responseStream.Close();
                result = true;
            }
            catch (Exception ex)
            {
                Log.E(ex);
                result = false;
                errMsg = "Exception occurred: " + ex.Message + "Sorry, we weren't able to repair your device. You can try again or contact Solveto Customer Service at support@customer-care.example.";
            }
            finally
            {
                // This block closes the streams on the error path; on success they are closed a
                // second time, which closing allows.
                if (fs != null)
                {
                    fs.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// The green label's width is a share of the panel's width: a 400 px panel at 25 % gives
        /// 100 px. Multiplying before dividing keeps small percentages from rounding to 0.
        /// </summary>
        private void UpdateProgress(int percent, Label label, Panel panel)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    UpdateProgress(percent, label, panel);
                }));
                return;
            }
            label.Width = panel.Width * percent / 100;
        }

        /// <summary>
        /// Advances the wizard after a background step succeeds. Download goes to repair tips,
        /// repair goes to restore tips or success depending on mIsBackUp, backup goes to repairing
        /// and starts RepairThread, and restoring goes to restore success. Other steps are left
        /// unchanged.
        /// </summary>
        private void ChangeUI()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ChangeUI();
                }));
                return;
            }
            if (mCurrentIndex == DOWNLOADING_REPAIR)
            {
                mCurrentIndex = REPAIR_STEP_TIPS;
                r0.Location = new Point(0, 0);
                plStatus.Controls.Remove(r3);
                plStatus.Controls.Add(r0);
            }
            else if (mCurrentIndex == REPAIRING)
            {
                if (mIsBackUp)
                {
                    mCurrentIndex = RESTORE_TIPS;
                    rs0.Location = new Point(0, 0);
                    plStatus.Controls.Remove(r4);
                    plStatus.Controls.Add(rs0);
                }
                else
                {
                    mCurrentIndex = REPAIR_SUCCESSFUL;
                    r5.Location = new Point(0, 0);
                    plStatus.Controls.Remove(r4);
                    plStatus.Controls.Add(r5);
                }
            }
            else if (mCurrentIndex == BACK_UP)
            {
                mCurrentIndex = REPAIRING;
                r4.Location = new Point(0, 0);
                plStatus.Controls.Remove(b0);
                plStatus.Controls.Add(r4);
                RepairThread();
            }
            else if (mCurrentIndex == RESTORING)
            {
                mCurrentIndex = RESTORE_SUCCESSFUL;
                rs3.Location = new Point(0, 0);
                plStatus.Controls.Remove(rs2);
                plStatus.Controls.Add(rs3);
            }
        }

        public void DownloadThread()
        {
            // Declared outside the lambda so the thread can receive FileDownload's out value.
            string errorMessage;
            new Thread(() =>
            {
                // On success, after a 3 s pause, the archive is unpacked into mRepairPath and
                // deleted, and only then does ChangeUI run. A failed unpack stops here, showing a
                // dialog only if it gave a message. A failed delete shows a dialog but still moves
                // on.
                if (FileDownload(mRepairUrl, mRepairPath, out errorMessage))
                {
                    Thread.Sleep(3000);
                    string filePath = mRepairPath + "\\" + REPAIR_NAME_INCLUDE_EXTENSION;
                    string outPath = mRepairPath;
                    string unpackError;
                    if (UnzipUtils.UnpackFileRarOrZip(filePath, outPath, out unpackError))
                    {
                        try
                        {
                            if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.E(ex);
                            ShowWentWrongDialog(ex.Message + "Sorry, we weren't able to repair your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
                        }
                    }
                    else
                    {
                        if (!unpackError.Equals(""))
                        {
                            ShowWentWrongDialog(unpackError + "Sorry, we weren't able to repair your device. You can try again or contact Solveto Customer Service at support@customer-care.example.");
                        }
                        return;
                    }
                    ChangeUI();
                }
                else
                {
                    // Failures are routed by message: low space, then exceptions, and everything
                    // else (missing remote file, already downloaded) goes to the download-fail
                    // dialog with its text.
                    if (errorMessage.Equals("NOT ENOUGH SPACE"))
                    {
                        ShowSpaceNotEnoughDialog();
                        return;
                    }
                    if (errorMessage.StartsWith("Exception occurred: "))
                    {
                        ShowWentWrongDialog(errorMessage);
                        return;
                    }
                    ShowDownloadFailDialog(errorMessage);
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// The counter rises before the attempt, so ReRepair's limit counts attempts started,
        /// whether they succeed or throw.
        /// </summary>
        public void RepairThread()
        {
            new Thread(() =>
            {
                try
                {
                    mCurrentRepairTime++;
                    if (r4.Repair())
                    {
                        ChangeUI();
                    }
                    else
                    {
                        ShowRepairUnsuccessfulDialog();
                    }
                }
                catch (Exception ex)
                {
                    Log.E(ex);
                    this.ShowWentWrongDialog(ex.Message);
                }
            })
            { IsBackground = true }.Start();
        }

        public void BackupThread()
        {
            new Thread(() =>
            {
                try
                {
                    // mIsBackUp must be set before ChangeUI. That call starts the repair, whose
                    // own ChangeUI later reads the flag to offer a restore.
                    if (b0.BackupUserData())
                    {
                        mIsBackUp = true;
                        ChangeUI();
                    }
                    else
                    {
                        ShowUnableToBackupDialog();
                    }
                }
                catch (Exception ex)
                {
                    Log.E(ex);
                    this.ShowWentWrongDialog(ex.Message);
                }
            })
            { IsBackground = true }.Start();
        }

        public void RestoreThread()
        {
            new Thread(() =>
            {
                try
                {
                    if (rs2.RestoreUserData())
                    {
                        ChangeUI();
                    }
                    else
                    {
                        ShowWentWrongDialog("Restore Unsuccessful!");
                    }
                }
                catch (Exception ex)
                {
                    Log.E(ex);
                    this.ShowWentWrongDialog(ex.Message);
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Every Show*Dialog method follows this pattern: it re-invokes itself on the UI thread and
        /// opens a modal dialog. Because Invoke is synchronous, a background caller waits until the
        /// user closes the dialog.
        /// </summary>
        public void ShowHowToConnectDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowHowToConnectDialog();
                }));
                return;
            }
            DialogHowToConnect dialog = new DialogHowToConnect();
            dialog.ShowDialog();
        }

        public void ShowDeviceNotFoundDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowDeviceNotFoundDialog();
                }));
                return;
            }
            DialogDeviceNotFound dialog = new DialogDeviceNotFound();
            dialog.ShowDialog();
        }

        /// <summary>
        /// The given text is shown in the dialog's error label; DownloadThread passes
        /// FileDownload's error message here.
        /// </summary>
        public void ShowDownloadFailDialog(string content)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowDownloadFailDialog(content);
                }));
                return;
            }
            DialogDownloadFail d = new DialogDownloadFail();
            d.labErrorMessage.Text = content;
            d.ShowDialog();
        }

        /// <summary>
        /// Used by most failure paths in this form, usually with an exception message followed by a
        /// fixed apology text.
        /// </summary>
        public void ShowWentWrongDialog(string content)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowWentWrongDialog(content);
                }));
                return;
            }
            DialogWentWrong d = new DialogWentWrong();
            d.labErrorMessage.Text = content;
            d.ShowDialog();
        }

        public void ShowNoNetworkDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowNoNetworkDialog();
                }));
                return;
            }
            DialogNoNetwork dialog = new DialogNoNetwork();
            dialog.ShowDialog();
        }

        public void ShowSpaceNotEnoughDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowSpaceNotEnoughDialog();
                }));
                return;
            }
            DialogNotEnoughSpace dialog = new DialogNotEnoughSpace();
            dialog.ShowDialog();
        }

        public void ShowUnableToBackupDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowUnableToBackupDialog();
                }));
                return;
            }
            DialogUnableToBackup dialog = new DialogUnableToBackup();
            dialog.ShowDialog();
        }

        public void ShowRepairUnsuccessfulDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowRepairUnsuccessfulDialog();
                }));
                return;
            }
            DialogRepairUnsuccessful dialog = new DialogRepairUnsuccessful();
            dialog.ShowDialog();
        }

        public void ShowErrorModeDialog()
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowErrorModeDialog();
                }));
                return;
            }
            DialogErrorMode dialog = new DialogErrorMode();
            dialog.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 91 px white header (plMove) that carries the drag handlers, with the screen
        /// host plStatus below it at y = 92. The form has no border, so dragging the header is what
        /// moves the window. Load and FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.plStatus = new Panel();
            this.plMove = new Panel();
            this.pictureBox4 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.plMove.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // plStatus
            // 
            this.plStatus.BackColor = Color.FromArgb(228, 228, 226);
            this.plStatus.Location = new Point(0, 92);
            this.plStatus.Name = "plStatus";
            this.plStatus.Size = new Size(775, 434);
            this.plStatus.TabIndex = 12;
            // 
            // plMove
            // 
            this.plMove.BackColor = Color.White;
            this.plMove.Controls.Add(this.pictureBox4);
            this.plMove.Controls.Add(this.pictureBox3);
            this.plMove.Location = new Point(0, 0);
            this.plMove.Name = "plMove";
            this.plMove.Size = new Size(774, 91);
            this.plMove.TabIndex = 13;
            this.plMove.MouseDown += new MouseEventHandler(this.plMove_MouseDown);
            this.plMove.MouseMove += new MouseEventHandler(this.plMove_MouseMove);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new Point(538, 32);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(169, 29);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 8;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new Point(73, 22);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(111, 39);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 7;
            this.pictureBox3.TabStop = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(775, 526);
            this.Controls.Add(this.plStatus);
            this.Controls.Add(this.plMove);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SUA";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new EventHandler(this.MainForm_Load);
            this.plMove.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox4)).EndInit();
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
