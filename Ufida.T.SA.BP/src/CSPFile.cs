/*
 * Uploads files to object storage and returns where they can be fetched. UploadResource builds a
 * date-partitioned path, opens a PUT request, signs it with Sign and writes the bytes. It then
 * parses the JSON reply into CSPResponseInfo and returns a public URL, or throws. Sign reads the
 * uri field and request.Method through GetParamInfo, so both must be set before it runs. UpLoadImg
 * sends three embedded images through UploadResource. UploadFile takes a separate route, storing
 * HTML through OssPubBucketHelper under the current business user's organisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using System.IO;
using Ufida.T.SA.BP;
using System.Reflection;
using Ufida.T.EAP.OSS.OSSHelper;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;

namespace Ufida.T.SA.BP
{
    public class CSPFile
    {
        protected int timeout = 30000;
        public bool debug = true;
        public HttpWebRequest request;//请求
        public string refer = "";//访问来源

        public string uri;//请求路径
        public string host;//域名
        private string appKey;//appKey
        private string appSecret;//appSecret
        private string userId;//登录账号
        private string access_token;//token
        private string appId;//应用ID
        private string orgId;//账套id   
        protected string content_md5;
        private string api_domain;
        private string convertType;
        private bool convertHomePage;
        private int width;//图片宽
        private int high = -1;
        private int height;//图片高
        private int imageQuality;//图片质量
        private int weight = -1;

        /// <summary>
        /// Fills the shared static CSPInfo credentials only while they are still empty, so a value
        /// set earlier in the process is kept and later instances reuse it.
        /// </summary>
        public CSPFile()
        {
            uri = "";
            host = "oss.storage.example";
            if (string.IsNullOrEmpty(CSPInfo.AppKey))
            {
                CSPInfo.AppKey = DeCode("QVBQS0VZ");
            }
            if (string.IsNullOrEmpty(CSPInfo.AppSecret))
            {
                CSPInfo.AppSecret = DeCode("U0VDUkVU");
            }

        }


        /// <summary>
        /// This 2000 ms value, not the timeout field, is what UploadResource assigns to
        /// request.Timeout.
        /// </summary>
        private int timeOut
        {
            get { return 2000; }
        }

        /// <summary>
        /// Base64-decodes the input, inverts every bit of each byte, then reads the result as
        /// UTF-8; input that is not valid Base64 makes FromBase64String throw FormatException.
        /// </summary>
        private string DeCode(string str)
        {
            byte[] by = System.Convert.FromBase64String(str);
            for (int i = 0; i < by.Length; i++)
            {
                by[i] = (byte)~by[i];
            }
            return Encoding.UTF8.GetString(by);
        }
        /// <summary>
        /// 上传订单分享所需图片
        /// </summary>
        public void UpLoadImg()
        {
            // Each name must match an embedded resource exactly; GetManifestResourceStream returns
            // null otherwise, and UploadResource needs a stream whose Length can be read.
            Stream wfsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ufida.T.SA.BP.MB.OrderShare.OrderShareTemplate.img.code.png");
            UploadResource(wfsStream, "code1.png");

            wfsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ufida.T.SA.BP.MB.OrderShare.OrderShareTemplate.img.guanbi.svg");
            UploadResource(wfsStream, "guanbi.svg");

            wfsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ufida.T.SA.BP.MB.OrderShare.OrderShareTemplate.img.logo.png");
            UploadResource(wfsStream, "logo1.png");
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="reader">流</param>
        /// <returns></returns>
        public string UploadResource(Stream reader, string fileName)
        {
            // The object path takes the shape /ufile/{IsvId}/yyyy/yyyyMM/yyyyMMdd/{fileName}, with
            // each date segment repeating the larger ones, e.g.
            // .../yyyy/yyyyMM/yyyyMMdd/code1.png.
            string path = "/ufile/" + CSPInfo.IsvId + "/";
            string year = "";
            year = DateTime.Now.Year.ToString();
            string month = "";
            month = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00");
            string day = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");
            string fileShortPath = year + "/" + month + "/" + day + "/" + fileName;
            path += fileShortPath;
            request = WebRequest.Create("http://" + host + path) as HttpWebRequest;
            // reader.Length requires a seekable stream, and the whole payload is held in memory
            // before the request body is opened.
            byte[] fileData = new byte[reader.Length];
            reader.Read(fileData, 0, (int)reader.Length);
            // uri must be assigned before Sign() runs, because GetParamInfo copies it into the
            // signed parameters; the same holds for request.Method on the next line.
            uri = path;
            request.Method = "PUT";
            string auSignature = Sign();
            request.ContentLength = reader.Length;
            // The Authorization header carries the whole Base64 signature blob built by Sign.
            request.Headers.Add("Authorization", auSignature);
            request.Timeout = timeOut;
            request.ContentType = "text/html";
            using (Stream stream = request.GetRequestStream())
            {
                foreach (byte by in fileData)
                {
                    stream.WriteByte(by);
                }
            }
            IList<byte> byList1 = new List<byte>();
            // For HTTP error statuses GetResponse throws WebException, so the httpCode check below
            // only sees replies that arrived with a success status.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (Stream resStream = response.GetResponseStream())
            {
                // Reads single bytes until ReadByte returns -1 at end of stream, collecting the
                // full body.
                int b = 0;
                while (b != -1)
                {
                    b = resStream.ReadByte();
                    if (b != -1)
                    {
                        byList1.Add((byte)b);
                    }
                }
            }
            byte[] buffer = byList1.ToArray<byte>();
            string res = Encoding.Default.GetString(buffer);
            JavaScriptSerializer js1 = new JavaScriptSerializer();
            CSPResponseInfo jsonObj1 = js1.Deserialize<CSPResponseInfo>(res);

            // httpCode is a string field taken from the JSON body, separate from the HTTP status
            // line.
            if (jsonObj1.httpCode == "200")//成功
            {
                // The returned URL uses a different host from the upload, with the same IsvId and
                // date path.
                return "http://sto.storage.example/" + CSPInfo.IsvId + "/" + fileShortPath;
            }
            else
            {
                // On any other httpCode the server's info text becomes the exception message.
                throw (new Exception(jsonObj1.info));
            }
        }

        /// <summary>
        /// 用户文件上传到OSS
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public string UploadFile(string html)
        {
            // Uses the current BusinessContext user's CloudUserId and OrgId for the storage
            // client. The path has the form ywt/{OrgId}/yyyy/yyyyMM/yyyyMMdd/{guid}.html, and the
            // fresh GUID gives each call its own object name.
            UserInfo userContext = BusinessContext.Current.UserInfo;
            OssPubBucketHelper ossClient = new OssPubBucketHelper(userContext.CloudUserId, userContext.OrgId, "");

            string year = DateTime.Now.Year.ToString();
            string month = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00");
            string day = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");
            string fileShortPath = "ywt/" + userContext.OrgId + "/" + year + "/" + month + "/" + day + "/" + Guid.NewGuid().ToString() + ".html";
            Stream byteStrm = new MemoryStream(Encoding.UTF8.GetBytes(html));

            return ossClient.PutObject(fileShortPath, byteStrm, true);
        }

        /// <summary>
        /// 签名
        /// </summary>
        /// <returns></returns>
        private string Sign()
        {
            // Serialises the parameter set to JSON and signs it with HMAC-SHA1 keyed by AppSecret,
            // lowercasing the hex. It then wraps appKey, the signature and the unsigned JSON
            // itself in an outer JSON object, and returns that object Base64-encoded from
            // Encoding.Default bytes.
            JavaScriptSerializer js1 = new JavaScriptSerializer();
            Dictionary<string, string> paramInfoDic = GetParamInfo();
            string paramInfo = js1.Serialize(paramInfoDic);
            string signInfo = HMACHelper.Encryption(paramInfo, CSPInfo.AppSecret).ToLower();
            if (signInfo == null)
            {
                return null;
            }

            Dictionary<string, string> authDic = new Dictionary<string, string>();
            authDic.Add(GlobalKeys.auAppKey, CSPInfo.AppKey);
            authDic.Add(GlobalKeys.auAuthInfo, signInfo);
            authDic.Add(GlobalKeys.auParamInfo, paramInfo);
            string authDicStr = js1.Serialize(authDic);

            string str = Convert.ToBase64String(Encoding.Default.GetBytes(authDicStr));
            return str;
        }

        /// <summary>
        /// Dereferences request, so it must only be called once UploadResource has created the
        /// request.
        /// </summary>
        private Dictionary<string, string> GetParamInfo()
        {
            Dictionary<string, string> paramInfoDic = new Dictionary<string, string>
            {
                {GlobalKeys.auURI, uri},
                {GlobalKeys.auMethod,request.Method},
                {GlobalKeys.auAppId,CSPInfo.AppId},
                {GlobalKeys.auOrgId,CSPInfo.IsvId},
                {GlobalKeys.auUserId,""},
                {GlobalKeys.auReferer,"salecustomer"},
                {GlobalKeys.auToken,""}
            };
            // The literal "date" equals GlobalKeys.auDate. The "r" format appends GMT without
            // converting the time, so subtracting 8 hours yields GMT only when the machine's local
            // zone is UTC+8.
            paramInfoDic.Add("date", DateTime.Now.AddHours(-8).ToString("r"));
            paramInfoDic.Add(GlobalKeys.auConvertType, "");
            paramInfoDic.Add(GlobalKeys.auConvertHomePage, "");
            paramInfoDic.Add(GlobalKeys.auHomePageWeight, "");
            paramInfoDic.Add(GlobalKeys.auHomePageHigh, "");
            // The shown code never assigns width, height or imageQuality, so these are sent as
            // "0".
            paramInfoDic.Add(GlobalKeys.auWidth, width.ToString() ?? "");
            paramInfoDic.Add(GlobalKeys.auHeight, height.ToString() ?? "");
            paramInfoDic.Add(GlobalKeys.auImageQuality, imageQuality.ToString() ?? "");
            return paramInfoDic;
        }
    }

    /// <summary>
    /// Target type for the upload reply's JSON; httpCode decides success and info supplies the
    /// failure message.
    /// </summary>
    public class CSPResponseInfo
    {
        public string httpCode { get; set; }
        public string code { get; set; }
        public string info { get; set; }
    }
}
