/*
 * Tests FormUserCheck against INI files written per test. It covers how each WorkMode value
 * decides whether the login dialog shows and whether results are submitted, the dialog's field
 * checks and keyboard login, and what closing it does. It also runs the station and unit calls for
 * factory code 1 against a stub MES server and for factory code 2 against a MySQL database, and
 * pins CalculatePwd2 and the CRC routine beside it.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MESUtils;
using MySqlConnector;
using Xunit;

namespace Tests
{
    public class FormUserCheckTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own temporary INI
        /// file.
        /// </summary>
        private readonly string mIni = Path.GetTempFileName();

        private FormUserCheck Login(string settings)
        {
            // Every setting goes into the [General] section; a test passes several settings as
            // newline-separated key=value lines.
            File.WriteAllText(mIni, "[General]\n" + settings + "\n");
            return new FormUserCheck(new Config(mIni));
        }

        [Fact]
        public void LabModeShowsNoDialog()
        {
            FormUserCheck f = Login("WorkMode=lab");
            // In lab mode ShowDialogIfNeed returns true without ever showing the form, and nothing
            // is to be submitted.
            Assert.True(f.ShowDialogIfNeed());
            Assert.False(f.Visible);
            Assert.Equal("lab", f.GetWorkMode());
            Assert.False(f.IsNeedSubmitInfo());
        }

        [Fact]
        public void ProductionLoginNeedsEveryFieldThenEnterLogsIn()
        {
            FormUserCheck f = Login("WorkMode=production");
            StringBuilder tips = new StringBuilder();
            // ShowDialogIfNeed returns only when the dialog closes, so the steps that drive the
            // dialog are handed to WhenShown to run while it is open.
            TestUtils.WhenShown(() =>
            {
                Label tip = TestUtils.Find<Label>(f, "labTip");
                Button login = TestUtils.Find<Button>(f, "btnLogin");
                foreach (string box in new[] { "tbUserCode", "tbPassword", "tbResCode" })
                {
                    login.PerformClick();
                    tips.Append(tip.Visible ? tip.Text + ";" : "hidden;");
                    TestUtils.Find<TextBox>(f, box).Text = "x";
                }
                // Enter typed in a box reaches the form's KeyPress.
                Message m = Message.Create(TestUtils.Find<TextBox>(f, "tbResCode").Handle, 0x0102, (System.IntPtr)'\r', System.IntPtr.Zero);
                // With all three boxes filled, this Enter keystroke logs in and closes the dialog.
                typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(TestUtils.Find<TextBox>(f, "tbResCode"), new object[] { m });
            });
            Assert.True(f.ShowDialogIfNeed());
            Assert.Equal("User code is null!;Password is null!;Res code is null!;", tips.ToString());
            Assert.False(f.Visible);
            Assert.True(f.IsNeedSubmitInfo());
        }

        [Fact]
        public void UnknownModeBecomesProductionAndSkipLoginLastsOneStart()
        {
            FormUserCheck f = Login("WorkMode=other");
            string written = null;
            TestUtils.WhenShown(() =>
            {
                // Read while the dialog is open: the unknown mode has already been rewritten to
                // production in the file.
                written = new Config(mIni).ReadString("General", "WorkMode", "");
                // Exit skips the login but still returns true, and it stores labonce so that only
                // this start runs without submitting.
                TestUtils.Find<Button>(f, "btnExit").PerformClick();
            });
            Assert.True(f.ShowDialogIfNeed());
            Assert.Equal("production", written);
            Assert.Equal("labonce", new Config(mIni).ReadString("General", "WorkMode", ""));
            Assert.Equal("labonce", f.GetWorkMode());
            Assert.False(f.IsNeedSubmitInfo());

            // The next start asks for the login again, and then submits results.
            FormUserCheck next = new FormUserCheck(new Config(mIni));
            TestUtils.WhenShown(() =>
            {
                foreach (string box in new[] { "tbUserCode", "tbPassword", "tbResCode" })
                {
                    TestUtils.Find<TextBox>(next, box).Text = "x";
                }
                TestUtils.Find<Button>(next, "btnLogin").PerformClick();
            });
            Assert.True(next.ShowDialogIfNeed());
            Assert.True(next.IsNeedSubmitInfo());
        }

        [Fact]
        public void ClosingTheDialogExitsTheApplication()
        {
            // An open form sees the exit that the closing asks for, and cancels it so that the
            // other tests still have their message loops.
            bool exitAsked = false;
            Form other = new Form();
            other.FormClosing += (s, e) =>
            {
                // CloseReason ApplicationExitCall shows that closing the dialog called
                // Application.Exit.
                exitAsked = e.CloseReason == CloseReason.ApplicationExitCall;
                e.Cancel = true;
            };
            other.Show();
            FormUserCheck f = Login("WorkMode=production");
            TestUtils.WhenShown(() => f.Close());
            // Closing the dialog without logging in or exiting counts as a refusal.
            Assert.False(f.ShowDialogIfNeed());
            Assert.True(exitAsked);
            other.Dispose();
        }

        [Fact]
        public void Factory1TalksToTheMesService()
        {
            // The stub server from mes_server.py listens on a free local port and is killed in
            // finally even when an assertion fails.
            int port = TestUtils.FreePort();
            using (System.Diagnostics.Process mes = TestUtils.StartStub("mes_server.py", port))
            {
                try
                {
                    FormUserCheck f = Login("FactoryCode=1\nIP=127.0.0.1\nPort=" + port + "\nStation=ST01\nType=MP\nUser=op1");
                    string err;
                    Assert.True(f.CheckStation("PSN0001", out err));
                    Assert.True(f.SetStation("PSN0001", true, out err));
                    // After a passing SetStation, the same unit no longer passes CheckStation.
                    // Sync_CheckStation returns the service's reply as text, with NG for an
                    // unknown PSN.
                    Assert.False(f.CheckStation("PSN0001", out err));
                    Assert.Contains("already passed", f.Sync_CheckStation("PSN0001", "ST01", "MP"));
                    Assert.Contains("NG", f.Sync_CheckStation("NOSUCH", "ST01", "MP"));

                    string imei, wifi, bt, sn;
                    Assert.True(f.GetAllInfo("PSN0001", out imei, out wifi, out bt, out sn, out err));
                    // GetAllInfo hands back SN, IMEI, WIFI and BT; the array puts them in that
                    // order to match the expected values.
                    Assert.Equal(new[] { "PSN0001", "861234567890011", "A4C13801AA01", "A4C13801BB01" }, new[] { sn, imei, wifi, bt });
                    Assert.True(f.GetAllInfoOther("PSN0001", "ST01", out imei, out wifi, out bt, out sn, out err));
                    Assert.False(f.GetAllInfoOther("PSN0002", "ST01", out imei, out wifi, out bt, out sn, out err));
                    // For a rejected unit, errMsg starts with Mes return NG.
                    Assert.StartsWith("Mes return NG", err);

                    Assert.Contains(">OK<", f.ST02WriteWithPCBA("869999999999999", "PSN0002", "op1"));
                    Assert.Contains(">OK<", f.M4020IMEIICCID("869999999999999", "89860000000000000001", "op1"));
                    // GetUnitInfo reads back the number just written for PSN0002, pipe-separated
                    // after the PSN.
                    Assert.Contains("PSN0002|869999999999999|", f.GetUnitInfo("PSN0002"));

                    // A service that can't be reached passes no unit and records no result.
                    f = Login("FactoryCode=1\nIP=127.0.0.1\nPort=" + TestUtils.FreePort());
                    Assert.False(f.CheckStation("PSN0003", out err));
                    Assert.False(f.SetStation("PSN0003", true, out err));
                }
                finally
                {
                    mes.Kill();
                }
            }
        }

        [Fact]
        public void Factory2UsesTheMtlDatabase()
        {
            // A PSN built from the clock's ticks is new on every run, so rows left by earlier runs
            // don't interfere.
            string psn = "T" + System.DateTime.Now.Ticks;
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Database=mtl_mes;User ID=mtl;Password=mtl"))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("INSERT INTO mtl_unit (psn, work_order) VALUES (@psn, 'WO-TEST')", conn);
                cmd.Parameters.AddWithValue("@psn", psn);
                cmd.ExecuteNonQuery();
            }
            FormUserCheck f = Login("FactoryCode=2\nIP=127.0.0.1\nDB=mtl_mes\nUserName=mtl\nPassword=mtl\nStation=ST01\nWorkOrder=WO-TEST");
            string err;
            Assert.True(f.CheckStation(psn, out err));
            // SetStation with a failing result returns false and with a passing one true. After
            // that, CheckStation and a second pass both fail.
            Assert.False(f.SetStation(psn, false, out err));
            Assert.True(f.SetStation(psn, true, out err));
            Assert.False(f.CheckStation(psn, out err));
            Assert.Equal("MTL_CheckStation failed: PSN " + psn + " has already passed station ST01", err);
            Assert.False(f.SetStation(psn, true, out err));
            // A PSN missing from the table fails because it is not in the configured work order.
            Assert.False(f.CheckStation("NOSUCH", out err));
            Assert.Contains("is not in work order WO-TEST", err);

            // CheckStation fails for a factory code other than 1 or 2, and errMsg names the code.
            Assert.False(Login("FactoryCode=3").CheckStation(psn, out err));
            Assert.Equal("Unknown factory code: 3", err);
        }

        [Fact]
        public void CalculatePwd2OverCrc16X25()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            // The third argument sets the byte order of the two-byte result: 1 gives 0x6E first
            // and 0 gives 0x90 first, for the usual nine-digit check input.
            Assert.Equal(new byte[] { 0x6E, 0x90 }, Qualcomm.QMSL.QualcomDirectionSender.CalculateCRC16_X25(check, check.Length, 1, 0xFFFF));
            Assert.Equal(new byte[] { 0x90, 0x6E }, Qualcomm.QMSL.QualcomDirectionSender.CalculateCRC16_X25(check, check.Length, 0, 0xFFFF));
            // CalculatePwd2 turns the input bytes into an eight-digit string; this value is pinned
            // so that any change to the computation shows.
            Assert.Equal("11542589", Login("WorkMode=lab").CalculatePwd2(Encoding.ASCII.GetBytes("861234567890011")));
        }
    }
}
