/*
 * Decides at startup whether an operator must pass a login dialog, and talks to a station-tracking
 * service for units under test. The constructor reads the "General" section of the Config: the
 * work mode, a factory code, and either HTTP host settings or MTL connection settings depending on
 * that code. ShowDialogIfNeed uses the stored work mode to show or skip the dialog. Login and Skip
 * Login end the dialog by hiding the form, while closing the window ends the program. CheckStation
 * and SetStation pick the HTTP web-service calls or the MTL_MES calls by factory code. mWorkMode
 * is shared by EnterLabModeOnce, IsNeedSubmitInfo and GetWorkMode.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;

using Qualcomm.QMSL;
namespace MESUtils
{
    public partial class FormUserCheck : Form
    {
        /// <summary>
        /// Values stored under the WorkMode key. LAB skips the dialog on every start, while
        /// LAB_ONCE skips it only until ShowDialogIfNeed next runs and resets the key to
        /// PRODUCTION.
        /// </summary>
        public static class WorkMode
        {
            public const string PRODUCTION = "production";
            public const string LAB = "lab";
            public const string LAB_ONCE = "labonce";
        }
        public static class SnType
        {
            public const string SN = "SN";
            public const string PSN = "PSN";
            public const string IMEI = "IMEI";
            public const string MEID = "MEID";
            public const string MAC = "MAC";
            public const string BT = "BT";
        }


        /// <summary>
        /// Key names in the Config file; all of them are read from or written to the SECTION_NAME
        /// section.
        /// </summary>
        public const string WORK_MODE = "WorkMode";
        public const string FACTORY_CODE = "FactoryCode";
        public const string SECTION_NAME = "General";
        public const string IP = "IP";
        public const string PORT = "Port";

        /// <summary>
        /// mWorkMode starts as the mode read in the constructor and changes only in
        /// ShowDialogIfNeed's default branch and in EnterLabModeOnce; IsNeedSubmitInfo and
        /// GetWorkMode read it.
        /// </summary>
        Config mConfig;
        string mWorkMode;

        /// <summary>
        /// Settings for the HTTP calls, filled only when the factory code is not "2"; mHMStation,
        /// mType and mUser are sent by CheckStation and SetStation.
        /// </summary>
        public string mIp;
        public string mPort;
        public string mHMStation;
        public string mType;
        public string mUser;

        /// <summary>
        /// mStation through mPassword are filled only when the factory code is "2" and are passed
        /// unchanged to MTL_MES.
        /// </summary>
        public string mFactoryCode;
        public string mStation;
        public string mWorkOrder;
        public string mHost;
        public string mDB;
        public string mUserName;
        public string mPassword;
        public FormUserCheck(Config config)
        {
            mConfig = config;
            InitializeComponent();
            // A missing FactoryCode counts as "1", the HTTP path.
            mFactoryCode = mConfig.ReadString(FormUserCheck.SECTION_NAME, FormUserCheck.FACTORY_CODE, "1");
            mWorkMode = mConfig.ReadString(FormUserCheck.SECTION_NAME, FormUserCheck.WORK_MODE, WorkMode.PRODUCTION);
            // Only one group of settings is loaded; the fields of the other group stay null for
            // the life of the form.
            if (mFactoryCode == "2")
            {
                mStation = mConfig.ReadString(FormUserCheck.SECTION_NAME, "Station", "");
                mWorkOrder = mConfig.ReadString(FormUserCheck.SECTION_NAME, "WorkOrder", "");
                mHost = mConfig.ReadString(FormUserCheck.SECTION_NAME, FormUserCheck.IP, "");
                mDB = mConfig.ReadString(FormUserCheck.SECTION_NAME, "DB", "");
                mUserName = mConfig.ReadString(FormUserCheck.SECTION_NAME, "UserName", "");
                mPassword = mConfig.ReadString(FormUserCheck.SECTION_NAME, "Password", "");
            }
            else
            {
                // Values in this branch are trimmed before they are used to build URLs; the "2"
                // branch keeps its values as read.
                mIp = mConfig.ReadString(FormUserCheck.SECTION_NAME, FormUserCheck.IP, "10.11.20.8").Trim();
                mPort = mConfig.ReadString(FormUserCheck.SECTION_NAME, FormUserCheck.PORT, "86").Trim();
                mHMStation = mConfig.ReadString(FormUserCheck.SECTION_NAME, "Station", "").Trim();
                mType = mConfig.ReadString(FormUserCheck.SECTION_NAME, "Type", "").Trim();
                mUser = mConfig.ReadString(FormUserCheck.SECTION_NAME, "User", "").Trim();
            }
           
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            //校验用户名密码
            if (!CheckInputValibility())
            {
                // CheckInputValibility has already put the reason into labTip; making it visible
                // here shows that reason. On success the tip stays hidden because the check hid it
                // first.
                labTip.Visible = true;
                return;
            }

            // Hiding a form shown with ShowDialog ends the modal loop, so ShowDialogIfNeed resumes
            // here with Tag still null and returns true.
            this.Hide();
        }

        private bool CheckInputValibility()
        {
            // Clears the tip from an earlier failed attempt before checking again.
            labTip.Visible = false;

            //校验用户名 空
            string userCode = this.tbUserCode.Text;
            // The checks run in order user code, password, res code, and the first empty box sets
            // the message. A box holding only spaces passes, because IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(userCode))
            {
                labTip.Text = "User code is null!";
                return false;
            }

            string passWord = this.tbPassword.Text;
            if (string.IsNullOrEmpty(passWord))
            {
                labTip.Text = "Password is null!";
                return false;
            }

            string resCode = tbResCode.Text;
            if (string.IsNullOrEmpty(resCode))
            {
                labTip.Text = "Res code is null!";
                return false;
            }

            return true;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Stores LAB_ONCE so that IsNeedSubmitInfo returns false for this run. The next call
            // to ShowDialogIfNeed writes PRODUCTION back and shows the dialog again.
            EnterLabModeOnce();
            this.Hide();
        }




        /// <summary>
        /// 检查工作模式，如果是生产工单，则强制弹出制程登录作业并强制输入信息
        ///              如果是lab模式或测试模式：不弹出制程登录作业，不强制输入信息，需要重启后才正常模式
        /// </summary>
        /// <returns></returns>
        public bool ShowDialogIfNeed()
        {
            // Reads the key again instead of using mWorkMode, so a mode written by another
            // instance sharing the Config is also seen.
            string workMode = mConfig.ReadString(SECTION_NAME, WORK_MODE, WorkMode.PRODUCTION);

            if (workMode == WorkMode.LAB)
            {
                // In LAB mode the dialog is never shown and the key is left alone, so every later
                // start also skips login.
                return true;
            }
            else if (workMode == WorkMode.PRODUCTION)
            {
                ShowDialog();
            }
            else
            {
                //默认量产
                mConfig.WriteString(SECTION_NAME, WORK_MODE, WorkMode.PRODUCTION);
                mWorkMode = WorkMode.PRODUCTION;
                ShowDialog();
            }


            // Tag is set only by FormUserCheck_FormClosing while the form is visible. A null Tag
            // therefore means the dialog ended through Login or Skip Login.
            if (this.Tag != null && (CloseReason)this.Tag == CloseReason.UserClosing)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// 与MES交互函数
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="station"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string Sync_CheckStation(string sn, string station, string type)
        {
            // The query is built by plain concatenation, so the values are sent as given. Any
            // exception becomes a string beginning "NG:", which CheckStation treats as a failure.
            string url = "http://"+mIp+":"+mPort+"/NPI.asmx/Sync_CheckStation?sn=" + sn + "&station=" + station + "&type=" + type;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                StreamReader sr;

                sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);

                string result = sr.ReadToEnd();

                sr.Close();

                return result;
            }
            catch (Exception ex)
            {
                return "NG: Sync_CheckStation发生异常：" + ex.Message;
            }
        }
        public string Sync_SetStation(string imei, string status, string station, string type, string user)
        {
            // Same pattern as Sync_CheckStation. The sn parameter carries the imei argument, and
            // errors come back as text containing "NG" instead of being thrown.
            string url = "http://" + mIp + ":" + mPort + "/NPI.asmx/Sync_SetStation?sn=" + imei + "&status=" + status + "&station=" + station + "&type=" + type + "&user=" + user;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                StreamReader sr;

                sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);

                string result = sr.ReadToEnd();

                sr.Close();

                return result;
            }
            catch (Exception ex)
            {
                return "NG: Sync_SetStation发生异常：" + ex.Message;
            }
        }

        public string ST02WriteWithPCBA(string imei, string psn, string user)
        {
            // Same pattern with upper-case parameter names. The caller gets the raw response text,
            // or an "NG:" message on any exception.
            string url = "http://" + mIp + ":" + mPort + "/NPI.asmx/ST02WriteWithPCBA?M_IMEI=" + imei + "&BarcodeSN=" + psn + "&USER=" + user;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                StreamReader sr;

                sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);

                string result = sr.ReadToEnd();

                sr.Close();

                return result;
            }
            catch (Exception ex)
            {
                return "NG: ST02WriteWithPCBA发生异常：" + ex.Message;
            }
        }
        public string M4020IMEIICCID(string imei, string iccid, string user)
        {
            // This method and the two GetUnitInfo methods have no catch, so network and HTTP
            // errors reach the caller as exceptions.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + mIp + ":" + mPort + "/NPI.asmx/M4020IMEIICCID?M_IMEI=" + imei + "&ICCID=" + iccid + "&user=" + user);
            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            StreamReader sr;
            sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            string retString = sr.ReadToEnd();
            sr.Close();
            return retString;
        }
        public string GetUnitInfo(string sn)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + mIp + ":" + mPort + "/NPI.asmx/GetUnitInfo?sn=" +sn);
            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            StreamReader sr;
            sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            string retString = sr.ReadToEnd();
            sr.Close();
            return retString;
        }
        public string GetUnitInfoOther(string sn, string station)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + mIp + ":" + mPort + "/NPI.asmx/GetUnitInfoOther?sn=" + sn +"&station="+station);
            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            StreamReader sr;
            sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            string retString = sr.ReadToEnd();
            sr.Close();
            return retString;
        }
        public bool GetAllInfo(string iSn, out string imei, out string wifi, out string bt,
            out string sn, out string errorMessage)
        {
            errorMessage = "";
            imei = "";
            wifi = "";
            bt = "";
            sn = "";
            // GetUnitInfo is called outside the try below, so a request failure is thrown to the
            // caller instead of going into errorMessage.
            string MESinfo = GetUnitInfo(iSn).Trim();
            if (MESinfo.Trim().Equals(""))
            {
                errorMessage = "GetAllInfo is null!";
                return false;
            }
            // Any response containing "NG" anywhere is treated as an error, even if the text sits
            // inside a field value.
            if (!MESinfo.Contains("NG"))
            {
                try
                {
                    // Expects at least five '|'-separated fields; the third field is not used. For
                    // "x>SN1|IMEI1|z|WIFI1|112233445566AB" this gives sn "SN1", imei "IMEI1", wifi
                    // "WIFI1" and bt "112233445566".
                    string[] fields = MESinfo.Split('|');
                    if (fields.Length >= 5)
                    {
                        // With no '>' in the field, LastIndexOf gives -1 and the whole field
                        // becomes sn.
                        sn = fields[0].Substring(fields[0].LastIndexOf(">") + 1);
                        imei = fields[1];
                        wifi = fields[3];
                        // A fifth field shorter than 12 characters makes Substring throw. The
                        // catch then returns false with the exception message.
                        bt = fields[4].Substring(0, 12);
                    }
                    else
                    {
                        errorMessage = "Mes return too few fields: " + MESinfo;
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    return false;
                }
            }
            errorMessage = "Mes return NG: " + MESinfo;
            return false;
        }
        public bool GetAllInfoOther(string iSn,string station, out string imei, out string wifi, out string bt,
            out string sn, out string errorMessage)
        {
            errorMessage = "";
            imei = "";
            wifi = "";
            bt = "";
            sn = "";
            // Same parsing as GetAllInfo, with the station passed through to GetUnitInfoOther.
            // Request failures are thrown here too.
            string MESinfo = GetUnitInfoOther(iSn, station).Trim();
            if (MESinfo.Trim().Equals(""))
            {
                errorMessage = "GetAllInfoOther is null!";
                return false;
            }
            if (!MESinfo.Contains("NG"))
            {
                try
                {
                    string[] fields = MESinfo.Split('|');
                    if (fields.Length >= 5)
                    {
                        sn = fields[0].Substring(fields[0].LastIndexOf(">") + 1);
                        imei = fields[1];
                        wifi = fields[3];
                        bt = fields[4].Substring(0, 12);
                    }
                    else
                    {
                        errorMessage = "Mes return too few fields: " + MESinfo;
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    return false;
                }
            }
            errorMessage = "Mes return NG: " + MESinfo;
            return false;
        }

        /// <summary>
        /// 记录当次开机免登录
        /// </summary>
        public void EnterLabModeOnce()
        {
            // The mode is saved to the Config as well as the field, so ShowDialogIfNeed sees
            // LAB_ONCE on the next start.
            mConfig.WriteString(SECTION_NAME, WORK_MODE, WorkMode.LAB_ONCE);
            mWorkMode = WorkMode.LAB_ONCE;
            this.Hide();
        }

        /// <summary>
        /// 是否需要提交生产结果数据
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSubmitInfo()
        {
            // Only PRODUCTION returns true. LAB_ONCE and LAB both return false.
            if (mWorkMode == WorkMode.PRODUCTION)
            {
                return true;
            }
            return false;
        }

        private void FormUserCheck_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Mono ends a hidden modal dialog (Login, Skip Login) with UserClosing too.
            if (!this.Visible)
            {
                return;
            }
            // Stores the reason for ShowDialogIfNeed, which returns false when it is UserClosing.
            this.Tag = e.CloseReason;
            if (e.CloseReason == CloseReason.UserClosing)
            {
                //直接关闭窗体则退出程序
                Application.Exit();
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_DRAGMOVE = 0xF012;

            // Both values are Windows system-command codes, compared against the message's WParam.
            // Every other message, including other system commands, goes to the base handler.
            if (m.Msg == WM_SYSCOMMAND && m.WParam == (IntPtr)SC_DRAGMOVE)
            {
                // 阻止拖动窗口
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Everything except "lab" maps to "production", including "labonce".
        /// </summary>
        public static string MapWorkModeText(string text)
        {
            switch (text)
            {
                case "lab":
                    return "lab";
                case "production":
                default:
                    return "production";
            }
        }

        /// <summary>
        /// Keeps the three known modes and maps anything else, including null, to "production".
        /// </summary>
        public static string MapWorkMode(string workMode)
        {
            switch (workMode)
            {
                case "lab":
                    return "lab";
                case "labonce":
                    return "labonce";
                case "production":
                default:
                    return "production";
            }
        }

        public string GetWorkMode()
        {
            return MapWorkMode(mWorkMode);
        }

        private void FormUserCheck_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so Enter pressed in any text box reaches this handler.
            // btnLogin_Click does not use its arguments, which is why nulls are passed.
            if (e.KeyChar == '\r')
            {
                btnLogin_Click(null, null);
            }
        }
        public string CalculatePwd2(byte[] data)
        {
            byte[] m_PW = new byte[8];
            string result = null;
            byte[] temp1 = new byte[2];
            byte[] temp2 = new byte[2];
            // Both CRCs run over the whole data array with different final arguments, and each
            // returns at least two bytes. A null data array throws at data.Length.
            temp1 = QualcomDirectionSender.CalculateCRC16_X25(data, data.Length, 1, 0x4095);
            temp2 = QualcomDirectionSender.CalculateCRC16_X25(data, data.Length, 1, 0x2057);
            #region Hash4

            // Splits each 2-byte CRC into four nibbles, in this order: low nibble of byte 0, high
            // nibble of byte 0, low nibble of byte 1, high nibble of byte 1.
            int C0N3 = (temp1[0] & 0x0f);
            int C0N2 = (temp1[0] >> 4 & 0x0f);
            int C0N1 = (temp1[1] & 0x0f);
            int C0N0 = (temp1[1] >> 4 & 0x0f);

            int C1N3 = (temp2[0] & 0x0f);
            int C1N2 = (temp2[0] >> 4 & 0x0f);
            int C1N1 = (temp2[1] & 0x0f);
            int C1N0 = (temp2[1] >> 4 & 0x0f);

            // Every nibble is folded into a single decimal digit: values 0 to 9 are kept, and 10
            // to 15 become 15 minus the value, giving 5 down to 0. For example, a first byte of
            // 0x3A gives digits 5 then 3.
            if (C0N3 > 9)
                m_PW[0] = (byte)(0x0f - C0N3);
            else
                m_PW[0] = (byte)C0N3;

            if (C0N2 > 9)
                m_PW[1] = (byte)(0x0f - C0N2);
            else
                m_PW[1] = (byte)C0N2;

            if (C0N1 > 9)
                m_PW[2] = (byte)(0x0f - C0N1);
            else
                m_PW[2] = (byte)C0N1;

            if (C0N0 > 9)
                m_PW[3] = (byte)(0x0f - C0N0);
            else
                m_PW[3] = (byte)C0N0;

            if (C1N3 > 9)
                m_PW[4] = (byte)(0x0f - C1N3);
            else
                m_PW[4] = (byte)C1N3;

            if (C1N2 > 9)
                m_PW[5] = (byte)(0x0f - C1N2);
            else
                m_PW[5] = (byte)C1N2;

            if (C1N1 > 9)
                m_PW[6] = (byte)(0x0f - C1N1);
            else
                m_PW[6] = (byte)C1N1;

            if (C1N0 > 9)
                m_PW[7] = (byte)(0x0f - C1N0);
            else
                m_PW[7] = (byte)C1N0;
            #endregion
            // result starts as null, and appending each byte adds its decimal text. Since every
            // value is 0 to 9, the result is always exactly eight digit characters.
            for (int i = 0; i < m_PW.Length; i++)
            {
                result += m_PW[i];
            }
            return result;
        }
        #region MTL管局相关函数

        public bool MTL_CheckStation(string psn, out string errMsg)
        {
            errMsg = "";
            // Passes all six stored MTL settings plus the psn; on failure the errMsg from MTL_MES
            // is kept and given a prefix.
            if (!MTL_MES.CheckStation(mStation, mWorkOrder, mHost, mDB, mUserName, mPassword, psn, out errMsg))
            {
                errMsg = "MTL_CheckStation failed: " + errMsg;
                return false;
            }
            return true;
        }

        public bool MTL_SetStation(string psn, out string errMsg)
        {
            errMsg = "";
            // Uses the same settings as MTL_CheckStation, so both need the factory code "2" branch
            // of the constructor.
            if (!MTL_MES.SetStation(mStation, mWorkOrder, mHost, mDB, mUserName, mPassword, psn, out errMsg))
            {
                errMsg = "MTL_SetStation failed: " + errMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region 兼容MTL函数调用的公共函数
        public bool CheckStation(string psn, out string errMsg)
        {
            errMsg = "";

            // Only "1" takes the HTTP path, even though the constructor loads HTTP settings for
            // any code other than "2". On this path errMsg stays empty, and pass or fail depends
            // only on whether the reply contains "NG".
            if (mFactoryCode == "1")
            {
                if (Sync_CheckStation(psn, this.mHMStation, this.mType).Contains("NG"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (mFactoryCode == "2")
            {
                // errMsg comes back filled by MTL_CheckStation with its prefix.
                if (MTL_CheckStation(psn, out errMsg))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Reached for codes such as "3": the settings loaded, but neither backend is
                // called.
                errMsg = "Unknown factory code: " + mFactoryCode;
                return false;
            }
        }

        public bool SetStation(string psn, bool result, out string errMsg)
        {
            errMsg = "";
            if (mFactoryCode == "1")
            {
                // The test result is sent as the status "PASS" or "NG". Success again means only
                // that the reply contains no "NG".
                if (Sync_SetStation(psn, result ? "PASS" : "NG", this.mHMStation, this.mType, this.mUser).Contains("NG"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (mFactoryCode == "2")
            {
                // With factory code "2", MTL_MES is called only for a passing result. A failing
                // result returns false at once, with an empty errMsg.
                if (result)
                {
                    if (MTL_SetStation(psn, out errMsg))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                errMsg = "Unknown factory code: " + mFactoryCode;
                return false;
            }
        }
        #endregion
    }
}
