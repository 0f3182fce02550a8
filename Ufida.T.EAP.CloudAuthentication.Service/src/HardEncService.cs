/*
 * Caches the rights read from a hardware dongle in a shared synchronized hashtable and answers
 * license queries from that cache. The static constructor starts a background task that calls
 * timerCallback about once a minute. That callback re-reads the dongle through ReadHardDog5 and
 * rebuilds the cache when the plugged state changes or the IHD entry is missing or zero. With a
 * dongle present, FillDogHash parses its rights text into per-code entries, zero-fills codes the
 * dongle lacks and copies values between related codes; without a dongle, FillNoDogHash writes
 * zero entries. Queries first call FirstReadDogInfo so at least one read has happened, and most
 * then lock the table's SyncRoot while they read it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Ufida.T.EAP.CloudAuthentication.Interface;
using Ufida.T.EAP.DataStruct.Context;


namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// 正式buy版服务类
    /// </summary>
    public class HardEncService : IDogService
    {
        /// <summary>
        /// Keys are right codes or entries such as IHD, DRS, CNS, U1 and U2. Each value is a boxed
        /// HashValue_st whose nAuth holds the number and whose Rights holds the text. Multi-step
        /// reads and rebuilds hold SyncRoot so they see a consistent table.
        /// </summary>
        private static System.Collections.Hashtable moduleSitesHs = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

        /// <summary>
        /// The HasDog state seen by the previous refresh; a difference from the current state marks
        /// the dongle as plugged in or removed.
        /// </summary>
        private static bool DogIsPlugged = false;

        /// <summary>
        /// Stays true until the first refresh completes; both FirstReadDogInfo and timerCallback
        /// set it to false.
        /// </summary>
        private static bool FirstReadDog = true;

        private static object _obj = new object();

        #region 构造函数

        private static bool _isStartTimer = false;

        /// <summary>
        /// The loop refreshes immediately and then waits 60000 ms by joining its own thread, which
        /// blocks for the full timeout. The task never ends, so refreshing continues for the life
        /// of the process.
        /// </summary>
        static HardEncService()
        {
            if (_isStartTimer == false)
            {
                lock (_obj)
                {
                    if (_isStartTimer == false)
                    {
                        _isStartTimer = true;
                        Task.Factory.StartNew(() =>
                        {
                            while (true)
                            {
                                timerCallback(null);
                                Thread.CurrentThread.Join(60000);
                            }
                        });
                    }
                }
            }
        }
        


        #endregion

        #region 私有方法
        /// <summary>
        /// Performs one synchronous refresh on first use, so a query made before the background
        /// loop has finished its first pass still sees dongle data.
        /// </summary>
        private static void FirstReadDogInfo()
        {
            if (FirstReadDog)
            {
                timerCallback(null);
                FirstReadDog = false;
            }

        }

        [DllImport("SX80SGV.dll", EntryPoint = "SX80SGV", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SX80SGV(string szFileName, string szTHRights, string barcode); //电子锁 校验文件hash

        /// <summary>
        /// Returns 0 when there is no valid dongle, for the T dog, or when verification passes. It
        /// returns 1 when the native check returns -7, 2 for any other nonzero result (which is
        /// logged), and 3 when an exception is thrown. The file checked is the barcode plus ".cjt"
        /// in the 32-bit system folder; for example, barcode AB12 gives AB12.cjt.
        /// </summary>
        public int CheckFile(VersionTypeEnum versionType)
        {
            try
            {
                if (!IsHasDog(versionType))
                {
                    return 0;
                }
                if (IsTDog())
                {
                    return 0;
                }

                var barcode = GetMyDogBarcodeString();
                var fileName = barcode + ".cjt";

                var TPRight = new StringBuilder(4096);
                // GetMyTHRights replaces the reference with the cached DRS builder, or with a new
                // builder made from the dongle text, so the 4096 capacity does not limit the
                // result.
                GetMyTHRights(ref TPRight, 4096);//Support GetMyTHRights内部不检测桶狗
                string rights = TPRight.ToString();
                int result = -1;
                result = ReadHardDog5.CheckFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), fileName), rights, barcode);


                if (result == 0)
                {
                    return 0;
                }
                else if (result == -7)
                {
                    return 1;
                }
                else
                {
                    LoggerAdapterForDog.Error("Faild veryfy file" + result);
                    return 2;
                }

            }
            catch (Exception ex)
            {
                LoggerAdapterForDog.Error(ex.Message);
                return 3;
            }
        }

        /// <summary>
        /// Reads the raw rights text from ReadHardDog5 rather than the cache, and looks for the
        /// semicolon form of the marker.
        /// </summary>
        public bool IsTDog()
        {
            FirstReadDogInfo();
            return ReadHardDog5.m_ProductAuth.Rights.Contains("RC:0;OO:50");
        }

        /// <summary>
        /// Any nonzero result from CheckPirateVer counts as true.
        /// </summary>
        public bool IsPirateVer()
        {
            if (ReadHardDog5.CheckPirateVer() == 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region 对外接口方法

        /// <summary>
        /// currentDate is not read.
        /// </summary>
        public bool IsValidTDog(Int32 currentDate)
        {
            return IsTDog();
        }

        /// <summary>
        /// 判断指定加密锁是否存在 应使用场景：加载界面主入口时调用
        /// </summary>
        /// <param name="versionType">版本类型</param>
        /// <returns>如果存在则返回true 否则返回false</returns>
        public bool IsHasDog(VersionTypeEnum versionType)
        {

            // Monitor locks are re-entrant, so the nested SyncRoot locks taken by timerCallback
            // and MyServiceTime inside this lock do not deadlock.
            lock (moduleSitesHs.SyncRoot)
            {
                FirstReadDogInfo();
                // Once IHD exists, the answer comes from it alone: 109 means yes. The release-date
                // check below then runs only when the entry is missing, for example after a
                // rebuild.
                if (moduleSitesHs.Contains("IHD"))
                {
                    return ((HashValue_st)moduleSitesHs["IHD"]).nAuth == 109;
                }

                Boolean boolresult = ReadHardDog5.m_ProductAuth.HasDog;
                if (boolresult)
                {
                    //桶狗不需要校验权限
                    if (IsTDog())
                    {
                        boolresult = true;

                    }
                    else
                    {
                        // A dongle that is not a T dog must hold rights for the requested edition.
                        boolresult = HasPDogRights(versionType);
                    }

                }
                if (boolresult)
                {
                    // The cached verdict does not include the date comparison that follows.
                    Add2Hash("IHD", 0, 109, null);
                }
                else
                {
                    Add2Hash("IHD", 0, 0, null);
                }

                // The comparison is made on every uncached call. For example, with no U1 entry
                // MyServiceTime gives "0", which is below the release value, so CompareTimeRes
                // returns 1 and this call returns false even though IHD may hold 109.
                int res = CompareTimeRes();
                if (res != 0)
                {
                    return false;
                }

                return boolresult;
            }


        }

        /// <summary>
        /// Returns the "Agent:Customer" text stored under CNS. It returns an empty string when the
        /// entry is missing or an exception occurs; without a dongle, CNS holds empty text.
        /// </summary>
        public string GetCustomer()
        {
            try
            {
                lock (moduleSitesHs.SyncRoot)
                {
                    FirstReadDogInfo();
                    if (moduleSitesHs.Contains("CNS"))
                    {
                        return ((HashValue_st)moduleSitesHs["CNS"]).Rights.ToString();
                    }
                    return "";
                }

            }
            catch (Exception e)
            {
                var x = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Read directly from ReadHardDog5, not from the cache.
        /// </summary>
        public string GetMyDogIDString()
        {
            FirstReadDogInfo();
            return ReadHardDog5.m_ProductAuth.SenseId;
        }

        public string GetMyDogBarcodeString()
        {
            FirstReadDogInfo();
            return ReadHardDog5.m_ProductAuth.Barcode;
        }
        /// <summary>
        /// Returns the cached number for the right code in PNo; for example, rights "U3:5" make
        /// MyTHRight("U3") return 5. A code that is not cached returns 50 for the T dog, whose DRS
        /// text is "RC:1,OO:50", and 0 otherwise. CurDate and cipher are not read.
        /// </summary>
        public Int32 MyTHRight(StringBuilder PNo, Int16 CurDate, StringBuilder cipher)
        {
            lock (moduleSitesHs.SyncRoot)
            {
                FirstReadDogInfo();
                if (moduleSitesHs.Contains(PNo.ToString()))
                {
                    return ((HashValue_st)moduleSitesHs[PNo.ToString()]).nAuth;
                }
                if (moduleSitesHs.Contains("DRS"))
                {
                    HashValue_st hs = (HashValue_st)moduleSitesHs["DRS"];
                    if (hs.Rights != null)
                    {
                        if (hs.Rights.ToString().Contains("RC:1,OO:50"))
                        {
                            return (int)50;
                        }
                    }
                }
                return 0;
            }

        }
        public Boolean GetDogType()
        {
            return true;
        }
        /// <summary>
        /// Returns the U2 value if cached. Otherwise it returns 0 for the T dog and -1 in every
        /// other case.
        /// </summary>
        public Int32 MyServiceType()
        {
            lock (moduleSitesHs.SyncRoot)
            {
                FirstReadDogInfo();
                if (moduleSitesHs.Contains("U2"))
                {
                    return ((HashValue_st)moduleSitesHs["U2"]).nAuth;
                }
                if (moduleSitesHs.Contains("DRS"))
                {
                    HashValue_st hs = (HashValue_st)moduleSitesHs["DRS"];
                    if (hs.Rights != null && hs.Rights.ToString().Contains("RC:1,OO:50"))
                    {
                        return 0;

                    }
                }
                return -1;
            }


        }

        /// <summary>
        /// Maps major.minor of this assembly's product version: "11.60" gives 1160 and "11.51"
        /// gives 1151. Any other pair gives 1150; for example, minor part 6 formats as "11.6",
        /// which matches neither.
        /// </summary>
        public int GetProductVersion()
        {
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            string version = string.Format("{0}.{1}", fv.ProductMajorPart, fv.ProductMinorPart);
            if (version == "11.60")
            {
                return 1160;
            }
            else if (version == "11.51")
            {
                return 1151;
            }
            else
            {
                return 1150;
            }
        }

        /// <summary>
        /// Returns the U1 number as text, or "0" when U1 is absent. CompareTimeRes parses this
        /// result as an integer and compares it with the release value.
        /// </summary>
        public string MyServiceTime()
        {
            lock (moduleSitesHs.SyncRoot)
            {
                FirstReadDogInfo();
                if (moduleSitesHs.Contains("U1"))
                {
                    HashValue_st hsOut = (HashValue_st)moduleSitesHs["U1"];
                    var time = ServiceTime(hsOut.nAuth);
                    return time.ToString();
                }
                if (moduleSitesHs.Contains("DRS"))
                {

                    HashValue_st hs = (HashValue_st)moduleSitesHs["DRS"];
                    if (hs.Rights != null)
                    {
                        if (hs.Rights.ToString().Contains("RC:1,OO:50"))
                        {
                            return "0";
                        }
                    }
                }
                return "0";
            }

        }

        /// <summary>
        /// Hands back the cached DRS builder itself, so a caller that edits it changes the cache.
        /// The return value is DRS's nAuth, which Add2Hash always stores as 0. When DRS is missing,
        /// a builder is made from the dongle text and cached as DRS. ibuffer is not read.
        /// </summary>
        public int GetMyTHRights(ref StringBuilder pbuffer, Int32 ibuffer)
        {
            lock (moduleSitesHs.SyncRoot)
            {
                FirstReadDogInfo();
                if (moduleSitesHs.Contains("DRS"))
                {
                    HashValue_st hs = (HashValue_st)moduleSitesHs["DRS"];
                    pbuffer = hs.Rights;
                    return hs.nAuth;
                }
                else
                {
                    pbuffer = new StringBuilder(ReadHardDog5.m_ProductAuth.Rights);
                    //获取加密锁信息
                    Add2Hash("DRS", 0, 0, pbuffer.ToString());
                }
                return 0;
            }

        }

        #endregion

        #region HashValueCll

        /// <summary>
        /// Exceptions are logged and swallowed. When a refresh fails, DogIsPlugged and FirstReadDog
        /// keep their previous values and the next pass tries again.
        /// </summary>
        public static void timerCallback(object state)
        {
            try
            {
                LoggerAdapterForDog.Info("开始刷新。");
                LoggerAdapterForDog.Info("HasDog Before Refresh:" + (ReadHardDog5.m_ProductAuth.HasDog ? "TRUE" : "FALSE"));
                ReadHardDog5.ReadInfo();
                LoggerAdapterForDog.Info("Rights:" + ReadHardDog5.m_ProductAuth.Rights);
                LoggerAdapterForDog.Info("HasDog:" + (ReadHardDog5.m_ProductAuth.HasDog ? "TRUE" : "FALSE"));
                LoggerAdapterForDog.Info("LastDogPlugined:" + (DogIsPlugged ? "TRUE" : "FALSE"));
                // A rebuild is needed when the dongle was plugged in or removed since the last
                // pass.
                Boolean needUpdate = (DogIsPlugged != ReadHardDog5.m_ProductAuth.HasDog);
                if (needUpdate == false)
                {
                    // An empty table or a missing IHD entry also forces a rebuild; IHD is written
                    // only by IsHasDog.
                    if (moduleSitesHs.Count < 1)
                    {
                        needUpdate = true;
                    }
                    else if (moduleSitesHs["IHD"] == null)
                    {
                        needUpdate = true;
                    }
                    else if (((HashValue_st)moduleSitesHs["IHD"]).nAuth == 0)
                    {
                        needUpdate = true;
                    }
                }
                LoggerAdapterForDog.Info("needUpdate:" + (needUpdate ? "true" : "false。"));

                if (needUpdate)
                {
                    LoggerAdapterForDog.Info("FillDogData:has dog:" + (ReadHardDog5.m_ProductAuth.HasDog ? "true" : "false"));
                    // The table is cleared and refilled under SyncRoot, so queries that take the
                    // same lock never see it half-filled.
                    lock (moduleSitesHs.SyncRoot)
                    {
                        moduleSitesHs.Clear();
                        if (ReadHardDog5.m_ProductAuth.HasDog)
                        {
                            FillDogHash();
                        }
                        else
                        {
                            FillNoDogHash();
                        }
                    }
                }
                // Recorded after the rebuild so the next pass compares against this read.
                DogIsPlugged = ReadHardDog5.m_ProductAuth.HasDog;
                LoggerAdapterForDog.Info("LastDogPlugined:" + (DogIsPlugged ? "TRUE" : "FALSE"));
                FirstReadDog = false;
                LoggerAdapterForDog.Info("刷新狗数据完成。");
            }
            catch (Exception ex)
            {
                LoggerAdapterForDog.Error(ex.Message);

            }

        }

        /// <summary>
        /// 未插狗的处理方式
        /// </summary>
        private static void FillNoDogHash()
        {
            // CNS and DRS get empty text, RC gets -1 and every module code listed here gets 0, so
            // lookups find a zero entry instead of a missing one. IHD is not written, which makes
            // the next refresh rebuild again.
            Add2Hash("CNS", 0, 0, null);
            Add2Hash("DRS", 0, 0, null);
            Add2Hash("RC", 0, -1, null);

            Add2Hash("U3", 0, 0, null);
            Add2Hash("U4", 0, 0, null);
            Add2Hash("U5", 0, 0, null);
            Add2Hash("U6", 0, 0, null);
            Add2Hash("U7", 0, 0, null);
            Add2Hash("U8", 0, 0, null);
            Add2Hash("U9", 0, 0, null);
            Add2Hash("UA", 0, 0, null);
            Add2Hash("UB", 0, 0, null);
            Add2Hash("UC", 0, 0, null);
            Add2Hash("UD", 0, 0, null);
            Add2Hash("UE", 0, 0, null);
            Add2Hash("UF", 0, 0, null);
            Add2Hash("UG", 0, 0, null);
            Add2Hash("UH", 0, 0, null);
            Add2Hash("UY", 0, 0, null);
            Add2Hash("UI", 0, 0, null);
            Add2Hash("UJ", 0, 0, null);
            Add2Hash("UK", 0, 0, null);
            Add2Hash("UL", 0, 0, null);
            Add2Hash("UM", 0, 0, null);
            Add2Hash("UN", 0, 0, null);
            Add2Hash("UO", 0, 0, null);
            Add2Hash("UP", 0, 0, null);
            Add2Hash("UQ", 0, 0, null);
            Add2Hash("UR", 0, 0, null);
            Add2Hash("US", 0, 0, null);
            Add2Hash("UT", 0, 0, null);
            Add2Hash("UU", 0, 0, null);
            Add2Hash("UV", 0, 0, null);
            Add2Hash("UW", 0, 0, null);
            Add2Hash("UX", 0, 0, null);
            Add2Hash("UZ", 0, 0, null);
            Add2Hash("EA", 0, 0, null);
            Add2Hash("EB", 0, 0, null);
            Add2Hash("EG", 0, 0, null);
            Add2Hash("EH", 0, 0, null);
            Add2Hash("EI", 0, 0, null);
            Add2Hash("EK", 0, 0, null);
            Add2Hash("EL", 0, 0, null);
            Add2Hash("EP", 0, 0, null);
            Add2Hash("EQ", 0, 0, null);
            Add2Hash("ER", 0, 0, null);
            Add2Hash("ET", 0, 0, null);
            Add2Hash("EU", 0, 0, null);
            Add2Hash("EV", 0, 0, null);
            Add2Hash("EZ", 0, 0, null);
            Add2Hash("HA", 0, 0, null);
            Add2Hash("HG", 0, 0, null);
            Add2Hash("HH", 0, 0, null);
            Add2Hash("HI", 0, 0, null);
            Add2Hash("HJ", 0, 0, null);
            Add2Hash("HN", 0, 0, null);
            Add2Hash("HO", 0, 0, null);
            Add2Hash("HP", 0, 0, null);
            Add2Hash("HQ", 0, 0, null);
            Add2Hash("HR", 0, 0, null);
            Add2Hash("HU", 0, 0, null);
            Add2Hash("HX", 0, 0, null);
            Add2Hash("HS", 0, 0, null);
            Add2Hash("K1", 0, 0, null);
            Add2Hash("HY", 0, 0, null);
            Add2Hash("K5", 0, 0, null);
            Add2Hash("K6", 0, 0, null);
            Add2Hash("K7", 0, 0, null);
            Add2Hash("K8", 0, 0, null);
            Add2Hash("K9", 0, 0, null);
            Add2Hash("K0", 0, 0, null);
            Add2Hash("KA", 0, 0, null);
            Add2Hash("KB", 0, 0, null);
            Add2Hash("KC", 0, 0, null);
            Add2Hash("KD", 0, 0, null);
            Add2Hash("KE", 0, 0, null);
            Add2Hash("KF", 0, 0, null);
            Add2Hash("KI", 0, 0, null);
            Add2Hash("KJ", 0, 0, null);
            Add2Hash("KK", 0, 0, null);
            Add2Hash("KL", 0, 0, null);
            Add2Hash("KM", 0, 0, null);
            Add2Hash("KN", 0, 0, null);
            Add2Hash("KT", 0, 0, null);
            Add2Hash("KR", 0, 0, null);
            Add2Hash("KS", 0, 0, null);
            Add2Hash("J1", 0, 0, null);
            Add2Hash("KZ", 0, 0, null);
            Add2Hash("J2", 0, 0, null);
            Add2Hash("J3", 0, 0, null);
        }

        /// <summary>
        /// 插着狗的处理方式
        /// 将读取到的加密锁信息存储到相应的Hash中，以便普通模块快速获取加密锁相应权限
        /// </summary>
        private static void FillDogHash()
        {


            //桶狗逻辑
            Add2Hash("CNS", 0, 0, GetCustomerNameInternal());
            // For the T dog, RC is set to 1, OO to 50 and DRS to the comma form "RC:1,OO:50";
            // MyTHRight, MyServiceType and MyServiceTime test for that comma form.
            if (ReadHardDog5.m_ProductAuth.Rights.Contains("RC:0;OO:50"))
            {
                Add2Hash("RC", 0, 1, null);
                Add2Hash("OO", 0, 50, null);
                //获取加密锁信息
                Add2Hash("DRS", 0, 0, "RC:1,OO:50");
            }
            else
            {
                //轻量型产品注册狗
                Rights2Hash(new StringBuilder(ReadHardDog5.m_ProductAuth.Rights));
                // Runs after parsing, so only codes the dongle did not supply become zero.
                FillNoBuyModule2Hash();
                //获取口碑外贸整合前只有EB，没有U6 U9
                if (ReadHardDog5.m_ProductAuth.Rights.IndexOf("EB") > -1 && moduleSitesHs.Contains("EB"))
                {
                    // Overwrites the zero entries for U9 and U6 with EB's value; for example, EB:3
                    // stores 3 under both codes, with rights text "U9:3" and "U6:3".
                    int nEBAuth = ((HashValue_st)moduleSitesHs["EB"]).nAuth;
                    Add2Hash("U9", 0, nEBAuth, string.Format("U9:{0}", nEBAuth));
                    Add2Hash("U6", 0, nEBAuth, string.Format("U6:{0}", nEBAuth));
                }
                // Must run after the zero-fill, because it overwrites some of those zero entries.
                RepairCMAuth();
            }
        }

        /// <summary>
        /// Copies srcKey's number to each destination code, storing rights text in the form
        /// "code:value". It does nothing if srcKey is not cached.
        /// </summary>
        private static void RepairModuleAuth(string srcKey, params string[] DesKeys)
        {
            if (moduleSitesHs.Contains(srcKey))
            {
                int auth = ((HashValue_st)moduleSitesHs[srcKey]).nAuth;
                for (int i = 0; i < DesKeys.Length; i++)
                {
                    Add2Hash(DesKeys[i], 0, auth, string.Format("{0}:{1}", DesKeys[i], auth));
                }
            }
        }

        /// <summary>
        /// Runs only when none of HR, HS, HU, K1, HX or HY appears in the raw text, and it applies
        /// at most one mapping: EP first, then EQ, then ER. For example, rights "EQ:2" give HU and
        /// K1 the value 2. Matches are substring tests on the whole rights text.
        /// </summary>
        private static void RepairCMAuth()
        {
            if (Regex.Match(ReadHardDog5.m_ProductAuth.Rights, @"HR|HS|HU|K1|HX|HY").Success)
            {
                return;
            }
            if (ReadHardDog5.m_ProductAuth.Rights.IndexOf("EP") > -1)
            {
                //HR HS HU K1 HX HY
                RepairModuleAuth("EP", "HR", "HS");
                return;
            }
            if (ReadHardDog5.m_ProductAuth.Rights.IndexOf("EQ") > -1)
            {
                //HR HS HU K1 HX HY
                RepairModuleAuth("EQ", "HU", "K1");
                return;
            }
            if (ReadHardDog5.m_ProductAuth.Rights.IndexOf("ER") > -1)
            {
                //HR HS HU K1 HX HY
                RepairModuleAuth("ER", "HX", "HY");
                return;
            }
        }

        /// <summary>
        /// 未购买模块补零处理
        /// </summary>
        private static void FillNoBuyModule2Hash()
        {
            FillSpecModule2Hash("U3");
            FillSpecModule2Hash("U4");
            FillSpecModule2Hash("U5");
            FillSpecModule2Hash("U6");
            FillSpecModule2Hash("U7");
            FillSpecModule2Hash("U8");

            FillSpecModule2Hash("U9");
            FillSpecModule2Hash("UA");
            FillSpecModule2Hash("UB");
            FillSpecModule2Hash("UC");
            FillSpecModule2Hash("UD");
            FillSpecModule2Hash("UE");
            FillSpecModule2Hash("UF");
            FillSpecModule2Hash("UG");
            FillSpecModule2Hash("UH");
            FillSpecModule2Hash("UY");
            FillSpecModule2Hash("UI");
            FillSpecModule2Hash("UJ");
            FillSpecModule2Hash("UK");
            FillSpecModule2Hash("UL");
            FillSpecModule2Hash("UM");
            FillSpecModule2Hash("UN");
            FillSpecModule2Hash("UO");
            FillSpecModule2Hash("UP");
            FillSpecModule2Hash("UQ");
            FillSpecModule2Hash("UR");
            FillSpecModule2Hash("US");
            FillSpecModule2Hash("UT");
            FillSpecModule2Hash("UU");
            FillSpecModule2Hash("UV");
            FillSpecModule2Hash("UW");
            FillSpecModule2Hash("UX");
            FillSpecModule2Hash("UZ");
            FillSpecModule2Hash("EA");
            FillSpecModule2Hash("EB");
            FillSpecModule2Hash("EG");
            FillSpecModule2Hash("EH");
            FillSpecModule2Hash("EI");
            FillSpecModule2Hash("EK");
            FillSpecModule2Hash("EL");
            FillSpecModule2Hash("EP");
            FillSpecModule2Hash("EQ");
            FillSpecModule2Hash("ER");
            FillSpecModule2Hash("ET");
            FillSpecModule2Hash("EU");
            FillSpecModule2Hash("EV");
            FillSpecModule2Hash("EZ");
            FillSpecModule2Hash("HA");
            FillSpecModule2Hash("HG");
            FillSpecModule2Hash("HH");
            FillSpecModule2Hash("HI");
            FillSpecModule2Hash("HJ");
            FillSpecModule2Hash("HN");
            FillSpecModule2Hash("HO");
            FillSpecModule2Hash("HP");
            FillSpecModule2Hash("HQ");
            FillSpecModule2Hash("HR");
            FillSpecModule2Hash("HU");
            FillSpecModule2Hash("HX");
            FillSpecModule2Hash("HS");
            FillSpecModule2Hash("K1");
            FillSpecModule2Hash("HY");
            FillSpecModule2Hash("K5");
            FillSpecModule2Hash("K6");
            FillSpecModule2Hash("K7");
            FillSpecModule2Hash("K8");
            FillSpecModule2Hash("K9");
            FillSpecModule2Hash("K0");
            FillSpecModule2Hash("KA");
            FillSpecModule2Hash("KB");
            FillSpecModule2Hash("KC");
            FillSpecModule2Hash("KD");
            FillSpecModule2Hash("KE");
            FillSpecModule2Hash("KF");
            FillSpecModule2Hash("KI");
            FillSpecModule2Hash("KJ");
            FillSpecModule2Hash("KK");
            FillSpecModule2Hash("KL");
            FillSpecModule2Hash("KM");
            FillSpecModule2Hash("KN");
            FillSpecModule2Hash("KT");
            FillSpecModule2Hash("KR");
            FillSpecModule2Hash("KS");
            FillSpecModule2Hash("J1");
            FillSpecModule2Hash("KZ");
            FillSpecModule2Hash("J2");
            FillSpecModule2Hash("J3");
        }

        /// <summary>
        /// Adds a zero entry only when the code is absent, so values parsed from the dongle are
        /// kept.
        /// </summary>
        private static void FillSpecModule2Hash(string strKeyName)
        {
            if (!moduleSitesHs.Contains(strKeyName))
            {
                Add2Hash(strKeyName, 0, 0, null);
            }

        }

        /// <summary>
        /// Expects comma-separated "CODE:value" pairs; for example, "U3:5,EB:2" stores U3 as 5 and
        /// EB as 2. Each of those entries also carries the full text. Items without a colon are
        /// skipped. A non-integer value makes int.Parse throw, which ends this refresh in
        /// timerCallback's catch with the table partly filled.
        /// </summary>
        private static void Rights2Hash(StringBuilder sbRights)
        {
            if (sbRights == null || sbRights.Length < 1)
            {
                // Empty rights still produce a DRS entry, so GetMyTHRights finds it.
                Add2Hash("DRS", 0, 0, "");
                return;
            }

            string strRights = sbRights.ToString();

            //获取加密锁信息
            Add2Hash("DRS", 0, 0, strRights);

            string[] strRightsArray = strRights.Split(',');

            foreach (string strItem in strRightsArray)
            {
                string[] strPairArray = strItem.Split(':');

                if (strPairArray != null && strPairArray.Length > 1)
                {
                    //格式为RightsCode:Value
                    Add2Hash(strPairArray[0], 0, int.Parse(strPairArray[1]), strRights);
                }
            }
        }


        /// <summary>
        /// Overwrites any existing entry for the key; a later call for the same code wins. Every
        /// call in this class passes date 0, and null rights text becomes an empty builder.
        /// </summary>
        private static void Add2Hash(string key, short date, int auth, string rights)
        {
            HashValue_st hs;
            hs.PNo = new StringBuilder(key);//以外置模块名作为KEY
            hs.CurDate = date; //当日日期
            hs.nAuth = auth; //授权密文
            hs.Rights = new StringBuilder(rights);//授权值
            moduleSitesHs[key] = hs;//存储起来
        }

        private static string GetCustomerNameInternal()
        {
            return ReadHardDog5.m_ProductAuth.Agent + ":" + ReadHardDog5.m_ProductAuth.Customer;
        }

        /// <summary>
        /// Same value as GetMyDogIDString, but static and without triggering the first read.
        /// </summary>
        public static string GetRSense4ID()
        {
            return ReadHardDog5.m_ProductAuth.SenseId;
        }
        #endregion

        #region 具体权益校验

        //V11.5.2以后新增没有锁的T+框架版判断
        /// <summary>
        /// 没有桶狗，有正式锁的PRO版判断
        /// </summary>
        /// <param name="versionType"></param>
        /// <returns></returns>
        private bool HasPDogRights(VersionTypeEnum versionType)
        {
            // Only rights value 270 qualifies, and a nonzero pirate check rejects it. The code
            // sets are then tested only for the requested edition; for example, text containing U3
            // passes for VersionStd but not for VersionPop.
            if (ReadHardDog5.m_ProductAuth.RC == 270)
            {
                if (IsPirateVer())
                {
                    return false;
                }
                if (HasTPlusPopAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.VersionPop)
                {
                    return true;
                }
                if (HasTPlusStdAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.VersionStd)
                {
                    return true;
                }
                if (HasTPlusProAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.VersionPro)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Alternation is unanchored, so a listed code that appears inside a longer token also
        /// counts as a match.
        /// </summary>
        private static bool HasTPlusStdAuth(string strRights)
        {
            if (string.IsNullOrEmpty(strRights))
            {
                return false;
            }
            return Regex.Match(strRights, @"U3|U4|U5|U6|U7|U8|U9|UA|UB|UC|UD|UE|UF|UG|UH|UY|EH|EK|EQ|EU|EZ|HG|HJ|HP|HU|K1|K5|K6|K9|KA|KC|KE|KH|KI|KL|KJ|KN|KR|KS|KU|J1|J2").Success;
        }

        private static bool HasTPlusProAuth(string strRights)
        {
            if (string.IsNullOrEmpty(strRights))
            {
                return false;
            }
            return Regex.Match(strRights, @"UI|UJ|UK|UL|UM|UN|UO|UP|UQ|UR|US|UT|UU|UV|UW|UX|UZ|EI|EL|ER|EV|HA|HN|HH|HQ|HX|HY|K7|K8|K0|KB|KD|KF|KM|KK|KV|KZ|J3").Success;
        }

        /// <summary>
        /// T+POP锁
        /// </summary>
        /// <param name="buyInfos"></param>
        /// <returns></returns>
        private bool IsTPlusPopDog(string buyInfos)
        {
            if (string.IsNullOrEmpty(buyInfos))
            {
                return false;
            }
            return Regex.Match(buyInfos, @"EA|EB|EP|ET").Success;
        }

        private static bool HasTPlusPopAuth(string strRights)
        {
            //T+pop的权限为：外币（EB）、客户管理（HO）、微营销（ET）、商城订单（EA）、口碑集成（EP）、 分销零售（HR，HS）
            if (string.IsNullOrEmpty(strRights))
            {
                return false;
            }
            return Regex.Match(strRights, @"EA|EB|EP|ET|HI|HO|HR|HS").Success;
        }

        private bool HasYYTProAuth(string strRights)
        {
            if (strRights.IndexOf("K6") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UU") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UV") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("K7") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EQ") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("ER") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EZ") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1U") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1C") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("JB") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1D") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1P") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1L") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1A") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1R") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("JC") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UW") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1S") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EP") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("HO") > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns its input unchanged, so the U1 number is used directly as the service time.
        /// </summary>
        private int ServiceTime(int nzTime)
        {
            return nzTime;
        }

        #endregion


        public string GetProReleaseTime()
        {
            return "20230415";
        }

        /// <summary>
        /// Returns 0 when the service time is at least the release value and 1 when it is lower;
        /// both sides are compared as integers.
        /// </summary>
        public int CompareTimeRes()
        {
            var serverTime = GetProReleaseTime();
            var loacalTime = MyServiceTime();
            int seTime = int.Parse(serverTime);
            int loTime = int.Parse(loacalTime);
            if (seTime <= loTime)
            {
                return 0;
            }

            return 1;

        }

        /// <summary>
        /// Delegates to ReadHardDog5.GetSignedData and returns its result.
        /// </summary>
        public bool GetSignedData(byte[] plainTxt, byte[] signedTxt)
        {
            return ReadHardDog5.GetSignedData(plainTxt, signedTxt);
        }
    }
}
