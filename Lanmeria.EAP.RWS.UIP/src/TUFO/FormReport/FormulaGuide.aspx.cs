/*
 * Hosts a formula guide control inside a scrolling panel. Page_Load takes the formula being edited
 * from the session and builds XML for the visible formula types. When one of them becomes
 * selected, it also builds XML for all formulas sorted by ShowIndex. It then wires the guide's
 * search, type-click and verify events to handlers here, which answer with newly built XML or a
 * verification result. GetCallbackResult serves AJAX callbacks by processing posted data,
 * attaching the same handlers and letting the guide dispatch the argument. Load completion
 * substitutes the title, theme, text-box id, cols and rows.
 */
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
	using AjaxPro;
	using Lanmeria.EAP.RWS.Base;
	using Lanmeria.EAP.RWS.Base.Contexts;
	using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control;
	using Lanmeria.EAP.TSystem.Web.UI;
	using Lanmeria.EAP.TSystem.Web.UI.WebControls;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Web;
	using Ufida.T.EAP.Aop;
	using Ufida.T.EAP.DataStruct;
	using Ufida.T.EAP.DataStruct.Context;
	using Ufida.T.EAP.ErrorInfo;
	using Ufida.T.EAP.UFWeb.UI;
	using Ufida.T.TUFO.FormReport.DTO;
	using Ufida.T.TUFO.FormReport.Interface;
	using Ufida.T.TUFO.FormReport.UIP;

	/// <summary>
	/// 公式向导
	/// </summary>
	[AjaxNamespace("ReportPage")]
	public partial class FormulaGuide : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
	{
        private readonly TFGuide Guider = new TFGuide() { ID = "Guider" };
        /// <summary>
        /// Receives Guider as its child in Page_Load; Auto scroll bars let long guide content
        /// scroll inside the panel.
        /// </summary>
        private readonly Panel PanelLog = new Panel() { ID = "PanelLog", ScrollBars = ScrollBars.Auto };

        /// <summary>
        /// Each service is resolved with an as-cast, so it is null if the returned object does not
        /// implement that interface.
        /// </summary>
        private IReportFormulaType reportFormulaTypeService = ServiceFactory.getService() as IReportFormulaType;
        private IReportFormula reportFormulaService = ServiceFactory.getService() as IReportFormula;
		private IFormulaExpert formulaExpertService = ServiceFactory.getService() as IFormulaExpert;
		private IReportFormulaExtend reportFormulaExtendService = ServiceFactory.getService() as IReportFormulaExtend;

        /// <summary>
        /// Taken from Guider.CurrentFormulaTextId after the event handlers are wired in Page_Load.
        /// </summary>
        protected string formulaTextId;
        protected string pageTitle = string.Empty;
		/// <summary>
		/// Filled by CreateXml for types with the first visible, named type; stays empty when there
		/// is none, which skips the formula list in InitForm.
		/// </summary>
		protected string currFormulaTypeId = string.Empty;
		/// <summary>
		/// The formula text held in session under FormReportFormulaGuide, or empty when that entry
		/// is absent.
		/// </summary>
		protected string strFormula = string.Empty;
		protected string defaultFormula = string.Empty;

		protected string btnOK = string.Empty;
		protected string btnCancel = string.Empty;
		/// <summary>
		/// Both default to 1 and are replaced in InitForm by the integer query values "cols" and
		/// "rows".
		/// </summary>
		protected int cols = 1;
		protected int rows = 1;

		#region 页面事件

		/// <summary>
		/// 在页面预加载时进行控件的初始化
		/// </summary>
		protected override void Page_PreLoad()
		{
		    AddControls(PanelLog);
			Guider.NewPreLoad();
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			context.AddResults(new ReplaceTextResult { Id = "pageTitle", Text = pageTitle });
			context.AddResults(new ReplaceTextResult { Id = "ThemeName", Text = ThemeName });
			context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = GetGlobalResourceObject("Voucher", "Voucher8012") });
			context.AddResults(new ReplaceTextResult { Id = "formulaTextId", Text = formulaTextId });
			context.AddResults(new ReplaceTextResult { Id = "cols", Text = cols });
			context.AddResults(new ReplaceTextResult { Id = "rows", Text = rows });
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			PanelLog.Controls.Add(Guider);
			pageTitle = GetResourceName("FPTitle042");
			// Must be read before InitForm, because GetDefaultIndex analyses strFormula to choose
			// the default selection.
			strFormula = (TPContext.Current.Session["FormReportFormulaGuide"] != null ? TPContext.Current.Session["FormReportFormulaGuide"].ToString() : string.Empty);
			InitForm();
			Guider.funcSearchEventHandler += new Formula_FuncSearchEventHandler_New(Guider_funcSearchEventHandler);
			Guider.clickFuncTypeEventHandler += new Formula_ClickFuncTypeEventHandler_New(Guider_clickFuncTypeEventHandler);
			Guider.verifyFormulaEventHandler += new Formula_VerifyFormulaEventHandler_New(Guider_verifyFormulaEventHandler);
            RegisterAjax();
			formulaTextId = Guider.CurrentFormulaTextId;
			// Pushes the session formula into the guide as its starting text.
			InitContent();
		}

		/// <summary>
		/// 获取公式引擎分析出来的第一个公式，以便在查看时高亮显示
		/// </summary>
		/// <returns></returns>
		private string GetFirstFormula()
		{
			// Takes the first analysed entry and copies its dictionary values into a two-slot
			// array. For example, if the first array is {"A1", "SUM", "x"}, the result is "SUM".
			// Any exception thrown here is caught and ignored, and the method returns
			// defaultFormula unchanged.
			Ufida.T.TUFO.FormReport.Interface.IReportFormulaEngine reportFormulaEngineService = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportFormulaEngine;
			try
			{
				List<Dictionary<string, string[]>> listAnalyseFormula = reportFormulaEngineService.AnalyseFormula(strFormula);
				if (listAnalyseFormula.Count > 0)
				{
                    string[][] formulaProperty = new string[2][];
					// Holds at most two values; a dictionary with more makes CopyTo throw, which
					// the catch below absorbs.
					listAnalyseFormula[0].Values.CopyTo(formulaProperty, 0);
					defaultFormula = formulaProperty[0][formulaProperty[0].Length - 2];//倒数第二个值是公式的名称
				}
			}
			catch
			{
			}
			return defaultFormula;
        }

		protected override void InitForm()
		{
			if (CurrentUser == null)
			{
				HandleException();
			}
			btnOK = this.GetResourceName("FP0095");
			btnCancel = this.GetResourceName("FP0160");
			// Query values replace the field defaults of 1 for this request.
			cols = HttpGetter.GetInt("cols");
			rows = HttpGetter.GetInt("rows");
			//获取公式类别
			List<ReportFormulaTypeDTO> listFormulaType = reportFormulaTypeService.GetFormulaTypeBySubSysID(CurrentSubSys);
			// Must run before the check below, since building the type XML is what sets
			// currFormulaTypeId.
			Guider.FuncTypeXML = CreateXml(listFormulaType);
			if (currFormulaTypeId.Length > 0)
			{
				List<ReportFormulaDTO> listFormula = reportFormulaService.GetAllFormula();
				// Orders formulas by ShowIndex ascending, as the type-click handler also does.
				Reverser<ReportFormulaDTO> reverser = new Reverser<ReportFormulaDTO>(new ReportFormulaDTO(), "ShowIndex", ReverserInfo.Direction.ASC);
				listFormula.Sort(reverser);
				// Computed before the XML is built, from the same sorted list.
				Guider.DefalutSelFormula = GetDefaultIndex(listFormula);
				Guider.FuncDefinitionXML = CreateXml(listFormula);
			}
			// Marks the response as already expired and uncacheable, so the browser fetches the
			// guide again on each open.
			Response.Expires = -1;
			Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
			Response.CacheControl = "no-cache";
		}

		/// <summary>
		/// 返回默认的公式，仅当函数库中有该公式才返回其标识，否则返回分析出的公式名称
		/// </summary>
		/// <param name="formulaList">函数库中的公式集合</param>
		/// <returns>公式标识，不存在则返回公式名称</returns>
        private string GetDefaultIndex(List<ReportFormulaDTO> formulaList)
		{
			// Matches formula names case-insensitively and returns "FormulaId#TypeID#"; for
			// example id "F1" with type "T2" gives "F1#T2#". With no match, the analysed name
			// itself is returned, which may be empty.
			string currFormula = GetFirstFormula();
            foreach (ReportFormulaDTO tmp in formulaList)
            {
                if (string.Compare(tmp.FormulaName, currFormula, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return tmp.FormulaId + "#" + tmp.TypeID + "#";
                }
            }
            return currFormula;
        }

		protected void InitContent()
		{
			Guider.FormulaText = strFormula;
		}

		/// <summary>
		/// 生成公式分类的XML
		/// </summary>
		/// <param name="typeList"></param>
		/// <returns></returns>
		private string CreateXml(List<ReportFormulaTypeDTO> typeList)
		{
			// Hidden types and types with an empty name are skipped. Since i counts only kept
			// nodes, for types A (hidden), B and C, B gets select="true" and becomes
			// currFormulaTypeId.
			StringBuilder xmlResult = new StringBuilder();
			//构造root结点
			xmlResult.Append("<formulaTypes>");
			string format = "<formulaType id='$id$' name='$name$'  $sel$ ></formulaType>";
			string node = string.Empty;
			int i = 0;
			foreach (ReportFormulaTypeDTO dto in typeList)
			{
				if (dto.IsVisible && dto.TypeName.Length > 0)
				{
					node = format.Replace("$id$", dto.TypeID);
					if (i == 0)
					{
						currFormulaTypeId = dto.TypeID;
						node = node.Replace("$sel$", "select=\"true\"");
					}
					else
					{
						node = node.Replace("$sel$", string.Empty);
					}
					node = node.Replace("$name$", dto.TypeName);
					xmlResult.Append(node);
					i++;
				}
			}
			xmlResult.Append("</formulaTypes>");
			return xmlResult.ToString();
		}

		/// <summary>
		/// 生成公式信息的XML
		/// </summary>
		/// <param name="formulaList"></param>
		/// <returns></returns>
		private string CreateXml(List<ReportFormulaDTO> formulaList)
		{
			// Each formula becomes one node. Its text fields are XML-escaped, and the first node
			// gets select='1' while the others get an empty value. An empty list yields just
			// "<formulas></formulas>".
			StringBuilder xmlResult = new StringBuilder();
			//构造root结点
			xmlResult.Append("<formulas>");
			string format = "<formula id='$id$' name='$name$' code='$code$' title='$title$' func='$func$' format='$format$' description='$description$'  select='$sel$' referenceurl='$referenceurl$' Example='$Example$' ></formula>";
			string node = string.Empty;
			int i = 0;
			foreach (ReportFormulaDTO dto in formulaList)
			{
				node = format.Replace("$id$", dto.FormulaId);
				node = node.Replace("$name$", System.Security.SecurityElement.Escape(dto.FormulaName));
				node = node.Replace("$code$", System.Security.SecurityElement.Escape(dto.FormulaCode));
				node = node.Replace("$title$", System.Security.SecurityElement.Escape(dto.FormulaTitle));
				node = node.Replace("$format$", System.Security.SecurityElement.Escape(dto.FormulaFormat));
				node = node.Replace("$description$", System.Security.SecurityElement.Escape(dto.FormulaDescription));
				node = node.Replace("$func$", System.Security.SecurityElement.Escape(dto.FormulaHelp));
				node = node.Replace("$Example$", System.Security.SecurityElement.Escape(dto.Example));
				if (i == 0)
				{
					node = node.Replace("$sel$", "1");
				}
				else
				{
					node = node.Replace("$sel$", string.Empty);
				}
				// The reference URL is HTML-encoded and emitted only when IsHasReference is true;
				// otherwise the attribute is left empty.
				if (dto.IsHasReference == true)
				{
					node = node.Replace("$referenceurl$", Server.HtmlEncode(dto.ReferenceUrl));
				}
				else
				{
					node = node.Replace("$referenceurl$", string.Empty);
				}
				xmlResult.Append(node);
				i++;
			}
			xmlResult.Append("</formulas>");
			return xmlResult.ToString();
		}

		#region AJax Method

		/// <summary>
		/// 初始化AJass
		/// </summary>
		private void RegisterAjax()
		{
			try
			{
				// A registration failure is routed to the exception handler for this page instead
				// of propagating.
				Utility_RWS.RegisterTypeForAjax(typeof(FormulaGuide));
			}
			catch (Exception e)
			{
				Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(Page);
			}
		}

		private string[] Guider_funcSearchEventHandler(string nameOrTitile)
		{
            // The first element names the Search call type; the second receives the XML of
            // formulas matching the key.
            string[] result = { CallType.Search.ToString(), null };
            List<ReportFormulaDTO> list = reportFormulaService.GetFormulaByKey(nameOrTitile);
			string xml = CreateXml(list);
			result[1] = xml;
			return result;
		}

		private string Guider_clickFuncTypeEventHandler(object id)
		{
			// The type id arrives as an object and is converted with ToString before the lookup.
			string currentTypeId = id.ToString();
			List<ReportFormulaDTO> list = reportFormulaService.GetFormulaByTypeID(currentTypeId);
			Reverser<ReportFormulaDTO> reverser = new Reverser<ReportFormulaDTO>(new ReportFormulaDTO(), "ShowIndex", ReverserInfo.Direction.ASC);
			list.Sort(reverser);
			return CreateXml(list);
		}

		[AjaxMethod]
		public string VerifyFormula(string formula, int curCols, int curRows)
		{
			// A column count below 1 falls back to the page's cols field, while curRows is passed
			// as given.
			if (curCols < 1) curCols = this.cols;
			return VeryFormula(formula, curCols, curRows).ToString();
		}

		/// <summary>
		/// 校验公式
		/// </summary>
		/// <param name="formula">要校验的公式</param>
		/// <returns>校验结果</returns>
		public string Guider_verifyFormulaEventHandler(string formula)
		{
			// cols of 1 or below may mean InitForm did not fill it for this request, so it is read
			// again from the query string.
			if (cols <= 1)
			{
				cols = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("cols");
				rows = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("rows");
			}
			// Goes through the AJAX method, so the column fallback there also applies to this
			// path.
			return VerifyFormula(formula, cols, rows);
		}

		/// <summary>
		/// 客户端回调(Controller方法) 
		/// </summary>
		/// <param name="eventArgument">事件参数</param>
		/// <returns>返回JSON</returns>
		[AjaxMethod]
		public string GetCallbackResult(string eventArgument)
		{
			// Runs the post-data processing with an empty callback, then attaches the same three
			// handlers as Page_Load so the guide can dispatch search, type-click or verify to this
			// page before returning its result.
			ProcessPostData(delegate(PageLoadContext ctx) { });
			Guider.funcSearchEventHandler += new Formula_FuncSearchEventHandler_New(Guider_funcSearchEventHandler);
			Guider.clickFuncTypeEventHandler += new Formula_ClickFuncTypeEventHandler_New(Guider_clickFuncTypeEventHandler);
			Guider.verifyFormulaEventHandler += new Formula_VerifyFormulaEventHandler_New(Guider_verifyFormulaEventHandler);
			Guider.RaiseCallbackEvent(eventArgument);
			return Guider.GetCallbackResult();
		}

		#endregion

		#endregion
	}
}
