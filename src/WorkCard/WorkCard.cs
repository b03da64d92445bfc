/*
 * Sends a firmware file to a device over a serial port and checks a web server for newer versions
 * of this program. The user picks a port and a .bin file. The upgrade button then opens the file
 * and starts a background thread that sends it in packets through Uart. That thread waits for each
 * reply signalled by Uart.Receive and reports progress to the UI thread through UpdateProcessInfo,
 * with mAppInfo as the state the click handler and the thread share. Separately, a timer downloads
 * a version INI, fetches a newer helper upgrade program when there is one, and offers to hand over
 * to it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.IO;
using wyProfile;
using wyUpgrade;

namespace WorkCard
{
    public partial class WorkCard : DevExpress.XtraEditors.XtraForm, IMessageFilter
    {
        protected override CreateParams CreateParams
        { 
            get
            {
                 CreateParams cp = base.CreateParams;
                 cp.ExStyle |= 0x02000000;
                 return cp;
            }
        }
        /// <summary>
        /// Maximum file bytes per packet, so a 1000-byte file goes out as chunks of 256, 256, 256
        /// and 232.
        /// </summary>
        public const int PACKET_DATA_LEN = (256);
        /// <summary>
        /// Working directory taken once at type initialization, with a trailing backslash; INI
        /// files, the helper executable and downloads are all resolved against it.
        /// </summary>
        private static string mRunDir = System.Environment.CurrentDirectory + "\\";

        Thread mWorkThread = null;
        wyCommon.Common mCommon;
        talraTo.Uart mUart;
        Profile mProfile = new Profile();
        Upgrade mUpgrade = new Upgrade(mRunDir);
        static string mUpgradeExeUrl = "http://updates.example/pcTools/upgrade/";
        static string mAppUrl = "http://updates.example/pcTools/WorkCard/";

        static string mUpgradeName = "upgrade.exe";
        static string mAppName = "WorkCard.exe";
        static string mIniName = "config.ini";
        static string mIniName_ = "config_.ini";
        const string TITLE_NAME = "升级工具  V";
        const int SW_VER_CODE = 1;

        const string SW_VER_NAME = "1.0.1";

        const string INI_VER_SECTION = "VERSION";
        const string APP_VERCODE_KEY = "AppVerCode";
        const string APP_UPDATES = "Updates";
        const string UPGRADE_VERCODE_KEY = "UpgradeVerCode";
        const string UPGRADE_VERNAME_KEY = "UpgradeVerName";
        /// <summary>
        /// Ten minutes in milliseconds; after the first tick the timer runs at this interval, and
        /// the tick handler compares against it to tell the first tick from later ones.
        /// </summary>
        static int TIMER_INTERVAL = 1000 * 60 * 10;

        /// <summary>
        /// Transfer state shared with workThread: the open file stream, its size, the offset
        /// acknowledged so far and the failure count.
        /// </summary>
        public AppInfo_st mAppInfo;

        /// <summary>
        /// The controls must exist before serialPort1 is handed to Uart and before the port list
        /// fills comNo; the message filter lets PreFilterMessage see messages for the whole
        /// application.
        /// </summary>
        public WorkCard()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            InitializeComponent();
            Application.AddMessageFilter(this);
            Text = TITLE_NAME + SW_VER_NAME;
            mCommon = new wyCommon.Common();
            mUart = new talraTo.Uart(serialPort1, UartRecvCallBack);
            mUart.Refresh(comNo);
            mAppInfo = new AppInfo_st();
        }

        /// <summary>
        /// Disposes the form, including the serial port it holds, and then ends the process, so no
        /// code after this call runs.
        /// </summary>
        public void ApplicationExit()
        {
            Dispose(true);
            Application.Exit();
            Environment.Exit(0);
        }

        private void WorkCard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close the user starts is cancelled and turned into a full process exit; other
            // close reasons go ahead normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                ApplicationExit();
    
            }
        }

        private void btnComOpen_Click(object sender, EventArgs e)
        {
            if (mUart.IsOpen())
            {
                mUart.Close();
                btnComOpen.BackColor = Color.Transparent;
                btnComOpen.Text = "打开";
                comNo.Enabled = true;
            }
            else
            {
                bool rv = mUart.Open(comNo.Text);
                if (!rv)
                {
                    MessageBox.Show("打开串口失败", "提示"); 
                }
                else
                {
                    btnComOpen.BackColor = Color.FromArgb(128, 255, 128);
                    btnComOpen.Text = "关闭";
                    comNo.Enabled = false;
                }
            }
        }

        private void comNo_DropDown(object sender, EventArgs e)
        {
            mUart.Refresh(comNo);
        }

        /// <summary>
        /// Receive callback for Uart that does nothing; workThread picks up replies through WaitSem
        /// and GetRecvData instead.
        /// </summary>
        private void UartRecvCallBack(byte[] recvData, int recvLen)
        {
            
        }

        private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            mUart.Receive();
        }

        private void btn_select_Click(object sender, EventArgs e)
        {
            OpenFileDialog saveFileDialog = new OpenFileDialog();
            saveFileDialog.InitialDirectory = System.Environment.CurrentDirectory+"\\";
            saveFileDialog.Filter = "程序文件|*.bin|所有文件|*.*";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FilterIndex = 1;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                soft_path.Text = saveFileDialog.FileName;
            }
        }

        void updateWidgetState(bool enable)
        {
            comNo.Enabled = enable;
            btnComOpen.Enabled = enable;
            btn_select.Enabled = enable;
            btn_upgrade.Enabled = enable;
            soft_path.Enabled = enable;

        }

        /// <summary>
        /// Checks run in order, open port first and readable file second; either failure shows a
        /// message and starts no transfer.
        /// </summary>
        private void btn_upgrade_Click(object sender, EventArgs e)
        {
            if (!mUart.IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }

            mAppInfo.fs = null;
            try
            {
                mAppInfo.fs = File.OpenRead(soft_path.Text);
            }
            catch
            {
            }

            if (mAppInfo.fs != null)
            {
                long len = mAppInfo.fs.Length;
                soft_size.Text = "0/" + len.ToString();
                progressBar.Value = 0;
                progressBar.Minimum = 0;
                progressBar.Maximum = (int)len;
            }
            else
            {
                MessageBox.Show("程序文件读取异常,无法升级", "提示");
                return;
            }

            updateWidgetState(false);
            up_status.Text = "升级中...";

            mAppInfo.fileSize = (UInt32)mAppInfo.fs.Length;
            mAppInfo.offset = 0;
            mAppInfo.failCount = 0;
            mWorkThread = 
                new Thread(new ThreadStart(workThread));
            
            mWorkThread.IsBackground = true;
            mWorkThread.Start(); 
            
        }

        private delegate void UpdateUIDelegate(int appSize, int appOffset, bool isEnd);

        /// <summary>
        /// Can be called from any thread: off the UI thread it posts itself with BeginInvoke and
        /// returns at once. At the end of a transfer it re-enables the controls, and the result
        /// counts as a success only if the offset reached the size.
        /// </summary>
        private void UpdateProcessInfo(int appSize, int appOffset, bool isEnd)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateUIDelegate(UpdateProcessInfo), appSize, appOffset, isEnd);
            }
            else
            {
                if (isEnd)
                {
                    updateWidgetState(true);
                    soft_size.Text = "0";
                    progressBar.Value = 0;
                    if (appOffset >= appSize)
                    {
                        up_status.Text = "升级完成";
                    }
                    else
                    {
                        up_status.Text = "升级失败";
                    }
                }
                else
                {
                    soft_size.Text = appOffset.ToString() + "/" + appSize.ToString(); 
                    progressBar.Value = appOffset;
                }
            }
        }

        /// <summary>
        /// Stop-and-wait loop. Each round seeks to the acknowledged offset, so a retry resends the
        /// same chunk, sends one packet, and waits up to one second for a reply. The offset
        /// advances by the curSize the device reports, not by the bytes sent.
        /// </summary>
        private void workThread()
        {
            TX_INFO_ST tx = new TX_INFO_ST();
            RX_INFO_ST rx = new RX_INFO_ST();
            // Used both to send and to receive, so it must hold the full marshaled TX_INFO_ST,
            // which COM_StructToBytes writes into it.
            byte[] recvBuf = new byte[256+20];
            tx.data = new byte[PACKET_DATA_LEN];
            
            while (mAppInfo.offset < mAppInfo.fileSize)
            {
            
                mAppInfo.fs.Seek(mAppInfo.offset, SeekOrigin.Begin);
                tx.ver = 1;
                // Read returns fewer than 256 bytes only for the last chunk; curSize carries the
                // real count, and the rest of data still holds bytes from the chunk before.
                tx.curSize = (UInt16)mAppInfo.fs.Read(tx.data, 0, PACKET_DATA_LEN);
                tx.appSize = mAppInfo.fileSize;
                tx.appOffset = mAppInfo.offset;
                int len = mCommon.COM_StructToBytes(tx, recvBuf);
                // Byte 0 is overwritten with the 8-bit sum of bytes 1 to len-1, so the struct's
                // first field is the checksum slot; replies are checked the same way.
                recvBuf[0] = mCommon.COM_CheckSum(recvBuf, 1, len);
                mUart.Send(recvBuf, len);

                if (mUart.WaitSem(1000))
                {
                    int recvLen = mUart.GetRecvData(ref recvBuf);
                    mUart.CleanRecv();
                    rx = (RX_INFO_ST)mCommon.COM_BytesToStruct(recvBuf, 0, recvLen, typeof(RX_INFO_ST));
                    // A reply is accepted only if its chk field matches that sum and it
                    // acknowledges at least one byte; anything else counts as a failure.
                    if (rx.chk == mCommon.COM_CheckSum(recvBuf, 1, recvLen) && rx.curSize > 0)
                    {
                        mAppInfo.offset += rx.curSize;
                        UpdateProcessInfo((int)mAppInfo.fileSize, (int)mAppInfo.offset, false);
                        continue;
                    }
                }

                // Failures add up over the whole transfer and are not reset on success, so 50 of
                // them in total stop it; the offset is then below the size and the end report
                // shows failure.
                mAppInfo.failCount++;
                if (mAppInfo.failCount >= 50)
                {
                    break;
                }
            }

            mAppInfo.fs.Close();
            UpdateProcessInfo((int)mAppInfo.fileSize, (int)mAppInfo.offset, true);
        }

        /// <summary>
        /// Filter for the whole application: a message with this id brings the form back from
        /// minimized and is consumed, and all other messages pass through.
        /// </summary>
        public bool PreFilterMessage(ref Message msg)
        {
            const int WM_SETSINGLEINSTANCE = 0xABCD;
            if (msg.Msg == WM_SETSINGLEINSTANCE)
            {
                if (this.WindowState == FormWindowState.Minimized)
                {
                    //还原窗体显示     
                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                    //激活窗体并给予它焦点     
                    this.Focus();
                }
                return true;
            }
            return false;
        } 

        /// <summary>
        /// 开始执行版本升级程序
        /// </summary>
        private void StartUpgradeProcess()
        {
            // The helper program gets the app address, the app name and both INI names joined by
            // '|', and this program exits right after starting it.
            string upgradeFilePathAndName = mRunDir + mUpgradeName;
            string args = mAppUrl + "|" + mAppName + "|" + mIniName + "|" + mIniName_;

            if (File.Exists(upgradeFilePathAndName))
            {
                System.Diagnostics.Process.Start(upgradeFilePathAndName, args);
                ApplicationExit();
            }
            else
            {
                MessageBox.Show("升级文件缺失，无法完成版本升级。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Runs on the UI thread, first 3 seconds after start and later every TIMER_INTERVAL. The
        /// timer is stopped so no tick starts while the downloads or the message box are still
        /// open, and it is restarted at the end even if the download failed.
        /// </summary>
        private void timerCheckVer_Tick(object sender, EventArgs e)
        {
            //关闭定时器
            timerCheckVer.Stop();
            //下载服务器版本信息

            if (mUpgrade.Upgrade_Download(mAppUrl, mIniName, mIniName_))
            {
                //此步为第一次运转程序，查看本地是否含有版本信息的文件，如没有，则是从服务器复制一份。
                if (!File.Exists(mRunDir + mIniName))
                {
                    // On the first run there is no local INI, so the downloaded copy becomes the
                    // local one; both version codes then match and the helper is not fetched.
                    File.Copy(mRunDir + mIniName_, mRunDir + mIniName, true);
                }

                //比较服务器升级文件的版本号和本地的版本号是否一致
                int VerCodeInServer, VerCodeInCore;
                
                VerCodeInCore = mProfile.ReadIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, mRunDir + mIniName);
                VerCodeInServer = mProfile.ReadIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, mRunDir + mIniName_);

                if (VerCodeInCore < VerCodeInServer)
                {
                    // The local INI takes the new helper code and name only after the helper
                    // downloads successfully, so a failed download is tried again on the next
                    // tick.
                    if (mUpgrade.Upgrade_Download(mUpgradeExeUrl, mUpgradeName, mUpgradeName))
                    {
                        mProfile.WriteIntValue(INI_VER_SECTION, UPGRADE_VERCODE_KEY, VerCodeInServer, mRunDir + mIniName);

                        string tempVerName = mProfile.ReadStringValue(INI_VER_SECTION, UPGRADE_VERNAME_KEY, mRunDir + mIniName_);
                        mProfile.WriteStringValue(INI_VER_SECTION, UPGRADE_VERNAME_KEY, tempVerName, mRunDir + mIniName);
                    }

                }

                //提醒用户是否升级
                int VerCodeInLocal = SW_VER_CODE;
                int VerCodeInConfig = mProfile.ReadIntValue(INI_VER_SECTION, APP_VERCODE_KEY, mRunDir + mIniName_);

                if (VerCodeInLocal < VerCodeInConfig)
                {
                    // The interval still has its designer value only on the first tick, so the
                    // user is asked at most once per run.
                    if (timerCheckVer.Interval != TIMER_INTERVAL)
                    {
                        string appUpdateTips = mProfile.ReadStringValue(INI_VER_SECTION, APP_UPDATES, mRunDir + mIniName_);

                        string askUpdateTips;
                        if (appUpdateTips != "")
                        {
                            askUpdateTips = "发现新版本，是否立即升级？\r\n更新点:\r\n" + appUpdateTips;
                        }
                        else
                        {
                            askUpdateTips = "发现新版本，是否立即升级？";
                        }

                        if (DialogResult.Yes == MessageBox.Show(askUpdateTips, "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            StartUpgradeProcess();
                        }
                    }
                }
            }

            //设置下次执行同步时间
            timerCheckVer.Interval = TIMER_INTERVAL;
            timerCheckVer.Start();
        }
    }
}
