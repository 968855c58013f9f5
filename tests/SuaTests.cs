/*
 * Runs MainForm end to end inside a per-process temporary work folder. Phone writes a folder under
 * phones named after the port, with the version in nv71531 and an efs folder; the tests add, move
 * and delete these folders to plug and unplug phones. The constructor clears what earlier tests
 * left and starts a watcher that records each MessageDialog and answers or closes it. The helpers
 * start the form, click through screens and wait for a given screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SUA;
using SUA.DialogBox;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SUA as Program starts it, in a working folder with simulated phones.
    /// </summary>
    public class SuaTests : IDisposable
    {
        /// <summary>
        /// Keyed by process id, so separate runs don't share a folder. Tests within one run reuse
        /// it and rely on the constructor to clean it.
        /// </summary>
        private static readonly string Work = Path.Combine(Path.GetTempPath(), "sua-tests-" + Process.GetCurrentProcess().Id);
        /// <summary>
        /// A diagnostics port name; unlike a plain USB serial port, it makes the tool count a
        /// connected phone.
        /// </summary>
        public const string Diag = "Qualcomm HS-USB Diagnostics 9091 (COM12)";

        /// <summary>The dialogs shown, as "Type: message"; a handler may answer one, else it is closed.</summary>
        public static List<string> Dialogs = new List<string>();
        /// <summary>
        /// Static because the watcher and the tests share them; the constructor resets both so that
        /// one test's dialogs and handler don't carry over.
        /// </summary>
        public static Func<MessageDialog, bool> OnDialog;
        private readonly Timer mDialogWatcher = new Timer { Interval = 100 };
        public MainForm form;

        public SuaTests()
        {
            Directory.CreateDirectory(Work);
            Directory.SetCurrentDirectory(Work);
            foreach (string dir in new[] { "phones", "BackUp", "Log", "driverstore", "Signed_driver" })
            {
                // Removes what an earlier test left: phones, backups, logs, installed drivers, the
                // galbelix_* folders and any downloaded repair package.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            foreach (string dir in Directory.GetDirectories(Work, "galbelix_*")) Directory.Delete(dir, true);
            File.Delete(Path.Combine(Work, "F019_R013_repair.zip"));
            Directory.CreateDirectory("Signed_driver");
            // The driver install needs qcser.inf in Signed_driver, so each test starts with a copy
            // of the stub file.
            File.Copy(Path.Combine(TestUtils.RepoRoot(), "stubs", "Signed_driver", "qcser.inf"), "Signed_driver/qcser.inf");
            Dialogs.Clear();
            OnDialog = null;
            mDialogWatcher.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    MessageDialog d = f as MessageDialog;
                    if (d != null && d.Visible && !d.IsDisposed)
                    {
                        Dialogs.Add(d.GetType().Name + ": " + d.labErrorMessage.Text);
                        // Returning after the first visible dialog handles one dialog per tick; a
                        // dialog still visible on the next tick is recorded again.
                        if (OnDialog == null || !OnDialog(d)) d.Close();
                        return;
                    }
                }
            };
            mDialogWatcher.Start();
        }

        public void Dispose()
        {
            mDialogWatcher.Dispose();
            if (form != null && !form.IsDisposed) form.Close();
            Directory.SetCurrentDirectory(Path.GetTempPath());
        }

        public static string Phone(string port, string version)
        {
            string dir = Path.Combine(Work, "phones", port);
            Directory.CreateDirectory(Path.Combine(dir, "efs"));
            // The tool reads the phone's version from nv71531, and the efs folder holds the user
            // files that backup, repair and restore move.
            File.WriteAllText(Path.Combine(dir, "nv71531"), version);
            return dir;
        }

        public MainForm Start()
        {
            // Screens reach the main form through Program.form, so it must be set before the form
            // runs.
            Program.form = form = new MainForm();
            form.Show();
            TestUtils.WaitFor(() => form.plStatus.Controls.Count > 0, 5);
            return form;
        }

        public static void Click(Control c)
        {
            // OnClick raises Click directly, so this also works for a PictureBox, which has no
            // PerformClick.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        public void Next(string button = "btnNext")
        {
            Click(form.plStatus.Controls.Find(button, true)[0]);
        }

        public bool At(int index, double seconds = 15)
        {
            return TestUtils.WaitFor(() => form.mCurrentIndex == index && form.plStatus.Controls.Count == 1, seconds);
        }

        public string Log()
        {
            // The constructor empties Log, so the first file there is this test's log.
            return File.ReadAllText(Directory.GetFiles(Path.Combine(Work, "Log"))[0]);
        }

        [Fact]
        public void StartShowsWelcomeAndPreInstallsTheDriver()
        {
            Start();
            // The welcome screen u0 comes first and the logo images are loaded. The start-up
            // checks log that no tool update is needed and that the driver was installed into
            // driverstore.
            Assert.Same(form.u0, form.plStatus.Controls[0]);
            Assert.NotNull(((PictureBox)form.Controls.Find("pictureBox3", true)[0]).Image);
            Assert.NotNull(((PictureBox)form.Controls.Find("pictureBox4", true)[0]).Image);
            Assert.Contains("Need update: False", Log());
            Assert.Contains("Driver install result: True", Log());
            Assert.True(File.Exists(Path.Combine(Work, "driverstore", "oem0.inf")));
            form.Close();

            // Without the inf file the driver install fails, yet the tool still starts and shows
            // its window.
            File.Delete("Signed_driver/qcser.inf");
            Start();
            Assert.Contains("Driver install result: False", Log());
            Assert.True(form.Visible);
        }

        [Fact]
        public void NewerToolStartsTheUpdaterAndExits()
        {
            string dir = Path.Combine(Work, "app");
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            }
            // Tool.xml announces a far newer tool version and Config.ini points ToolRemoteURL at
            // it, so SUA finds an update at start.
            File.WriteAllText(Path.Combine(dir, "Tool.xml"), "<Software><Tool Name=\"SUA\"><Version>9.0.0.0</Version></Tool></Software>");
            File.WriteAllText(Path.Combine(dir, "Config.ini"), "[Config]\nToolRemoteURL=" + Path.Combine(dir, "Tool.xml") + "\n");
            // A shell script under the updater's name leaves a marker file when it runs, and the
            // test waits for that file after SUA exits.
            File.WriteAllText(Path.Combine(dir, "SUAAutoUpdate.exe"), "#!/bin/sh\ntouch \"$(dirname \"$0\")/updater-started\"\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "SUAAutoUpdate.exe")).WaitForExit();

            ProcessStartInfo info = new ProcessStartInfo("mono", "SUA.exe") { WorkingDirectory = dir, UseShellExecute = false };
            // MONO_IOMAP=all makes file names case-insensitive for the Windows-style paths the
            // tool uses.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process sua = Process.Start(info);
            Assert.True(sua.WaitForExit(30000));
            Assert.True(TestUtils.WaitFor(() => File.Exists(Path.Combine(dir, "updater-started")), 5));
        }

        [Fact]
        public void NextFollowsThePhonesThatComeAndGo()
        {
            Start();
            PictureBox next = form.u0.pbRight;
            Phone("USB Serial Port (COM3)", "F019_R012");
            // The ports are polled once a second, so 2.5 s gives the plain serial port time to be
            // seen and ignored.
            TestUtils.WaitFor(() => false, 2.5);
            Assert.False(next.Enabled);
            string phone = Phone(Diag, "F019_R012");
            Assert.True(TestUtils.WaitFor(() => next.Enabled, 5));
            // Deleting the folder unplugs the phone, which disables Next again.
            Directory.Delete(phone, true);
            Assert.True(TestUtils.WaitFor(() => !next.Enabled, 5));

            Phone(Diag, "F019_R012");
            Phone("Qualcomm HS-USB Diagnostics 9091 (COM13)", "F119_R003");
            Assert.True(TestUtils.WaitFor(() => form.mConnectDevicesCount == 2, 5));
            Click(next);
            Assert.True(At(MainForm.WHICH_DEVICES));
            ListBox list = (ListBox)form.plStatus.Controls.Find("lbDevices", true)[0];
            // Each row is the port name, four spaces and the version.
            Assert.Equal(new object[] { Diag + "    F019_R012", "Qualcomm HS-USB Diagnostics 9091 (COM13)    F119_R003" }, list.Items.Cast<object>());
            Next();
            // Next with no row chosen shows the not-found dialog and stays on the list.
            Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 0, 5));
            Assert.StartsWith("DialogDeviceNotFound", Dialogs[0]);
            Assert.True(At(MainForm.WHICH_DEVICES));
            list.SelectedIndex = 1;
            Next();
            // The second phone is checked, so the device name follows the model part of its
            // version.
            Assert.True(TestUtils.WaitFor(() => MainForm.GetDeviceName() == "VELTENOR-F119", 10));
        }

        [Fact]
        public void NewerVersionIsOfferedThenFinishCloses()
        {
            Phone(Diag, "F019_R012");
            Start();
            Assert.True(TestUtils.WaitFor(() => form.u0.pbRight.Enabled, 5));
            Click(form.u0.pbRight);
            // The phone's version is older than the one offered, so the update path is shown with
            // the new version.
            Assert.True(At(MainForm.READY_TO_START));
            Assert.Equal("VELTENOR-F019", form.u3.Controls.Find("labDevice", true)[0].Text);
            Assert.Contains("F019_R013", form.u3.Controls.Find("labVersion", true)[0].Text);
            Next();
            Assert.True(At(MainForm.DOWNLOAD_UPDATE));
            Next();
            Assert.True(At(MainForm.UPDATING));
            Next();
            Assert.True(At(MainForm.UPDATE_SUCCESSFUL));
            Next();
            Assert.True(TestUtils.WaitFor(() => form.IsDisposed || !form.Visible, 5));
        }

        /// <summary>
        /// Plugs in a phone with the version that Update.xml offers, so the repair is offered.
        /// </summary>
        private string ToRepairOffer()
        {
            string phone = Phone(Diag, "F019_R013");
            // Cleared because the static value would otherwise still hold the previous test's
            // version and satisfy the wait below at once.
            MainForm.mRepairVersion = null;
            Start();
            Assert.True(TestUtils.WaitFor(() => form.u0.pbRight.Enabled, 5));
            Click(form.u0.pbRight);
            Assert.True(At(MainForm.SOFTWARE_REPAIR));
            // The repair screen's timer fills this label once the repair version is known.
            Assert.True(TestUtils.WaitFor(() => form.ur.Controls.Find("labVersion", true)[0].Text.EndsWith(": F019_R013"), 10));
            return phone;
        }

        [Fact]
        public void BackupRepairAndRestoreKeepTheUserFiles()
        {
            string phone = ToRepairOffer();
            Assert.Equal("VELTENOR-F019", form.ur.Controls.Find("labDevice", true)[0].Text);
            File.WriteAllText(Path.Combine(phone, "efs", "contacts.txt"), "Alice");
            Next();
            // The repair package downloads before the tips screen appears, and the green bar is
            // then as wide as its panel.
            Assert.True(At(MainForm.REPAIR_STEP_TIPS, 30));
            Assert.Equal(form.r3.panel1.Width, form.r3.labGreen.Width);
            Next();
            Assert.True(At(MainForm.GOOGLE_ACCOUNT_INFO));
            Next();
            Assert.True(At(MainForm.WHAT_TO_DO));
            Next("btnBackup");
            Assert.True(At(MainForm.BACK_UP));
            Next("btnBackup");
            Assert.True(At(MainForm.RESTORE_TIPS));
            // Backup copied the efs files into BackUp; the repair then wrote system and emptied
            // efs.
            Assert.Equal("Alice", File.ReadAllText(Path.Combine(Work, "BackUp", "contacts.txt")));
            Assert.True(File.Exists(Path.Combine(phone, "system")));
            Assert.Empty(Directory.GetFiles(Path.Combine(phone, "efs")));

            // Moving the folder away unplugs the phone, so restoring shows the not-found dialog.
            // Plugging it back lets the restore proceed.
            Directory.Move(phone, Path.Combine(Work, "unplugged"));
            Assert.True(TestUtils.WaitFor(() => form.mConnectDevicesCount == 0, 5));
            Click(form.rs0.pbRight);
            Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 0, 5));
            Assert.StartsWith("DialogDeviceNotFound", Dialogs[0]);
            Directory.Move(Path.Combine(Work, "unplugged"), phone);
            Assert.True(TestUtils.WaitFor(() => form.mConnectDevicesCount == 1, 5));
            Click(form.rs0.pbRight);
            Assert.True(At(MainForm.BEGIN_RESTORE));
            Next();
            Assert.True(At(MainForm.RESTORE_SUCCESSFUL));
            Assert.Equal("Alice", File.ReadAllText(Path.Combine(phone, "efs", "contacts.txt")));
        }

        [Fact]
        public void RepairNowResumesTheDownloadAndTriesAgainAfterAFailedFlash()
        {
            byte[] zip = new System.Net.WebClient().DownloadData("https://updates.example/update/F019_R013_repair.zip");
            // The first half of the package is left as a partial download; after the repair step
            // the zip is no longer in the work folder.
            File.WriteAllBytes(Path.Combine(Work, "F019_R013_repair.zip"), zip.Take(zip.Length / 2).ToArray());
            string phone = ToRepairOffer();
            Next();
            Assert.True(At(MainForm.REPAIR_STEP_TIPS, 30));
            Assert.False(File.Exists(Path.Combine(Work, "F019_R013_repair.zip")));

            string patch = Path.Combine(Work, "galbelix_sample", "patch0.xml");
            // Hiding patch0.xml makes the first flash fail. The dialog handler puts it back and
            // clicks Try again, so the second attempt succeeds.
            File.Move(patch, patch + ".bak");
            OnDialog = d =>
            {
                File.Move(patch + ".bak", patch);
                Click(d.Controls.Find("btnTryAgain", true)[0]);
                return true;
            };
            Next();
            Next();
            Assert.True(At(MainForm.WHAT_TO_DO));
            Next("btnRepair");
            Assert.True(At(MainForm.REPAIR_SUCCESSFUL, 20));
            Assert.StartsWith("DialogRepairUnsuccessful", Dialogs[0]);
            Assert.True(File.Exists(Path.Combine(phone, "system")));
        }

        [Fact]
        public void RepairPackageMissingOnTheServerFailsTheDownload()
        {
            string xml = Path.Combine(TestUtils.RepoRoot(), "run", "updates", "update", "Update.xml");
            string served = File.ReadAllText(xml);
            // Update.xml is the file served to the tool and is shared by all tests, so the
            // original text is written back in finally.
            File.WriteAllText(xml, served.Replace("F019_R013_repair.zip", "missing.zip"));
            try
            {
                ToRepairOffer();
                Next();
                Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 0, 15));
                Assert.StartsWith("DialogDownloadFail: Remote file does not exist.", Dialogs[0]);
            }
            finally
            {
                File.WriteAllText(xml, served);
            }
        }

        [Fact]
        public void BrokenRepairPackageStopsAtTheDownload()
        {
            // A 1 KB file of zeros is not a valid archive, so the download step fails and the tips
            // screen is never reached.
            File.WriteAllBytes(Path.Combine(Work, "F019_R013_repair.zip"), new byte[1024]);
            ToRepairOffer();
            Next();
            Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 0, 15));
            Assert.StartsWith("DialogWentWrong", Dialogs[0]);
            Assert.False(At(MainForm.REPAIR_STEP_TIPS, 3));
        }

        /// <summary>
        /// Each case gives a port and version, the dialog expected first and, for some, a second
        /// one; a QDLoader port name leads to the error-mode dialog.
        /// </summary>
        [Theory]
        [InlineData(Diag, "F019_R01.2", "DialogWentWrong: Sorry, we weren't able to update your device, because the software version of your feature phone is illegal!")]
        [InlineData(Diag, "X999_R001", "DialogWentWrong: Sorry, we weren't able to Update your device. We attempt to get your device software version failed")]
        [InlineData(Diag, "F019", "DialogWentWrong: Connect phone failed: ", "DialogWentWrong: Sorry, we weren't able to Update your device.")]
        [InlineData("Qualcomm HS-USB QDLoader 9008 (COM5)", "F019_R012", "DialogErrorMode: ")]
        public void UpdateCheckErrorsEndInTheirDialogs(string port, string version, string dialog, string then = null)
        {
            Phone(port, version);
            Start();
            Assert.True(TestUtils.WaitFor(() => form.u0.pbRight.Enabled, 5));
            Click(form.u0.pbRight);
            Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 0, 15));
            Assert.StartsWith(dialog, Dialogs[0]);
            if (then != null)
            {
                Assert.True(TestUtils.WaitFor(() => Dialogs.Count > 1, 15));
                Assert.StartsWith(then, Dialogs[1]);
            }
        }
    }
}
