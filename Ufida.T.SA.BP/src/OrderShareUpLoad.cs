/*
 * Uploads an HTML string to object storage with an HTTP PUT and returns a public URL for it.
 * UploadFile builds a date-based key under the ISV id, creates the request and sets its method,
 * and only then calls Sign, because GetParamInfo reads the uri and request fields that were just
 * set. The Authorization header is Base64 of a JSON object holding the app key, an HMAC of the
 * parameter JSON keyed with the app secret, and that parameter JSON itself. The response body is
 * parsed as JSON, and its httpCode decides whether the URL is returned or an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace Ufida.T.SA.BP
{
    public class OrderShareUpLoad
    {

        /// <summary>
        /// request实例
        /// </summary>
        public HttpWebRequest request;

        public string refer = "";
        /// <summary>
        /// 请求超时时间(单位毫秒)
        /// </summary>
        protected int timeout = 30*1000;
        /// <summary>
        /// 调试模式(将返回异常以及相关请求信息)
        /// </summary>
        public bool debug = true;

        /// <summary>
        /// URI
        /// </summary>
        public string uri;

        //公有云
        public string host;


        private string appKey;
        private string appSecret;
        private string userId;
        private string access_token;

        private string appId;
        private string orgId;

        protected string content_md5;

        private string api_domain;

        private string convertType;
        private bool convertHomePage;
        private int weight = -1;
        private int high = -1;
        /// <summary>
        /// width, height and imageQuality are not assigned in this class, so GetParamInfo sends
        /// them as "0".
        /// </summary>
        private int width;
        private int height;
        private int imageQuality;

       

        /// <summary>
        /// CSPInfo is static shared state; the app key and secret are filled in only when they are
        /// empty, so values already set elsewhere are kept.
        /// </summary>
        public OrderShareUpLoad()
        {
            uri = "";
            host = "oss.storage.example";
            if (string.IsNullOrEmpty(CSPInfo.AppKey))
            {
                CSPInfo.AppKey = DeCode("nsnHkGmdgiqWf6lwjmBTkk3S1p5GqMsPmYyefeiZfE4Sso+M");
            }

            if (string.IsNullOrEmpty(CSPInfo.AppSecret))
            {
                CSPInfo.AppSecret = DeCode("nJyeloaH");
            }

        }

        /// <summary>
        /// UploadFile uses this 2000 ms value as the request timeout rather than the 30-second
        /// timeout field.
        /// </summary>
        private int timeOut
        {
            get { return 2000; }
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public string UploadFile(string html)
        {
            // The resulting key has the form /ufile/{IsvId}/yyyy/yyyyMM/yyyyMMdd/{guid}.html, with
            // the month and day zero-padded, and the GUID keeps each upload's key unique.
            string key = "/ufile/" + CSPInfo.IsvId + "/";
            string year = DateTime.Now.Year.ToString();
            string month = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00");
            string day = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");
            string path =  year + "/" + month + "/" + day + "/" + Guid.NewGuid().ToString() + ".html";
            key += path;

            request = WebRequest.Create("http://" + host + key) as HttpWebRequest;
            // uri must be set before Sign is called, because the signed parameters include it.
            uri = key;
            var byteArray = Encoding.UTF8.GetBytes(html);

            request.Method = "PUT";

            #region 将计算出的signatureBase64 赋值给httpPost

            // Sign must run after Method is set, since request.Method is part of the signed
            // parameters.
            var sign = Sign();
            // ContentLength must equal the number of UTF-8 bytes written below, or the request
            // fails.
            request.ContentLength = byteArray.Length;
            request.Headers.Add("Authorization", sign);
            request.Timeout = timeOut;
           request.ContentType = "text/html";

            using (var writerstream = request.GetRequestStream())
            {
                for (var i = 0; i < byteArray.Length; i++)
                {
                    writerstream.WriteByte(byteArray[i]);
                }
            }
            #endregion




            HttpWebResponse resPonse;
            try
            {
                // On a WebException, any error response is closed so its connection is released,
                // and the exception is rethrown unchanged.
                resPonse = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }
                throw;
            }


            //获取请求反馈信息
            var readIndex = 0;
            var resultBytes = new List<byte>();
            using (resPonse)
            using (var stream = resPonse.GetResponseStream())
            {
                // Reads the body one byte at a time until ReadByte returns -1 at the end of the
                // stream.
                while (readIndex != -1)
                {
                    readIndex = stream.ReadByte();
                    if (readIndex != -1)
                    {
                        resultBytes.Add((byte)readIndex);
                    }
                }
            }
            var resultStr = Encoding.Default.GetString(resultBytes.ToArray());
            var jsonSerializer = new JavaScriptSerializer();
            var cspResInfo = jsonSerializer.Deserialize<CSPResponseInfo>(resultStr);
            // Success is judged by the httpCode inside the JSON body, not by the HTTP status. The
            // returned URL uses a different host and leaves out the /ufile prefix of the upload
            // key.
            if (cspResInfo.httpCode == "200")
            {
                return "http://sto.storage.example/" + CSPInfo.IsvId + "/" + path;
            }
            else
            {
                throw new Exception(cspResInfo.info);
            }
        }


        /// <summary>
        /// 获取认证信息认证信息格式：Base64(json[App-Key,AuthInfo, ParamInfo ]) ; AuthInfo=sha256hash (HMAC({ParamInfo}, {AppSecret})) 
        /// </summary>
        /// <returns>返回字符串</returns>
        private string Sign()
        {
            var serializer = new JavaScriptSerializer();
            var paramInfo = GetParamInfo();
            var paramJson = serializer.Serialize(paramInfo);
            var authInfo = HMACHelper.Encryption(paramJson, (CSPInfo.AppSecret)).ToLower();
            if (authInfo == null)
            {
                return null;
            }

            var authDic = new Dictionary<string, string>();
            authDic.Add(GlobalKeys.auAppKey, CSPInfo.AppKey);
            authDic.Add(GlobalKeys.auAuthInfo, authInfo);
            authDic.Add(GlobalKeys.auParamInfo, paramJson);
            var authJson = serializer.Serialize(authDic);
            // The JSON is turned into bytes with Encoding.Default, the same encoding used to read
            // the response, and then Base64-encoded.
            return Convert.ToBase64String(Encoding.Default.GetBytes(authJson));
        }

        /// <summary>
        /// 获取参数信息ParamInfo，是json格式串：  { URI, Method, app_key, openid, subject_id, app_id}
        /// </summary>
        /// <returns>返回字典</returns>
        private Dictionary<string, string> GetParamInfo()
        {
            // The "r" format prints the value as given with a GMT suffix, so subtracting 8 hours
            // yields GMT only when the machine runs at UTC+8.
            var dLst = new Dictionary<string, string>
            {
                { GlobalKeys.auURI, uri},
                {GlobalKeys.auMethod, request.Method},
                {GlobalKeys.auAppId, CSPInfo.AppId},
                {GlobalKeys.auOrgId, CSPInfo.IsvId},
                {GlobalKeys.auUserId, ""},
                {GlobalKeys.auReferer , "ordershare"},
                { GlobalKeys.auToken, ""},
                { GlobalKeys.auDate, DateTime.Now.AddHours(-8).ToString("r")}
            };

            
            dLst.Add(GlobalKeys.auConvertType, "");
            dLst.Add(GlobalKeys.auConvertHomePage, "");
            dLst.Add(GlobalKeys.auHomePageWeight, "");
            dLst.Add(GlobalKeys.auHomePageHigh, "");

            dLst.Add(GlobalKeys.auWidth, width.ToString() ?? "");
            dLst.Add(GlobalKeys.auHeight, height.ToString() ?? "");
            dLst.Add(GlobalKeys.auImageQuality, imageQuality.ToString() ?? "");

            return dLst;
        }



        /// <summary>
        /// Base64-decodes the input, inverts every bit of each byte (0x00 becomes 0xFF), and reads
        /// the result as UTF-8.
        /// </summary>
        private string DeCode(string str)
        {
            var ss = Convert.FromBase64String(str);
            for (var i = 0; i < ss.Length; i++)
            {
                ss[i] = (byte)~ss[i];
            }
            return Encoding.UTF8.GetString(ss);
        }

    }




}
