/*
 * Records which browsers the signed-in user has opened this page with, in
 * ~/tempdir/BInfo_<UserID>.xml. WriteExploreInfo creates the file with one Item on the first
 * visit. After that, CheckExploreUse reports whether the current browser id is already listed: if
 * so nothing changes, if not ModifyXML appends an Item, and if the file cannot be read it is
 * rebuilt. Each Item holds the user agent, browser id, version, a timestamp to the minute and the
 * client IP from getIp.
 */
using System;
using System.Data;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Text;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.EAP.RWS.UIP
{
    public class SaveBrowserFile : PageAspx
    {
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            UserInfo ctx = TPContext.Current.User as UserInfo;
            WriteExploreInfo(ctx);
        }

        private void WriteExploreInfo(UserInfo ctx)
        {
            string path = Request.MapPath("~/tempdir");
            // Any exception is swallowed, so the page loads even when nothing is written. A null
            // user, for example, throws at ctx.UserID inside this block.
            try
            {
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string InfoPath = path + "/BInfo_" + ctx.UserID + ".xml";
                System.IO.FileInfo file = new System.IO.FileInfo(InfoPath);
                if (!System.IO.File.Exists(InfoPath))
                {
                    WirteExploreFile(InfoPath, wirteXML(Request.Browser.Id));
                }
                else
                {
                    int fileAction = CheckExploreUse(InfoPath, Request.Browser.Id);
                    if (fileAction == 1)
                    {
                        return;
                    }
                    else if (fileAction == 0)
                    {
                        string strXML = ModifyXML(InfoPath, Request.Browser.Id);
                        WirteExploreFile(InfoPath, strXML);
                    }
                    else if (fileAction == 2)
                    {
                        WirteExploreFile(InfoPath, wirteXML(Request.Browser.Id));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private string getIp()
        {
            string ip = "";
            // With an HTTP_VIA header, HTTP_X_FORWARDED_FOR is used first, then HTTP_CLIENT_IP,
            // then REMOTE_ADDR; without that header, only REMOTE_ADDR is used. The forwarded value
            // is returned as received, so it can contain several comma-separated addresses. When
            // no source has a value, a fixed address literal is returned.
            if (Request.ServerVariables["HTTP_VIA"] != null)
            {
                if (Request.ServerVariables["HTTP_X_FORWARDED_FOR"] == null)
                {
                    if (Request.ServerVariables["HTTP_CLIENT_IP"] != null)
                    {
                        ip = Request.ServerVariables["HTTP_CLIENT_IP"].ToString();
                    }
                    else if (Request.ServerVariables["REMOTE_ADDR"] != null)
                    {
                        ip = Request.ServerVariables["REMOTE_ADDR"].ToString();
                    }
                    else
                    {
                        ip = "202.96.134.133";
                    }
                }
                else
                {
                    ip = Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
                }
            }
            else if (Request.ServerVariables["REMOTE_ADDR"] != null)
            {
                ip = Request.ServerVariables["REMOTE_ADDR"].ToString();
            }
            else
            {
                ip = "202.96.134.133";
            }
            return ip;
        }
        private void WirteExploreFile(string path, string content)
        {
            // FileMode.Create truncates an existing file, so each write replaces the whole
            // document.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(path, System.IO.FileMode.Create));
            sw.WriteLine(content);
            sw.Close();
        }
        private string wirteXML(string exploreName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version='1.0' encoding='utf-8'?> ");
            sb.Append("<Browsers><Item>");
            sb.Append("<User-Agent>" + Request.UserAgent + "</User-Agent>");
            sb.Append("<Browser>" + Request.Browser.Id + "</Browser>");
            sb.Append("<Version>" + Request.Browser.Version + "</Version>");
            // The timestamp uses year-month-day and hours:minutes on a 24-hour clock, so two
            // visits in the same minute look alike.
            sb.Append("<DateTime>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "</DateTime>");
            sb.Append("<IP>" + getIp() + "</IP>");
            sb.Append("</Item></Browsers>");
            return sb.ToString();
        }
        private string ModifyXML(string path, string exploreName)
        {
            StringBuilder sb = new StringBuilder();
            System.IO.StreamReader sr = new System.IO.StreamReader(path, System.Text.Encoding.Default);
            string strXML = sr.ReadToEnd();
            sr.Close();
            // Removes every closing Browsers tag and adds one back after the new Item. For
            // example, "<Browsers><Item>…</Item></Browsers>" becomes
            // "<Browsers><Item>…</Item><Item>…</Item></Browsers>".
            sb.Append(strXML.Replace("</Browsers>", ""));
            sb.Append("<Item>");
            sb.Append("<User-Agent>" + Request.UserAgent + "</User-Agent>");
            sb.Append("<Browser>" + Request.Browser.Id + "</Browser>");
            sb.Append("<Version>" + Request.Browser.Version + "</Version>");
            sb.Append("<DateTime>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "</DateTime>");
            sb.Append("<IP>" + getIp() + "</IP>");
            sb.Append("</Item></Browsers>");
            return sb.ToString();
        }
        private int CheckExploreUse(string path, string exploreName)
        {
            int fileAction = 0;//0为追加 1 为无需修改 2为重新建立
            DataSet ds = new DataSet();
            try
            {
                // ReadXml turns the repeated Item elements into Tables[0], one row per Item with a
                // Browser column. Browser ids are compared without regard to case.
                ds.ReadXml(path);
                DataTable dt = ds.Tables[0];
                if (dt == null || dt.Rows.Count == 0) return 0;
                foreach (DataRow dr in dt.Rows)
                {
                    if (exploreName.ToLower() == dr["Browser"].ToString().ToLower())
                    {
                        fileAction = 1;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A file that fails to parse, yields no table or has no Browser column ends here
                // with 2, and the caller then overwrites it.
                fileAction = 2;
            }
            return fileAction;
        }
    }
}
