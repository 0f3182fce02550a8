/*
 * Builds the report-subscription screen as HTML strings that AjaxPro methods hand to client
 * script, and answers client calls about subscription state, purchases and messaging.
 * GetWholeDivString starts the flow: it loads the report settings through GetSearchMsgSetDT, which
 * drops the CS_FundMessage row, and groups them by rpttype. For admins it then renders one
 * template per type; for other users it renders a request-message form. Each template embeds the
 * first page of subscribers from GetString, which gets its rows from GetDataTable and its page
 * count from GetRecordCount, both keyed by the rule id that GetRptId finds in the same settings
 * table. Nothing is cached, so every method reloads the settings from the service, and SendMsg
 * sends the request form's text to the admin users.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Data;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.DTO;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.MessageCenter.Interface;
using Newtonsoft.Json;
using Ufida.T.SM.Interface;
using System.Text;
using Ufida.T.EAP.Log;
using Ufida.T.EAP.GZQ;
using Ufida.T.EAP.GZQ.Interface;
using Ufida.T.EAP.GZQ.UIP;
using Lanmeria.TP.EAP.Cloud.Interface;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Logging;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{

	/// <summary>
	/// Exposes the class's AjaxMethod members to client script under the SubscribeRpt namespace;
	/// Page_Load registers the type so the proxy is emitted.
	/// </summary>
	[AjaxPro.AjaxNamespace("SubscribeRpt")]
	public class SubscribeRpt : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
	{

		#region 常量

		/// <summary>
		/// Rows per page when getTemplate renders the first page of each report's subscriber grid.
		/// </summary>
		private const int PAGESIZE = 10;
		/// <summary>
		/// Upper bound for GetRptRemainderDays: only 1 to 14 remaining days is reported, and
		/// anything else becomes "0".
		/// </summary>
		private const int MINDAYFORTIP = 14;
		private const string MSGDIV_TIP1 = "您好，只有账套主管才有权限订阅报表哦。";
		private const string MSGDIV_TIP2 = "选择您需要的报表，给账套主管发送申请消息吧！";
		private const string MSGDIV_TIP3 = "选择报表";
		private const string MSGDIV_TIP4 = "消息内容";
		/// <summary>
		/// Placeholder {0} takes the current user's PersonName and {1} takes the braced,
		/// comma-separated list of #name# tokens built in GetMsgDivString.
		/// </summary>
		private const string MSGDIV_TIP5 = "亲爱的账套主管，您好！我是{0},因工作需要，申请订阅{1},请给予订阅，谢谢。";
		private const string MSGDIV_TIP6 = "预览";
		private const string MSGDIV_MSGCATEGORY = "个性化消息";
		private const string MSGDIV_MSGSUBJECT = "向您申请协同办公订阅报表";
		private const string MSGDIV_SENDMSGSUCCESS = "发送成功！";
		private const string MSGDIV_SENDFAIL_NORECEIVER = "发送失败！可能的原因：没有找到接收人！";
		private const string MSGDIV_SENDFAIL = "发送失败！可能的原因：";
		private const string RPTDIV_USERACCOUNT = "用户账号";
		private const string RPTDIV_USERNAME = "用户姓名";
		private const string RPTDIV_SUBSCRIBESOLUTION = "订阅方案";
		private const string RPTDIV_CURRENTPAGE = "当前页";
		private const string RPTDIV_SUBSCRIBEUSER = "已订阅用户：";
		private const string RPTDIV_SUBSCRIBE = "订阅";
		private const string RPTDIV_UPDATE = "修改";
		/// <summary>
		/// These texts and the one below are returned by GetErrorMsg for the matching error codes.
		/// </summary>
		private const string RPTDIV_ERRCODE_BINDBYOTHERTUSER = "其他操作员已使用此账号";
		private const string RPTDIV_ERRCODE_FORBINDDENCHANGEACCOUNT = "请不要更换账号";
		private const string RPTDIV_ERRCODE_CONNECTIONERROR = "当前网络连接不可用，请检查网络连接设置!";
		private const string RPTDIV_ERRCODE_20003 = "短信发送失败";
		private const string NORPTDIV_TIP = "亲，没有可用的报表可以订阅哦！";
		#endregion

		#region 页面控件

		/// <summary>
		/// Starts as "1"; Page_Load sets it to "0" when the query string has HideMasker=true, and
		/// the value is posted to the client with the page.
		/// </summary>
		private readonly HiddenField hidfrommenu = new HiddenField { ID = "hidfrommenu", Value = "1" };

		#endregion

		/// <summary>
		/// 进行页面地初始化操作
		/// </summary>
		protected override void Page_PreLoad()
		{

			//添加 控件
			AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { hidfrommenu });

		}

		/// <summary>
		/// 对页面控件读取Web参数
		/// </summary>
		/// <param name="context"></param>
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Runs on every load so that client calls to the AjaxMethod members have a registered
			// proxy.
			AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SubscribeRpt));
			// The comparison is case-sensitive, so only the exact text "true" switches the hidden
			// field.
			if (Request.QueryString["HideMasker"] == "true")
			{
				hidfrommenu.Value = "0";
			}
		}

		#region 显示报表
		/// <summary>
		/// 把每种报表的相关数据存储在有序字典里
		/// Key为rptType，Value为一tuple，其中Item1=rptType,Item2为报表编码，Item3为报表图片地址
		/// </summary>
		/// <returns></returns>
		private SortedDictionary<string, Tuple<string, string, string>> GetRptTypeTupleDic()
		{
			// Keys are ordered by string comparison of rpttype, so GetWholeDivString emits
			// templates in that order, e.g. "10" before "2".
			SortedDictionary<string, Tuple<string, string, string>> dic = new SortedDictionary<string, Tuple<string, string, string>>();

			foreach (DataRow row in GetSearchMsgSetDT().Rows)
			{
				// Only the first row of each rpttype is kept, so Item2 and Item3 come from that
				// row and later duplicates are skipped.
				if (!dic.ContainsKey(row["rpttype"].ToString()))
				{
					dic.Add(row["rpttype"].ToString(), new Tuple<string, string, string>(row["rpttype"].ToString(), row["code"].ToString(), row["imgsrc"].ToString()));
				}
			}
			return dic;
		}

		private DataTable GetSearchMsgSetDT()
		{
			// A fresh table is fetched on every call, so GetRptId, GetMsgDivString and
			// GetRptTypeTupleDic each trigger their own service call.
			DataTable da = ServiceFactory.getService<ISearchMessageRule>().GetSearchMsgSetting();
			// Select returns an array snapshot, so removing rows inside the loop does not disturb
			// the enumeration, and the CS_FundMessage row is left out of every list this page
			// builds.
			foreach (DataRow drow in da.Select("code='CS_FundMessage'"))
			{
				da.Rows.Remove(drow);
			}
			return da;
		}


		/// <summary>
		/// 供DIV用来模板化的动态订阅用户的单个（报表）表格数据
		/// </summary>
		/// <param name="size"></param>
		/// <param name="RptType"></param>
		[AjaxPro.AjaxMethod]
		public DataTable GetDataTable(int pageIndex, int size, int rptType)
		{
			// An unmatched rptType gives an empty id, so the query filters on an empty
			// messageobject.
			string rptId = GetRptId(rptType.ToString());

			// The CTE swaps the names: the useraccount alias holds mr.username and username holds
			// mr.useraccount. GetString then prints the selected columns in order: username,
			// useraccount, name.
			string withClause = string.Format(" with tt as ( select  mr.username as useraccount,mr.useraccount as username ,mr.iduser ,mr.id,smr.name ,smr.messageobject From [SM_MessageReceivers]  mr left join  SM_SearchMessageRule smr on mr.idMessageRule=smr.id  where  mr.messagetype in (select id from eap_enumitem where code='SearchMessageSetting') and smr.messageobject ='{0}')", rptId);
			int ReccountIndex = 0;
			// Number of rows to skip before the requested page: page 3 with size 10 skips 20, and
			// page 1 skips 0.
			ReccountIndex = size * (pageIndex - 1);
			// Pages by exclusion: it takes the first size rows, ordered by name then id, whose id
			// is not among the first ReccountIndex ids in the same order. Both parts must share
			// that ordering or pages would overlap.
			string pageQuery = string.Format(@"
 select top {0} username,useraccount,name from tt where id not in (select top  {1} id from tt  order by name, id) order by name,id", size, ReccountIndex);

			ISearchMessageRule isrule = ServiceFactory.getService<ISearchMessageRule>();

			// The earlier Format calls already filled every placeholder, so this call only joins
			// the two parts.
			string sql = string.Format(withClause + pageQuery, rptId);

			return isrule.GetDataTable(sql);
		}

		/// <summary>
		/// 动态的为报表模板生成已订阅用户的单个（报表）表格DIV
		/// </summary>
		/// <param name="size"></param>
		/// <param name="RptType"></param>
		/// <param name="divId"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetString(int pageIndex, int size, int rptType, string divGV)
		{
			System.Text.StringBuilder sb = new StringBuilder();
			sb.Append("<table  class='items' cellpadding='0' cellspacing='0' >");

			sb.Append("<tr class='items'>");
			sb.AppendFormat("<td class='items'>{0}</td>", RPTDIV_USERACCOUNT);
			sb.AppendFormat("<td class='items'>{0}</td>", RPTDIV_USERNAME);
			sb.AppendFormat("<td class='items'>{0}</td>", RPTDIV_SUBSCRIBESOLUTION);
			sb.Append("</tr>");

			DataTable dt = GetDataTable(pageIndex, size, rptType);

			DataRow dr;
			// Cells longer than 8 characters are cut by Add3dot to 5 characters plus "...", and
			// the full text goes into the title tooltip; e.g. "administrator" shows as "admin...".
			int maxLength = 8;
			for (int i = 0; i < dt.Rows.Count; i++)
			{

				dr = dt.Rows[i];

				sb.Append("<tr class='table' >");

				for (int j = 0; j < dt.Columns.Count; j++)
				{
					string cellText = dr[j].ToString();
					// Every column but the last uses class items; the last uses items_rightborder
					// to close the row's right edge.
					if (j < dt.Columns.Count - 1)
					{
						if (cellText.Length > maxLength)
							sb.Append("<td class='items'><div title='" + HttpUtility.HtmlEncode(cellText) + "'>" + HttpUtility.HtmlEncode(Add3dot(cellText, maxLength)) + "</div></td>");
						else
							sb.Append("<td class='items'>" + HttpUtility.HtmlEncode(cellText) + "</td>");
					}
					else
					{
						if (cellText.Length > maxLength)
							sb.Append("<td class='items_rightborder'><div title='" + HttpUtility.HtmlEncode(cellText) + "'>" + HttpUtility.HtmlEncode(Add3dot(cellText, maxLength)) + "</div></td>");
						else
							sb.Append("<td class='items_rightborder'>" + HttpUtility.HtmlEncode(cellText) + "</td>");
					}

				}
				sb.Append("</tr>");
			}
			sb.Append("</table>");

			// Takes the ceiling of total/size: 23 subscribers at size 10 give 3 pages. With 0
			// subscribers on page 1, all four arrows below render disabled and the label reads
			// 1/0.
			int pageCount = (int)Math.Ceiling((double)GetRecordCount(rptType) / size);
			// The grid div id goes into the JumpPage calls in the links below, so the client can
			// refill that same div with the chosen page.
			string divGVArg = EncodeJsLinkArg(divGV);

			//拼接分页元素
			sb.Append("<table class='items' cellpadding='0' cellspacing='0'><tr class='items_tail'  >");

			sb.Append("<td class='items_rightborder' >");
			// The first-page link appears only when pages exist and the current page is not
			// already page 1.
			if (pageCount > 0 && pageIndex != 1)
			{
				sb.Append("<a href='javascript:JumpPage(1," + rptType.ToString() + ",\"" + divGVArg + "\")'>");
				sb.Append(" <img  class='arrow' src=\"../BAPView/style/Ufida/images/begin.GIF\" />");
				sb.Append(" </a>");
			}
			else
			{
				sb.Append(" <img  class='arrow_cursor' src=\"../BAPView/style/Ufida/images/begin-disable.GIF\" />");
			}
			if (pageIndex > 1)
			{
				sb.Append("<a href='javascript:JumpPage(" + (pageIndex - 1).ToString() + "," + rptType.ToString() + ",\"" + divGVArg + "\")'>");
				sb.Append("<img  class='arrow'  src=\"../BAPView/style/Ufida/images/Prev.GIF\" />");
				sb.Append("</a>");
			}
			else
			{
				sb.Append("<img  class='arrow_cursor'  src=\"../BAPView/style/Ufida/images/Prev-disable.GIF\" />");
			}
			// Next stays enabled while pageIndex is below pageCount; on page 3 of 3, both next and
			// last are disabled.
			if (pageIndex < pageCount)
			{
				sb.Append("<a href='javascript:JumpPage(" + (pageIndex + 1).ToString() + "," + rptType.ToString() + ",\"" + divGVArg + "\")'>");
				sb.Append("<img  class='arrow' src=\"../BAPView/style/Ufida/images/Next.GIF\" />");
				sb.Append("</a>");
			}
			else
			{
				sb.Append(" <img  class='arrow_cursor'  src=\"../BAPView/style/Ufida/images/Next-disable.GIF\" />");
			}
			if (pageCount > 0 && pageIndex != pageCount)
			{
				sb.Append("<a href='javascript:JumpPage(" + pageCount.ToString() + "," + rptType.ToString() + ",\"" + divGVArg + "\")'>");
				sb.Append("<img  class='arrow'  src=\"../BAPView/style/Ufida/images/end.GIF\" />");
				sb.Append("</a>");
			}
			else
			{
				sb.Append(" <img  class='arrow_cursor'  src=\"../BAPView/style/Ufida/images/end-disable.GIF\" />");
			}

			// Appends the current-page label followed by pageIndex/pageCount, e.g. 2/3.
			sb.AppendFormat(" &nbsp;&nbsp;{0}：" + pageIndex.ToString() + "/" + pageCount.ToString() + string.Empty, RPTDIV_CURRENTPAGE);
			sb.Append("</tr></table>");
			return sb.ToString();
		}

		/// <summary>
		/// 将参数编码为可放入 javascript: 链接中双引号字符串的形式
		/// </summary>
		private static string EncodeJsLinkArg(string value)
		{
			// JavaScriptStringEncode escapes quotes and backslashes for the double-quoted
			// argument. Replacing % with %25 stops the browser from percent-decoding the
			// javascript: URL before the script runs. Null becomes an empty string.
			return HttpUtility.JavaScriptStringEncode(value ?? string.Empty).Replace("%", "%25");
		}

		/// <summary>
		/// str长度大于length时，就截取前（length-3）个字符，再拼上“...”
		/// </summary>
		/// <param name="str">原始长度str</param>
		/// <param name="length">截取原始长度后的长度</param>
		/// <returns></returns>
		private string Add3dot(string str, int length)
		{
			//得到str的字符数量
			if (str.Length > length)
			{
				// When length is 3 or less, the long string is returned whole, since there is no
				// room for the dots.
				if (length > 3)
					str = str.Substring(0, length - 3) + "...";
				return str;
			}
			return str;
		}

		/// <summary>
		/// 动态的生成报表模板
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetWholeDivString()
		{
			StringBuilder sb = new StringBuilder();
			SortedDictionary<string, Tuple<string, string, string>> dic = GetRptTypeTupleDic();

			// With no report types, only the no-report notice is returned and the admin check is
			// skipped.
			if (dic == null || dic.Count == 0)
			{
				sb.Append(GetNoRptDivString());
				return sb.ToString();
			}

			// Users who are not admins get the request form instead of templates; IsAdmin answers
			// true when no user record is found.
			if (!this.IsAdmin())
			{
				sb.Append(GetMsgDivString());
			}
			else
			{
				foreach (string key in dic.Keys)
				{
					// Item2, the code, becomes the template's div id and Item3 its image; the key
					// is the rpttype, which getTemplate parses as an int.
					sb.Append(getTemplate(dic[key].Item2, dic[key].Item3, key));
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// 返回没有可订阅报表时的提示DIV
		/// </summary>
		/// <returns></returns>
		private string GetNoRptDivString()
		{
			StringBuilder sb = new StringBuilder(200);
			sb.AppendFormat("<div style='margin-top:200px;'> <h3> {0}</h3></div>", NORPTDIV_TIP);
			return sb.ToString();
		}

		/// <summary>
		/// 返回订阅用户发送消息的DIV
		/// </summary>
		/// <returns></returns>
		private string GetMsgDivString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<div id='MsgDiv' class='MsgDiv'>");
			sb.Append("<form name='input' method='post'>");
			sb.AppendFormat("<h3 style='text-align:left;padding-left:44.5px;'>{0}</h3>", MSGDIV_TIP1);
			sb.AppendFormat("<h3 style='text-align:left;padding-left:44.5px;'>{0}</h3>", MSGDIV_TIP2);

			sb.Append("<div id='LeftMsgDiv' class='LeftMsgDiv'>");
			sb.AppendFormat("<div style='margin-top:20px;'><h3>{0}</h3></div>", MSGDIV_TIP3);
			sb.Append("<div di='MsgListDiv' class='MsgListDiv'><ul  class='MsgListDiv_ul'>");


			// Unlike the template path, this lists every settings row, including several rows with
			// the same rpttype.
			DataTable dt = GetSearchMsgSetDT();
			StringBuilder strcode = new StringBuilder(200);
			string firstimgsrc = string.Empty;
			string firstname = string.Empty;
			foreach (DataRow row in dt.Rows)
			{
				// Each checkbox carries the report name as its value and its image as alt, and all
				// start checked; UpdateImgSrc and ReplceMsg are client functions.
				sb.AppendFormat("<li class='MsgListDiv_li' onmouseover='UpdateImgSrc(this);'><input type='checkbox' name='chkrptlist' value='{0}' alt='{1}'  onclick='ReplceMsg(this);' checked='checked' />{2}</li>", row["name"].ToString(), row["imgsrc"].ToString(), row["name"].ToString());
				if (strcode.Length > 0)
				{
					strcode.Append(",");
				}
				// Builds tokens such as #A#,#B#, which are wrapped in braces to fill {1} of
				// MSGDIV_TIP5.
				strcode.Append("#" + row["name"].ToString() + "#");

				// Keeps the first row's image and name for the preview image on the right.
				if (firstimgsrc.Length == 0 && firstname.Length == 0)
				{
					firstimgsrc = row["imgsrc"].ToString();
					firstname = row["name"].ToString();
				}
			}
			sb.Append("</ul></div>");

			sb.AppendFormat("<div style='clear:left;margin-top:30px;'><h3>{0}</h3></div>", MSGDIV_TIP4);
			sb.Append("<div><textarea id='txtMsgContent'  name='msgcontent' style='margin-top:10px;line-height:25px; width:320px;height:125px;overflow-y:auto;' >");
			// Prefills the textarea with the request text, e.g. the report list {#A#,#B#}, which
			// the user can still edit before SendMsg.
			sb.AppendFormat(MSGDIV_TIP5, TPContext.Current.User.PersonName, "{" + strcode?.ToString() + "}");
			sb.Append("</textarea ></div>");

			//发送按钮
			sb.Append("<div style='clear:left;margin-left:100px;margin-top:10px;'><input type='button' style='clear:left;margin-bottom:2px;' class='btn_normal' value='发送'  onclick='SendMsg();return false;'/></div>");

			sb.Append("</div>");

			sb.Append("<div id='MsgRightDiv' class='MsgRightDiv'>");

			sb.Append("<div id='MsgImgDiv' class='MsgImgDiv' >");
			sb.AppendFormat("<h3 style='text-align:left;padding-left:15px;'>{0}</h3>", MSGDIV_TIP6);
			sb.AppendFormat("<img id='previewimg' name='previewimg' src='{0}'  alt='{1}' />", firstimgsrc, firstname);
			sb.Append("</div>");
			sb.Append("</div>");

			sb.Append("<form>");
			sb.Append("</div>");

			return sb.ToString();
		}

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string SendMsg(string msgContent)
		{
			try
			{
				UFMessage msg = new UFMessage();
				msg.Subject = TPContext.Current.User.PersonName + MSGDIV_MSGSUBJECT;
				// The client text is HTML-encoded before it is sent as an HTML body, so markup the
				// user typed shows as plain text.
				msg.Body = HttpUtility.HtmlEncode(msgContent);
				msg.Type = MessageType.COCOC;
				msg.Priority = MessagePriority.NORMAL;
				msg.IsBodyHtml = true;
				msg.Category = MSGDIV_MSGCATEGORY;

				msg.From = new MessageAddress(TPContext.Current.User.UserID, TPContext.Current.User.UserName, TPContext.Current.User.UserID);

				// Recipients are all users matching isAdmin=1, actorType=0, isStoped=0 and
				// issystem=0; the filter text is passed to FindList as written.
				IList<UserDTO> users = ServiceFactory.getService<IUserService>().FindList("isAdmin=1 and actorType=0 and isStoped=0 and issystem=0 ");

				foreach (UserDTO user in users)
				{
					MessageAddress person = new MessageAddress(user.ID.ToString(), user.Name, user.ID.ToString());
					msg.To.Add(person);
				}

				// With no recipient, nothing is sent and the no-receiver failure text is returned.
				if (msg.To.Count > 0)
				{
					ServiceFactory.getService<IMessageCenterService>().SendMessage(msg);
					return MSGDIV_SENDMSGSUCCESS;
				}
				else
				{
					return MSGDIV_SENDFAIL_NORECEIVER;
				}
			}
			catch (Exception ex)
			{
				// Any exception from building or sending becomes a failure text with the exception
				// message, so the client always gets a string back.
				return MSGDIV_SENDFAIL + ex.Message;
			}
		}


		/// <summary>
		/// 判断是否是企业的管理员（默认为管理员）
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public bool IsAdmin()
		{
			// Looks up the current user by id through a filter that has the id placed directly in
			// the text.
			IList<UserDTO> users = ServiceFactory.getService<IUserService>().FindList("Id='" + TPContext.Current.User.UserID + "' and actorType=0 ");
			if (users != null && users.Count > 0)
			{
				return users[0].IsAdmin;
			}
			// If no matching user is found, the method answers true, so the admin view is shown.
			return true;
		}

		/// <summary>
		/// 获取协同报表剩余天数
		/// </summary>
		/// <param name="rptStatus">报表状态</param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetRptRemainderDays(int rptStatus)
		{
			var isrule = ServiceFactory.getService<ISearchMessageRule>();
			string strDateTime = string.Empty;
			// Status 1 counts from the first-use date and status 3 from Item3 of the purchase
			// info; any other status, or a blank date, returns "0".
			if (rptStatus == 1)
			{
				strDateTime = isrule.GetFirstUseCSPSubsRpt();
			}
			else if (rptStatus == 3)
			{
				var cspInfo = isrule.GetCompanyBuyInfoByProductId();
				if (cspInfo != null)
				{
					strDateTime = cspInfo.Item3;
				}
			}

			if (string.IsNullOrWhiteSpace(strDateTime))
			{
				return "0";
			}

			DateTime date = DateTime.Now.Date;
			// If parsing fails, TryParse sets date to DateTime.MinValue, the span becomes hugely
			// negative, and the method returns "0".
			DateTime.TryParse(strDateTime, out date);

			DateTime now = DateTime.Now.Date;
			TimeSpan ts = date.Subtract(now);
			// Adds one so the end date itself counts: a date 13 days ahead gives 14 and is
			// reported, 14 days ahead gives 15 and returns "0", and today gives 1.
			var remainderDays = ts.Days + 1;
			if (remainderDays <= MINDAYFORTIP && remainderDays > 0)
			{
				return remainderDays.ToString();
			}
			return "0";
		}

		/// <summary>
		/// 获取首次使用协同报表时间
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetFirstUseCSPSubsRptDate()
		{
			DateTime date = DateTime.Now;
			// If parsing fails, date becomes DateTime.MinValue. Month and day are written without
			// zero padding, joined by underscores.
			DateTime.TryParse(ServiceFactory.getService<ISearchMessageRule>().GetFirstUseCSPSubsRpt(), out date);
			return date.Year.ToString() + "_" + date.Month.ToString() + "_" + date.Day.ToString();
		}

		[AjaxPro.AjaxMethod]
		public string[] GetCSPSubsRptBuyDate()
		{
			return ServiceFactory.getService<ISearchMessageRule>().GetCSPSubsRptBuyDate();
		}

		/// <summary>
		/// 获取用户使用的状态
		/// </summary>
		/// <returns>0：没用过  1：当天正在用 2：以前用过</returns>
		[AjaxPro.AjaxMethod]
		public int GetFirstUseCSPSubsRpt()
		{
			string firstUseTime = ServiceFactory.getService<ISearchMessageRule>().GetFirstUseCSPSubsRpt();
			if (string.IsNullOrEmpty(firstUseTime))
			{
				return 0;
			}

			DateTime date = DateTime.Now;
			// An unparsable time becomes DateTime.MinValue, so the span is large and the method
			// returns 2.
			DateTime.TryParse(firstUseTime, out date);
			var ts = DateTime.Now.Subtract(date);
			// ts.Days counts whole 24-hour periods from the stored time, not calendar days, so a
			// first use late yesterday still returns 1 until a full day has passed.
			if (ts.Days > 0)
			{
				return 2;
			}

			return 1;

		}

		/// <summary>
		/// AP使用TP-SM接口废弃
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public int GetNormalUsingCspSubsRpt()
		{
			string firstUseTime = string.Empty;
			if (string.IsNullOrEmpty(firstUseTime))
			{
				return 0;
			}

			DateTime date = DateTime.Now;
			DateTime.TryParse(firstUseTime, out date);
			var ts = DateTime.Now.Subtract(date);
			if (ts.Days > 0)
			{
				return 2;
			}

			return 1;
		}


		/// <summary>
		/// 获取订阅报表状态 1、首次开通，正常试用，2、首次开通，过期试用，3、正常试用
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public int GetCspSubsRptStatus()
		{
			// Passes the service's status straight through; the meanings of the values are defined
			// by the service.
			return ServiceFactory.getService<ISearchMessageRule>().GetCspSubsRptStatus();
		}

		#endregion

		#region 报表模板
		/// <summary>
		/// 报表模板
		/// </summary>
		/// <param name="divId"></param>
		/// <param name="imgSrc"></param>
		/// <param name="rptType"></param>
		/// <returns></returns>
		private string getTemplate(string divId, string imgSrc, string rptType)
		{
			// Each template calls GetString for its first page, which costs two settings lookups
			// and two queries per report type. The grid div id is divId plus "GV", the same id
			// GetString puts into its paging links. The buttons call Subscribe and Open with the
			// rpttype.
			StringBuilder sb = new StringBuilder();
			//div标签里是一个table,里面是报表的图片，名称，和模板模板的声明也在里面
			sb.AppendFormat(@" <div  id='{0}' class='RptDiv' >
                <table>
                    <tr >
                        <td rowspan='3' class='img' > <img src='{1}'  />
                        </td>
                        <td class='title' > {2}</td>
                    </tr>
                    <tr>            
                        <td class='data' colspan='2'>          
                            <div id='{3}' class='RptDivGV'>                            
                                  {4}
                            </div>
                        </td>
                        <td></td>
                    </tr>
                    <tr>            
                        <td class='btn'>   <input ID='{5}' type='button' class='btn_normal' value='{6}'  onclick='{7}'/> <input ID='{8}' type='button' class='btn_normal' value='{9}' onclick='{10}' /> 
                        </td>
                        <td></td>
                    </tr>
                </table>     
            </div> ", divId, imgSrc, RPTDIV_SUBSCRIBEUSER, divId + "GV", GetString(1, PAGESIZE, Convert.ToInt32(rptType), divId + "GV"), divId + "btn1", RPTDIV_SUBSCRIBE, "Subscribe(\"" + rptType + "\");return false;", divId + "btn2", RPTDIV_UPDATE, "Open(\"" + rptType + "\");return false;");

			return sb.ToString();
		}

		/// <summary>
		/// 查询消息订阅的记录数
		/// </summary>
		/// <param name="rptType"></param>
		/// <returns></returns>
		private int GetRecordCount(int rptType)
		{
			string rptId = GetRptId(rptType.ToString());

			// Counts receivers per messageobject for the SearchMessageSetting type; the IN list
			// receives one quoted rule id.
			string sqltotal = @"  select COUNT(*) as rownum,smr.messageobject From [SM_MessageReceivers]  mr left join  SM_SearchMessageRule smr on mr.idMessageRule=smr.id  where smr.messageobject in ({0} ) AND mr.messagetype=(SELECT id FROM dbo.eap_EnumItem WHERE code='SearchMessageSetting') group by smr.messageobject ";
			ISearchMessageRule isrule = ServiceFactory.getService<ISearchMessageRule>();

			string strid = string.Format("'{0}'", rptId);
			string sqltotal1 = string.Format(sqltotal, strid);

			DataTable dttable1 = isrule.GetDataTable(sqltotal1);

			if (dttable1 != null && dttable1.Rows.Count != 0)
			{
				DataRow tmprow = dttable1.Rows[0];
				// The first row counts only if its messageobject equals rptId, ignoring case;
				// otherwise, and when there are no rows, the count is 0.
				if (tmprow["messageobject"] != DBNull.Value && tmprow["rownum"] != DBNull.Value && string.Compare(tmprow["messageobject"].ToString(), rptId, true) == 0)
				{
					int rocount = 0;
					// A rownum that fails to parse leaves rocount at 0.
					int.TryParse(tmprow["rownum"].ToString(), out rocount);
					return rocount;
				}
			}
			return 0;
		}

		/// <summary>
		/// 根据报表类型rpttype 获取 报表方案ID
		/// </summary>
		/// <param name="rpttype"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetRptId(string rpttype)
		{
			// Scans linearly and returns the id of the first row with a matching rpttype, or an
			// empty string when none matches; GetDataTable and GetRecordCount then filter on that
			// value.
			foreach (DataRow row in GetSearchMsgSetDT().Rows)
			{
				if (row["rpttype"].ToString() == rpttype)
				{
					return row["id"].ToString();
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// 获取可订阅报表的数目
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public int GetRptNum()
		{
			// Counts distinct rpttypes, not rows, after CS_FundMessage has been removed.
			return GetRptTypeTupleDic().Count;
		}
		#endregion

		#region 协同办公(GZO)相关的接口
		/// <summary>
		/// 用户是否是协同办公账号
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public int IsOpenGzqOrStart()
		{
			ISearchMessageRule isrule = ServiceFactory.getService<ISearchMessageRule>();
			return isrule.IsOpenGzqOrStart();
		}
		/// <summary>
		/// 获取协同办公贵司一款通租户Id 
		/// </summary>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string GetYKJTenantId()
		{
			ICloudService cloud = ServiceFactory.getService<ICloudService>();
			var currentUser = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
			// The organisation id of the current user, read through the UserInfo cast, selects the
			// tenant the cloud service returns.
			return cloud.GetYKJTenantId(currentUser.OrgId);
		}

		/// <summary>
		/// 比较购买数量与拥有功能权限的用户数
		/// </summary>
		/// <returns>0：未购买 1：无授权用户 2：购买数量不少于授权用户数 3：购买数量少于授权用户数</returns>
		[AjaxPro.AjaxMethod]
		public int IsBuyCountMoreThanFunctionAuth()
		{
			ISearchMessageRule isrule = ServiceFactory.getService<ISearchMessageRule>();

			var buyInfo = isrule.GetCompanyBuyInfoByProductId();
			// Item1 is the purchased quantity; missing purchase info or 0 returns 0 before any
			// user lookup.
			if (buyInfo == null || buyInfo.Item1 == 0)
			{
				return 0;
			}
			var authUsers = isrule.GetUserIdsByFunctionAuth();
			if (authUsers == null || authUsers.Count == 0)
			{
				return 1;
			}

			// Equal counts are enough: 5 bought for 5 authorised users gives 2, and 4 bought for 5
			// gives 3.
			if (buyInfo.Item1 >= authUsers.Count)
			{
				return 2;
			}

			return 3;
		}

		[AjaxPro.AjaxMethod]
		public int GetAuthUsers()
		{
			ISearchMessageRule isrule = ServiceFactory.getService<ISearchMessageRule>();
			var authUsers = isrule.GetUserIdsByFunctionAuth();
			// A null list and an empty list both give 0.
			if (authUsers == null || authUsers.Count == 0)
			{
				return 0;
			}
			return authUsers.Count;
		}
		#endregion

		/// <summary>
		/// 获取开通协同办公的重定向URL
		/// </summary>
		/// <param name="absoluteUrl"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite), AjaxPro.AjaxPreventInjection(true)]
		public string AjaxGetRedirectUrl(string absoluteUrl)
		{
			/**
			   调用对接层的开通协同办公接口
			   生成请求地址url+UTF8(formString)
			   返回给页面进行页面跳转
			 * */
			if (!CheckConnection())
			{
				// GetErrorMsg receives the connection message itself, which matches none of its
				// codes, so the text comes back unchanged as the exception message.
				throw new Exception(GetErrorMsg(RPTDIV_ERRCODE_CONNECTIONERROR));
			}

			// The caller's absolute URL is the input from which CSPUrlManager builds the
			// registration redirect URL.
			var manager = new CSPUrlManager(absoluteUrl);
			return manager.GetRegOrgPageRedirectUrl();
		}

		/// <summary>
		/// 检查协同办公网络连接
		/// </summary>
		/// <returns></returns>        
		private bool CheckConnection()
		{
			var cspSync = ServiceFactory.getService<ICSPSyncService>();
			// Any exception from the connectivity check counts as no connection, so
			// AjaxGetRedirectUrl throws its connection message.
			try
			{
				return cspSync.CheckCSPConnection();
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Maps known codes to user-facing text; unknown codes, including text that is already a
		/// message, are returned as given.
		/// </summary>
		private string GetErrorMsg(string errorCode)
		{
			if (errorCode == "BindByOtherTUser")
			{
				return RPTDIV_ERRCODE_BINDBYOTHERTUSER;
			}
			else if (errorCode == "ForbiddenChangeAccount")
			{
				return RPTDIV_ERRCODE_FORBINDDENCHANGEACCOUNT;
			}
			else if (errorCode == "ConnectionError")
			{
				return RPTDIV_ERRCODE_CONNECTIONERROR;
			}
			else if (errorCode == "20003")
			{
				return RPTDIV_ERRCODE_20003;
			}
			else
			{
				return errorCode;
			}
		}

		#region 统计相关之报表打点的埋点函数
		/// <summary>
		/// 向推送统计中心
		/// </summary>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite), AjaxPro.AjaxPreventInjection(true)]
		public void PushStatisticData(string key)
		{
			// Blank keys, a missing dictionary and unknown keys all return without recording
			// anything.
			if (string.IsNullOrWhiteSpace(key))
			{
				return;
			}

			var actionIdDic = ServiceFactory.getService<ISearchMessageRule>().GetRptPointIdDic();
			if (actionIdDic == null)
			{
				return;
			}

			if (!actionIdDic.ContainsKey(key))
			{
				return;
			}

			string actionId = actionIdDic[key];
			var statisticService = ServiceFactory.getService<IStatistic>();
			// The action id and user are read on the request thread and captured by the lambda
			// that ServiceFactory.Async runs. Each record uses ClientType.IOS and a count of 1.
			UserInfo userinfo = TPContext.Current.User as UserInfo;
			ServiceFactory.Async(() => statisticService.RecordAction(actionId, userinfo, ClientType.IOS, 1));
		}
		#endregion
	}
}
