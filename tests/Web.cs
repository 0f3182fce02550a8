using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>Requests to the program started by start.sh (ERP_URL, else http://127.0.0.1:8080), each in a session of its own.</summary>
    public static class Web
    {
        /// <summary>Runs SQL on the program's database with the parameter @id: a test's own rows, put in and taken out.</summary>
        public static void Sql(string sql, long id)
        {
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("id", id);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>A workbook of one sheet: the captions in its first row, then the rows.</summary>
        public static byte[] Workbook(string[] captions, params string[][] rows)
        {
            using (var workbook = new ClosedXML.Excel.XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = workbook.AddWorksheet("Sheet1");
                string[][] lines = new[] { captions }.Concat(rows).ToArray();
                for (int r = 0; r < lines.Length; r++)
                {
                    for (int c = 0; c < lines[r].Length; c++)
                    {
                        sheet.Cell(r + 1, c + 1).Value = lines[r][c];
                    }
                }
                workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }

        public static string BaseUrl
        {
            get { return (Environment.GetEnvironmentVariable("ERP_URL") ?? "http://127.0.0.1:8080").TrimEnd('/'); }
        }

        public static string Get(string path, out HttpStatusCode status)
        {
            return Send(WebRequest.CreateHttp(BaseUrl + path), null, out status);
        }

        internal static HttpWebRequest Request(string path, CookieContainer cookies)
        {
            HttpWebRequest request = WebRequest.CreateHttp(BaseUrl + path);
            request.CookieContainer = cookies;
            return request;
        }

        public static string Get(string path)
        {
            HttpStatusCode status;
            string body = Get(path, out status);
            if (status != HttpStatusCode.OK)
            {
                throw new InvalidOperationException(path + " answered " + (int)status + ": " + body);
            }
            return body;
        }

        /// <summary>Calls an [AjaxMethod] through AjaxPro's handler; the JSON that it answers.</summary>
        public static JObject Ajax(string ajaxNamespace, string method, object arguments)
        {
            return Ajax(WebRequest.CreateHttp(BaseUrl + "/ajaxpro/" + ajaxNamespace + ".ashx"), method, arguments);
        }

        internal static JObject Ajax(HttpWebRequest request, string method, object arguments)
        {
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers["X-AjaxPro-Method"] = method;
            HttpStatusCode status;
            return JObject.Parse(Send(request, JsonConvert.SerializeObject(arguments ?? new object()), out status));
        }

        internal static string Send(HttpWebRequest request, string body, out HttpStatusCode status)
        {
            request.Timeout = 60000;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                status = response.StatusCode;
                return reader.ReadToEnd();
            }
        }

        /// <summary>Runs this thread's in-process calls as the administrator, in a session of their own (the call context's
        /// c_u_i_d), so that the other tests' users don't change theirs, nor theirs the process's user; SignOutCalls ends it.</summary>
        public static void SignInCalls()
        {
            string call = "call-" + Guid.NewGuid();
            System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", call);
            new Ufida.T.EAP.DataStruct.Context.TPContext().SetUser(new Ufida.T.EAP.DataStruct.Context.UserInfo
            {
                UserID = "1", UserName = "admin", IsAccountAdmin = true, IsLogin = true, LoginDate = DateTime.Today, SessionID = call,
            });
        }

        private static readonly Random random = new Random();

        /// <summary>A new key for the rows and vouchers that a test gives, above those of the shipped data.</summary>
        public static int NewKey()
        {
            lock (random)
            {
                return random.Next(100000000, int.MaxValue);
            }
        }

        public static void SignOutCalls()
        {
            System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("c_u_i_d");
        }
    }

    /// <summary>One browser session, under the application's own path /erp (where its session cookie holds): its cookies
    /// go with each request; SignIn signs it in through the sign-in stand-in.</summary>
    public class WebSession
    {
        private readonly CookieContainer cookies = new CookieContainer();

        public WebSession SignIn(string user)
        {
            Get("/signin.ashx?user=" + Uri.EscapeDataString(user));
            return this;
        }

        /// <summary>The session's id, which the program keys its per-session caches by.</summary>
        public string SessionId
        {
            get { return cookies.GetCookies(new Uri(Web.BaseUrl + "/erp/"))["ASP.NET_SessionId"].Value; }
        }

        public string Get(string path)
        {
            HttpStatusCode status;
            string body = Web.Send(Web.Request("/erp" + path, cookies), null, out status);
            if (status != HttpStatusCode.OK)
            {
                throw new InvalidOperationException(path + " answered " + (int)status + ": " + body);
            }
            return body;
        }

        public JObject Ajax(string ajaxNamespace, string method, object arguments)
        {
            return Web.Ajax(Web.Request("/erp/ajaxpro/" + ajaxNamespace + ".ashx", cookies), method, arguments);
        }

        /// <summary>The script that an import leaves for the page that polls for it (GetUploadResult), once it is there.</summary>
        public string UploadResult(string page)
        {
            for (int i = 0; i < 150; i++)
            {
                string result = (string)Ajax(page, "GetUploadResult", null)["value"];
                if (result != "" && result != "loading...")
                {
                    return result;
                }
                System.Threading.Thread.Sleep(200);
            }
            return "";
        }

        /// <summary>As the signed-in administrator, adds a new group and in it a user of the name and memo (password secret1)
        /// through their cards; gives the user's id as the group's tree node lists it, and the group's id.</summary>
        public string AddUserInNewGroup(string name, string memo, out string groupId)
        {
            string group = "grp-" + Guid.NewGuid().ToString("N");
            Xunit.Assert.Equal("1", (string)AjaxFrom("/SM/Privilege/GroupCard.aspx?Action=add", "GroupCard", "SaveCard", new { dto = new { action = "add", Name = group, Memo = "m" } })["value"]);
            Func<string, string, string> node = (parent, text) => ((string)Ajax("First", "LoadTreeNodes", new { value = parent })["value"].Single(n => (string)n["Text"] == text)["Value"]).Split('#')[0];
            groupId = node("root", group);
            Xunit.Assert.Equal("success", (string)AjaxFrom("/SM/Privilege/UserCard.aspx?Action=add", "UserCard", "SaveCard",
                new { dto = new { action = "add", Code_Name = name, Name = name, Memo = memo, IdGroupDTOs = groupId, password = "secret1" } })["value"]);
            return node(groupId, name + "(" + name + ")");
        }

        /// <summary>As Ajax, sent from the page of the path (the Referer that a browser gives it).</summary>
        public JObject AjaxFrom(string page, string ajaxNamespace, string method, object arguments)
        {
            HttpWebRequest request = Web.Request("/erp/ajaxpro/" + ajaxNamespace + ".ashx", cookies);
            request.Referer = Web.BaseUrl + "/erp" + page;
            return Web.Ajax(request, method, arguments);
        }

        /// <summary>Posts the fields to a page as a browser's form does (URL-encoded); the page's answer.</summary>
        public string Post(string path, System.Collections.Generic.IDictionary<string, string> form)
        {
            HttpWebRequest request = Web.Request("/erp" + path, cookies);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            var fields = new StringBuilder();
            foreach (var field in form)
            {
                fields.Append(fields.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
            }
            HttpStatusCode status;
            string body = Web.Send(request, fields.ToString(), out status);
            if (status != HttpStatusCode.OK)
            {
                throw new InvalidOperationException(path + " answered " + (int)status + ": " + body);
            }
            return body;
        }

        /// <summary>Posts a text file to a page as a browser's upload form does (multipart, its field named as given); the page's answer.</summary>
        public string UploadToPage(string path, string field, string fileName, string text)
        {
            HttpWebRequest request = Web.Request("/erp" + path, cookies);
            string boundary = Guid.NewGuid().ToString("N");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            HttpStatusCode status;
            return Web.Send(request, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName
                + "\"\r\nContent-Type: text/plain\r\n\r\n" + text + "\r\n--" + boundary + "--\r\n", out status);
        }

        /// <summary>Sends a file to an [AjaxMethod] as a browser's upload form does (multipart, its field named as given, after
        /// the form's other fields where given); the JSON that it answers.</summary>
        public JObject Upload(string ajaxPath, string method, string field, string fileName, byte[] file, System.Collections.Generic.IDictionary<string, string> fields = null)
        {
            HttpWebRequest request = Web.Request("/erp/ajaxpro/" + ajaxPath, cookies);
            string boundary = Guid.NewGuid().ToString("N");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Headers["X-AjaxPro-Method"] = method;
            byte[] head = Encoding.UTF8.GetBytes(string.Concat((fields ?? new System.Collections.Generic.Dictionary<string, string>())
                .Select(f => "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n"))
                + "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName
                + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(head, 0, head.Length);
                stream.Write(file, 0, file.Length);
                stream.Write(tail, 0, tail.Length);
            }
            HttpStatusCode status;
            return JObject.Parse(Web.Send(request, null, out status));
        }
    }
}
