/*
 * Answers license queries for a software-encrypted install: the rights string from the native
 * THRights call is parsed into a static, synchronized Hashtable cache, and every IDogService query
 * reads from that cache. Each public lookup takes the SyncRoot lock and calls FillData when the
 * cache is empty; FillData also rebuilds it when the Hours part of the time since the last load is
 * above zero. FillDogHash stores the raw string under "DRS", each "KEY:VALUE" item under its key,
 * then zero-valued entries for listed module codes. IsHasDog also compares the service date packed
 * in the "U1" entry against a fixed release-date number.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.CloudAuthentication.Interface;


namespace Ufida.T.EAP.CloudAuthentication.Service
{
    public class SoftEncService : IDogService
    {
        [DllImport("SM80SGV.dll",
              CharSet = CharSet.Ansi,
              CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern int ReadPhysicalID(StringBuilder hardID);

        /// <summary>
        /// Fills the caller's buffer with the comma-separated "KEY:VALUE" rights string that
        /// FillDogHash parses; its return value is not read here.
        /// </summary>
        [DllImport("SM80SGV.dll",
              CharSet = CharSet.Ansi,
              CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern int THRights(StringBuilder allr);

        /// <summary>
        /// Takes no arguments and uses the Cdecl convention, unlike the two StdCall imports above;
        /// IsPirateVer treats any nonzero result as true.
        /// </summary>
        [DllImport("SoftCop.dll",
                CharSet = CharSet.Ansi,
                CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SoftDOG();
        #region Hash缓存相关
        /// <summary>
        /// Cache shared by all instances, keyed by module code or by the special keys "DRS" and
        /// "IHD", with HashValue_st values. Methods still lock SyncRoot because each one checks the
        /// count, may refill, then reads, and that sequence must not interleave with another
        /// thread's Clear.
        /// </summary>
        static Hashtable moduleSitesHs = Hashtable.Synchronized(new Hashtable());


        /// <summary>
        /// Set when the type loads and reset after each refill; FillData uses it to decide whether
        /// the cache is stale.
        /// </summary>
        static DateTime LastUpdateTime = DateTime.Now;

        #endregion



        #region IDogService 成员

        public bool IsTDog()
        {
            return false;
        }


        public bool IsValidTDog(int currentDate)
        {
            return false;
        }


        public bool IsPirateVer()
        {
            try
            {
                // If the DLL cannot be loaded or the call fails, the exception is caught below,
                // logged, and the method reports false.
                int result = SoftEncService.SoftDOG();
                if (result == 0)
                    return false;
                else
                    return true;
            }
            catch (Exception e)
            {
                LoggerAdapterForDog.Error("调用异常value: " + e.ToString());
                return false;
            }
        }

        public int GetProductVersion()
        {
            // Only the product major and minor parts of the executing assembly's file version are
            // used, formatted as "major.minor".
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string strVersion = String.Format("{0}.{1}", info.ProductMajorPart, info.ProductMinorPart);
            // The string comparison is exact, so minor part 60 gives "11.60" and returns 1160,
            // while minor part 6 gives "11.6" and falls through to 1150.
            if (strVersion == "11.60")
                return 1160;
            else if (strVersion == "11.51")
                return 1151;
            else
                return 1150;
        }


        public string GetMyDogBarcodeString()
        {
            StringBuilder pbuffer = new StringBuilder(1024);
            // GetMyTHRights replaces pbuffer with the cached "DRS" builder, so the 1024-capacity
            // builder made above is discarded when that entry exists.
            GetMyTHRights(ref pbuffer, 1024);
            // Example: for "A:1,SN:ABC,B:2", "SN:" is found at 4, so indexOfSN is 7; the next
            // comma is at 10, and Substring(7, 3) returns "ABC". If no comma follows, the length
            // goes negative and Substring throws.
            int indexOfSN = pbuffer.ToString().IndexOf("SN:") + 3;
            int indexOfComma = pbuffer.ToString().IndexOf(",", indexOfSN);
            return pbuffer.ToString().Substring(indexOfSN, indexOfComma - indexOfSN);
        }

        /// <summary>
        /// 软件加密文件检查，始终返回0
        /// </summary>
        /// <param name="versionType"></param>
        /// <returns></returns>
        public int CheckFile(VersionTypeEnum versionType)
        {
            return 0;
        }


        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        public bool IsHasDog(VersionTypeEnum versionType)
        {
            // Monitor locks are reentrant, so the nested locks taken by FillData, HasPDogRights
            // and CompareTimeRes on this thread do not block.
            lock (moduleSitesHs.SyncRoot)
            {
                if (moduleSitesHs.Count < 1)
                {
                    FillData();
                }

                if (moduleSitesHs.Contains("IHD"))
                {
                    // Once "IHD" is cached, the verdict is only whether its nAuth equals 0x6D; the
                    // release-date comparison below is not repeated on this path.
                    return ((HashValue_st)moduleSitesHs["IHD"]).nAuth == 0x6D;
                }
                else
                {
                    bool bValueResult = true;

                    // The result is cached before the date check, so later calls reuse this rights
                    // verdict until the next refill clears the table.
                    bValueResult = HasPDogRights(versionType);
                    if (bValueResult)
                    {
                        Add2Hash("IHD", 0, 0x6D, null);
                    }
                    else
                    {
                        Add2Hash("IHD", 0, 0, null);
                    }

                    // CompareTimeRes returns 1 when the release-date number is greater than the
                    // decoded "U1" service date, which makes the method false even when the rights
                    // check passed.
                    if (CompareTimeRes() != 0)
                        return false;

                    return bValueResult;
                }
            }
        }


        public string GetCustomer()
        {
            try
            {
                lock (moduleSitesHs.SyncRoot)
                {
                    if (moduleSitesHs.Count < 1)
                    {
                        FillData();
                    }

                    if (moduleSitesHs.Contains("CN"))
                    {
                        // "CN" is normally stored as a non-numeric parameter, so Rights holds its
                        // value; "CN:abc" gives "中国:abc". If its value were numeric, Rights would
                        // hold the whole rights string instead.
                        string strResult = ((HashValue_st)moduleSitesHs["CN"]).Rights.ToString();
                        strResult = "中国:" + strResult;
                        return strResult;
                    }
                    else//如果在缓冲中没有找到,说明是全球版的用户没有签约
                    {
                        return "";
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while filling or reading the cache is reported as an empty customer
                // string.
                return "";
            }
        }

        public string GetMyDogIDString()
        {
            return "0000000000000000";
        }

        /// <summary>
        /// ver 5.0 function
        /// </summary>
        public int MyTHRight(StringBuilder PNo, short CurDate, StringBuilder cipher)
        {
            lock (moduleSitesHs.SyncRoot)
            {
                if (moduleSitesHs.Count < 1)
                {
                    FillData();
                }
                // Returns the cached authorization for the module code in PNo. Codes that are
                // absent, placeholder entries from FillNoBuyModule2Hash, and non-numeric
                // parameters all give 0.
                if (moduleSitesHs.Contains(PNo.ToString()))
                {
                    return ((HashValue_st)moduleSitesHs[PNo.ToString()]).nAuth;
                }
                return 0;
            }
        }


        /// <summary>
        /// 获取相应的锁的加密后的权限串
        /// </summary>
        /// <param name="pbuffer"></param>
        /// <param name="szbuffer"></param>
        /// <returns></returns>
        public int GetMyTHRights(ref StringBuilder pbuffer, int szbuffer)
        {
            lock (moduleSitesHs.SyncRoot)
            {
                if (moduleSitesHs.Count < 1)
                {
                    FillData();
                }

                if (moduleSitesHs.Contains("DRS"))
                {
                    HashValue_st Drs_st = (HashValue_st)moduleSitesHs["DRS"];
                    // The caller receives the cached StringBuilder object itself, not a copy, so
                    // appending to it changes the text that later calls return.
                    pbuffer = Drs_st.Rights;
                    // The "DRS" entry is always stored with nAuth 0, so the method returns 0
                    // whether or not the entry exists.
                    return Drs_st.nAuth;
                }
                else
                {
                    return 0;
                }
            }
        }


        public bool GetDogType()
        {
            return false;
        }


        public int MyServiceType()
        {
            lock (moduleSitesHs.SyncRoot)
            {
                if (moduleSitesHs.Count < 1)
                {
                    FillData();
                }
                if (moduleSitesHs.Contains("U2"))
                {
                    // "U2" is not among the placeholder codes, so -1 means the rights string had
                    // no "U2" item. A "U2" item with a non-numeric value gives 0.
                    return ((HashValue_st)moduleSitesHs["U2"]).nAuth;
                }
                return -1;
            }
        }


        /// <summary>
        /// 获取软件加密到期日期
        /// </summary>
        /// <returns>到期日期(YYYYMMDD),没有时返回0</returns>
        public string MyServiceTime()
        {
            //在单独提交时会有多机情况同时在访问缓存,需要同步.
            lock (moduleSitesHs.SyncRoot)
            {
                if (moduleSitesHs.Count < 1)
                {//尽量不要死锁,如果在缓冲中没有找到则重新读取KEY
                    FillData();
                }

                if (moduleSitesHs.Contains("U1"))//缓冲中存在,直接返回
                {
                    HashValue_st softPNo_st = (HashValue_st)moduleSitesHs["U1"];
                    // nAuth holds a packed date that ServiceTime decodes into a YYYYMMDD integer;
                    // an unparsable "U1" value was stored as 0 and decodes to 20000000.
                    int nservicetime = ServiceTime(softPNo_st.nAuth);
                    return nservicetime.ToString();
                }
                else
                {
                    return "0";
                }
            }
        }

        #endregion



        #region 缓冲数据处理

        private static void FillData()
        {
            lock (moduleSitesHs.SyncRoot)
            {
                TimeSpan Span = DateTime.Now - LastUpdateTime;
                // Span.Hours is the hours component of the elapsed time, not the total hours. The
                // method can be called with the cache already filled, and then refills only on
                // this staleness test.
                if (moduleSitesHs.Count < 1 || Span.Hours > 0)
                {
                    // The table is cleared before refilling, so keys missing from the new rights
                    // string do not survive, and the cached "IHD" verdict is recomputed on the
                    // next IsHasDog.
                    moduleSitesHs.Clear();

                    FillDogHash();
                    LastUpdateTime = DateTime.Now;
                }
            }
        }


        private static void FillDogHash()
        {
            StringBuilder sbTHRights = new StringBuilder(4096);
            // A 4096-character builder is passed so the native call has room to write the full
            // rights string.
            THRights(sbTHRights);
            // SoftEncMark2HardEncMark currently returns its argument unchanged, so the native
            // string is parsed as is.
            sbTHRights = SoftEncMark2HardEncMark(sbTHRights);

            Rights2Hash(sbTHRights);

            // Runs after Rights2Hash so that placeholders are only added for codes the rights
            // string did not contain.
            FillNoBuyModule2Hash();
        }


        private static StringBuilder SoftEncMark2HardEncMark(StringBuilder sbRights)
        {          
            return sbRights;
        }


        /// <summary>
        /// 把软加密串放到哈希表中
        /// </summary>
        /// <param name="sbRights"></param>
        static void Rights2Hash(StringBuilder sbRights)
        {           
            // Even with no rights, "DRS" is stored with empty text so GetMyTHRights and
            // GetMyDogBarcodeString find an entry.
            if (sbRights == null || sbRights.Length < 1)
            {
                Add2Hash("DRS", 0, 0, "");
                return;
            }
            string strRights = sbRights.ToString();
            Add2Hash("DRS", 0, 0, strRights);
            // Example: "U1:4500,CN:abc" splits into "U1:4500" and "CN:abc". The first is stored
            // with nAuth 4500 and the full string as Rights; the second with nAuth 0 and Rights
            // "abc". Items without a colon are skipped, and only the text between the first and
            // second colon is used as the value.
            string[] items = strRights.Split(new char[]{','});
            foreach (string item in items)
            {
                string[] citem = item.Split(new char[] { ':' });
                if (citem != null && citem.Length > 1)
                {
                    int moduleauth = 0;
                    //如果是数字则是授权值,否则就是系统参数
                    if (int.TryParse(citem[1], out moduleauth))
                    {
                        // A later item with the same key overwrites an earlier one, because
                        // Add2Hash assigns through the indexer.
                        Add2Hash(citem[0], 0, moduleauth, strRights);
                    }
                    else
                    {
                        Add2Hash(citem[0], 0, 0, citem[1]);
                    }
                }
            }
        }


        /// <summary>
        /// Builds a HashValue_st from the key, date, authorization and rights text, then stores it
        /// under key, replacing any existing entry.
        /// </summary>
        static void Add2Hash(string key, short date, int auth, string rights)
        {
            HashValue_st hv;
            hv.PNo = new StringBuilder(key);
            hv.CurDate = date;
            hv.nAuth = auth;
            // A null rights argument yields an empty StringBuilder, so readers of Rights get empty
            // text, not null.
            hv.Rights = new StringBuilder(rights);
            moduleSitesHs[key] = hv;
        }


        /// <summary>
        /// Adds a zero-authorization entry for each listed module code that the rights string did
        /// not supply, so Contains succeeds for every listed code and MyTHRight returns 0 for it.
        /// </summary>
        static void FillNoBuyModule2Hash()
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
        }

        /// <summary>
        /// Existing entries are kept, so a code already parsed from the rights string keeps its
        /// authorization.
        /// </summary>
        static void FillSpecModule2Hash(string strKeyName)
        {
            if (!moduleSitesHs.Contains(strKeyName))
            {
                Add2Hash(strKeyName, 0, 0, null);
            }
        }

        #endregion


        #region private methods

        /// <summary>
        /// Grants rights only when the "RC" entry's authorization is 0xD2 and the rights text from
        /// ReadHardDog5.m_ProductAuth contains a code family matching the requested version type.
        /// Online needs an EA/EB code, single standard a code from the HasTPlusStdAuth list, and
        /// single pro a code from the HasTPlusProAuth list.
        /// </summary>
        bool HasPDogRights(VersionTypeEnum versionType)
        {
            StringBuilder pWithWho = new StringBuilder("RC");
            int pTHRight = MyTHRight(pWithWho, 0, null);

            StringBuilder pbuffer = new StringBuilder(4096);
            GetMyTHRights(ref pbuffer, 4096);

            if (pTHRight == 0xD2)
            {
                //5.0.0.1 开始判断用户是在线个单机，用户自己请求在线还是单机的产品，目前根据传入的编译后的类型；
                if (HasTPlusPopAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.TPlusSGOnLine)
                    return true;

                if (HasTPlusStdAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.TPlusSGSingle)
                    return true;

                if (HasTPlusProAuth(ReadHardDog5.m_ProductAuth.Rights) && versionType == VersionTypeEnum.TPlusPrSingle)
                    return true;

                return false;
            }
            return false;
        }


        bool HasTPlusStdAuth(string strRights)
        {
            // IndexOf is a plain substring search, so a code matches anywhere in the string,
            // including inside a longer token or a value, such as "XU3" for "U3".
            if (strRights.IndexOf("U3") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U4") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U5") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U6") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U7") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U8") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U9") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UA") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UB") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UC") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UD") > -1)
            {
                return true;
            }


            if (strRights.IndexOf("UE") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UF") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UG") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UH") > -1)
            {
                return true;
            }

            if (strRights.IndexOf("UY") > -1)
            {
                return true;
            }
            return false;
        }

        bool HasTPlusProAuth(string strRights)
        {
            // Matches by substring anywhere in the text, as HasTPlusStdAuth does. Any listed code
            // makes the result true.
            if (strRights.IndexOf("UI") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UJ") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UK") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UL") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UM") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UN") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UO") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UP") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UQ") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UR") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("US") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UT") > -1)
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


            if (strRights.IndexOf("UW") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UX") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UZ") > -1)
            {
                return true;
            }
            return false;
        }

        bool HasTPlusPopAuth(string strRights)
        {
            // True when the text contains "EA" or "EB" anywhere.
            if (strRights.IndexOf("EA") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EB") > -1)
            {
                return true;
            }
            return false;
        }

        bool HasYYTProAuth(string strRights)
        {
            // True when any listed code occurs anywhere in the text. The list overlaps the
            // standard and pro lists in "U3", "UU", "UV", "UW" and "UX".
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
            if (strRights.IndexOf("ES") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EZ") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("1U") > -1)//简单进销存
            {
                return true;
            }
            if (strRights.IndexOf("1C") > -1)//v+
            {
                return true;
            }
            if (strRights.IndexOf("JB") > -1)//动态生产
                return true;

            if (strRights.IndexOf("1D") > -1)
                return true;

            if (strRights.IndexOf("1P") > -1)
                return true;

            if (strRights.IndexOf("1L") > -1)
                return true;

            if (strRights.IndexOf("1A") > -1)
                return true;

            if (strRights.IndexOf("1R") > -1)
                return true;

            if (strRights.IndexOf("JC") > -1)
                return true;

            if (strRights.IndexOf("UW") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("UX") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EM") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EN") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("EO") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("HO") > -1)//优享型
            {
                return true;
            }
            if (strRights.IndexOf("1S") > -1)//经销商版
            {
                return true;
            }
            if (strRights.IndexOf("EP") > -1)//连锁店版
            {
                return true;
            }
            if (strRights.IndexOf("U1") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U2") > -1)
            {
                return true;
            }
            if (strRights.IndexOf("U3") > -1)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// ver 5.0 functions
        /// </summary>
        int ServiceTime(int nzTime)
        {
            int YY;
            int MM, DD;

            // Bits 9-14 hold the year offset from 2000 (0-63), bits 5-8 the month (0-15) and bits
            // 0-4 the day (0-31), with no range check. For example, nzTime 0 gives 20000000.
            YY = ((0x7E00 & nzTime) >> 9) + 2000;
            MM = (0x01E0 & nzTime) >> 5;
            DD = 0x001F & nzTime;

            // The three fields are combined into one YYYYMMDD integer so CompareTimeRes can
            // compare dates as plain numbers.
            YY = (YY) * 10000 + (MM) * 100 + DD;

            return YY;
        }


        /// <summary>
        /// 获取平台的此次发版时间
        /// </summary>
        /// <returns></returns>
        public string GetProReleaseTime()
        {
            // The fixed eight-digit value is parsed as an integer in CompareTimeRes and compared
            // against the decoded service date.
            return "20230415"; 
        }

        /// <summary>
        /// 比较此次发版时间
        /// </summary>
        /// <returns></returns>
        public int CompareTimeRes()
        {
            string veryBigTime = GetProReleaseTime();
            // MyServiceTime returns "0" when "U1" is absent, so a missing service date always
            // compares as earlier than the release and yields 1.
            string serviceTime = MyServiceTime();
            int iBig = Int32.Parse(veryBigTime);
            int iSamll = Int32.Parse(serviceTime);
            // Equal values count as not expired and return 0.
            if (iBig > iSamll)
                return 1;
            else
                return 0;
        }


        public bool GetSignedData(byte[] plainTxt, byte[] signedTxt)
        {
            // Signing is not available for software encryption; callers get NotSupportedException.
            throw new NotSupportedException();
        }

        public void GetVerifyFilePassState()
        {
            // Throws NotSupportedException as GetSignedData does, so callers must not reach it
            // with this service.
            throw new NotSupportedException();
        }
        #endregion
    }
}
