/*
 * Runs a formula guide page where a user picks functions from a list and checks a typed formula.
 * Page_Load reads the formula and menu code from the request and fills the embedded formula
 * control with function-definition XML from CreateXml. It also wires the control's search and
 * verify events to this class and registers the type for Ajax. Searches rebuild that XML from a
 * name-or-title lookup. Verification registers every known function name with the formula engine,
 * then analyses the formula and checks its shape. Page_LoadComplete pushes the labels, text id and
 * grid size into the page as text replacements.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using Ufida.T.SM.UIP;

using AjaxPro;
using Ufida.T.BAP.Helper.Extensions;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.WebControls.Whole;
using Ufida.T.EAP.WebControls.Expand;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.UIP.Base.ExceptionHandler.AppExceptionHandler;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.GL.DTO.AccessDataFunc;
using Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition;
using Ufida.T.GL.UIP.Common;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.UserDefinedTransform
{
    /// <summary>
    /// 公式向导。
    /// </summary>
	[AjaxNamespace("UserDefinedTransform_Guide")]
    public partial class Guide : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {
        /// <summary>
        /// Each service comes from the factory through an as cast, so a field is null whenever the
        /// returned object does not implement that interface, and calls through it would then
        /// throw.
        /// </summary>
        Ufida.T.GL.Interface.AccessDataFunc.IFuncDefinitionService iFuncDefinitionService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.GL.Interface.AccessDataFunc.IFuncDefinitionService;
        Ufida.T.TUFO.FormReport.Interface.IReportFormulaType reportFormulaTypeService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportFormulaType;
        Ufida.T.TUFO.FormReport.Interface.IReportFormula reportFormulaService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportFormula;
        Ufida.T.TUFO.FormReport.Interface.IFormulaExpert formulaExpertService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IFormulaExpert;
        Ufida.T.TUFO.FormReport.Interface.IReportFormulaExtend reportFormulaExtendService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportFormulaExtend;
        Ufida.T.TUFO.FormReport.Interface.IReportFormulaEngine formulaService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportFormulaEngine; 
        protected string pageTitle = string.Empty;
        protected string currFormulaTypeId = string.Empty;
        protected string strFormula = string.Empty;
        protected string fromMenu = string.Empty;

        protected string btnOK = string.Empty;
        protected string btnCancel = string.Empty;

        /// <summary>
        /// Both default to 1 and are overwritten in InitForm from the cols and rows request values.
        /// </summary>
        protected int cols = 1;
        protected int rows = 1;

        protected string formulaTextId;

        /// <summary>
        /// Its NewPreLoad runs in Page_PreLoad, but it is only placed inside PanelLog during
        /// Page_Load.
        /// </summary>
        private readonly Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.Control Control = new Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.Control() { ID = "Control"};
        private readonly Panel PanelLog = new Panel() { ID = "PanelLog", ScrollBars = ScrollBars.Auto };


        #region 本类方法

        protected override void Page_PreLoad()
        {
            this.AddControls(PanelLog);

            Control.NewPreLoad();
        }

        /// <summary>
        /// Reads fields that Page_Load and InitForm fill; if it ran before them, the page would
        /// receive the empty strings and the default 1 values.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "pageTitle", Text = this.pageTitle });
            context.AddResults(new ReplaceTextResult { Id = "btnOK", Text = this.btnOK });
            context.AddResults(new ReplaceTextResult { Id = "btnCancel", Text = this.btnCancel });
            // Unlike the other entries, the Id is the text of a resource lookup call, and the
            // replacement text comes from the Voucher global resource rather than from a field.
            context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8012") });
            context.AddResults(new ReplaceTextResult { Id = "formulaTextId", Text = this.formulaTextId });
            context.AddResults(new ReplaceTextResult { Id = "cols", Text = this.cols });
            context.AddResults(new ReplaceTextResult { Id = "rows", Text = this.rows });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Order matters here. The control must be in PanelLog before FindControl searches it,
        /// fromMenu must be read before InitForm passes it to FindByCode, and strFormula must be
        /// read before InitContent copies it into the control.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PanelLog.Controls.Add(Control);

            pageTitle = GetResourceName("FPTitle042");
            strFormula = HttpGetter.GetString("formula");
            fromMenu = HttpGetter.GetString("fromMenu");
            Control.FindControl("funcTypeList").Visible = false;
            InitForm();
            Control.funcSearchEventHandler += new Formula_FuncSearchEventHandler(Guider_funcSearchEventHandler);
            Control.verifyFormulaEventHandler += new Formula_VerifyFormulaEventHandler(Guider_verifyFormulaEventHandler);
            RegisterAjax();
            formulaTextId = Control.CurrentFormulaTextId;
            InitContent();

        }

        protected override void InitForm()
        {
            // When there is no current user, HandleException is called before the labels and list
            // are set.
            if (CurrentUser == null)
            {
                HandleException();
            }
            btnOK = GetResourceName("FP0095");
            btnCancel = GetResourceName("FP0096");

            cols = HttpGetter.GetInt("cols");
            rows = HttpGetter.GetInt("rows");
            Control.CanFuncTypeVisible = false;
            List<FuncDefinitionDTO> formulaList = iFuncDefinitionService.FindByCode(fromMenu);

            Control.FuncDefinitionXML = CreateXml(formulaList);

        }

        protected void InitContent()
        {
            Control.FormulaText = strFormula;
        }
        
        /// <summary>
        /// Builds one formula element per DTO inside a formulas root by filling a text template.
        /// The id counts from 1, and select is '1' only on the first element. Two DTOs give id='1'
        /// select='1' and then id='2' select=''. An empty list gives just
        /// &lt;formulas&gt;&lt;/formulas&gt;.
        /// </summary>
        private string CreateXml(List<FuncDefinitionDTO> formulaList)
        {
            StringBuilder result = new StringBuilder();
            result.Append("<formulas>");
            // The title and description attributes are both filled from Description. The reference
            // URL is HTML-encoded; every other text value is XML-escaped.
            string formulaString = "<formula id='$id$' name='$name$' code='$code$' title='$title$' func='$func$' format='$format$' description='$description$'  select='$sel$' referenceurl='$referenceurl$' Example='$Example$' ></formula>";

            string formulaStr = string.Empty;

            int intInd = 0;
            int intId = 1;
            foreach (FuncDefinitionDTO funcDefinitionDTO in formulaList)
            {
                formulaStr = formulaString;
                formulaStr = formulaStr.Replace("$id$", intId.ToString());
                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so
                // values do not end the single-quoted attributes early; a null value yields null,
                // which Replace treats as empty.
                formulaStr = formulaStr.Replace("$name$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Name));
                formulaStr = formulaStr.Replace("$code$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Code));
                formulaStr = formulaStr.Replace("$title$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Description));
                formulaStr = formulaStr.Replace("$format$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Format));
                formulaStr = formulaStr.Replace("$description$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Description));
                formulaStr = formulaStr.Replace("$func$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Function));
                formulaStr = formulaStr.Replace("$Example$", System.Security.SecurityElement.Escape(funcDefinitionDTO.Demo));
                if (intInd == 0)
                {
                    formulaStr = formulaStr.Replace("$sel$", "1");
                }
                else
                {
                    formulaStr = formulaStr.Replace("$sel$", string.Empty);
                }
                // When IsVisible is false the reference URL stays blank, even if the DTO has one.
                if (funcDefinitionDTO.IsVisible)
                {
                    formulaStr = formulaStr.Replace("$referenceurl$", Server.HtmlEncode(funcDefinitionDTO.ReferenceUrl));
                }
                else
                {
                    formulaStr = formulaStr.Replace("$referenceurl$", string.Empty);
                }
               
                result.Append(formulaStr);
                intInd = intInd + 1;
                intId = intId + 1;
            }

            result.Append("</formulas>");


            return result.ToString();
        }

        private void RegisterAjax()
        {
            // Passes this type to the AjaxPro registration so the AjaxMethod members can be called
            // from the client; any exception goes to the handler chosen for it, applied to this
            // page.
            try
            {
                //【注册ajax各个页面操作控件方法】
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Guide));
            }
            catch (Exception ex)
            {
                //【处理自定义异常】
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        /// <summary>
        /// 根据函数名称或者标题查询函数
        /// </summary>
        private string[] Guider_funcSearchEventHandler(string nameOrTitile)
        {
            // Two slots: the Search call type name first, then the XML of the matching functions,
            // where CreateXml marks the first match as selected.
            string[] result = new string[2];
            result[0] = TUFO.FormReport.control.CallType.Search.ToString();

            List<FuncDefinitionDTO> formulaList = iFuncDefinitionService.FindByNameOrTitle(nameOrTitile);

            string strFuncDefinitionXML = CreateXml(formulaList);
            result[1] = strFuncDefinitionXML;
            return result;
        }

        /// <summary>
        /// 校验公式合法性。
        /// </summary>
        [AjaxMethod]
        public bool Guider_verifyFormulaEventHandler(string formula)
        {
            
            // Every name from FindList is wrapped in a formula DTO and registered with the engine
            // under GL, so the analysis runs with those names known.
            List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> srcDto = new List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO>();

            //注册函数或平台函数
            foreach (FuncDefinitionDTO funcDefinitionDTO in iFuncDefinitionService.FindList())
            {
                Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO rfDto = new Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO();
                rfDto.FormulaName = funcDefinitionDTO.Name;
                srcDto.Add(rfDto);
            }
            formulaService.RegFormula(srcDto, Ufida.T.TUFO.FormReport.DTO.ReportAppExtendDTO.GL);

            List<Dictionary<string, string[]>> analyseField = new List<Dictionary<string, string[]>>();
            try
            {
                // Any exception while analysing counts as an invalid formula.
                analyseField = formulaService.AnalyseFormula(formula, Ufida.T.TUFO.FormReport.DTO.ReportAppExtendDTO.GL);
            }
            catch
            {
                return false;
            }

            // With several analysed parts, each non-empty token is cut from a lower-cased copy,
            // and one of + - * / must remain. For tokens a(1) and b(2), a(1)+b(2) leaves '+' and
            // passes, while a(1)b(2) leaves nothing and fails. Matching is case-sensitive, so
            // upper-case tokens are not removed.
            if (analyseField.Count > 1)
            {
                string strFormula = string.Empty;
                strFormula = formula.ToLower();
                foreach (Dictionary<string, string[]> itemDic in analyseField)
                {
                    foreach (KeyValuePair<string, string[]> kvItem in itemDic)
                    {
                        string[] s = kvItem.Value;
                        for (int i = 0; i < s.Length; i++)
                        {
                            if (s[i].Length > 0)
                            {
                                strFormula = strFormula.Replace(s[i], string.Empty);
                            }
                        }
                    }
                }

                if (strFormula.IndexOf("+") < 0 && strFormula.IndexOf("-") < 0 && strFormula.IndexOf("*") < 0 && strFormula.IndexOf("/") < 0)
                {
                    return false;
                }
            }
            else if (analyseField.Count < 1)
            {
                // With no analysed parts the formula is evaluated directly and is valid only when
                // the result is numeric; any evaluation exception makes it invalid.
                try
                {
                    if (Ufida.T.TUFO.FormReport.UIP.FormReportCommon.IsNumberic(formulaService.CalculateFormula(formula)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    return false;
                }
            }

            // Reached when exactly one part was analysed, or when several parts are joined by an
            // operator.
            return true;
        }

        /// <summary>
        /// Callback entry for the embedded control. It attaches the search and verify handlers
        /// itself, so they are in place even if Page_Load has not run on this instance. It then
        /// passes the argument to the control and returns the control's callback result.
        /// </summary>
        [AjaxMethod]
        public string GetCallbackResult(string eventArgument)
        {
            Control.funcSearchEventHandler += new Formula_FuncSearchEventHandler(Guider_funcSearchEventHandler);
            Control.verifyFormulaEventHandler += new Formula_VerifyFormulaEventHandler(Guider_verifyFormulaEventHandler);
            Control.RaiseCallbackEvent(eventArgument);
            return Control.GetCallbackResult();
        }

        #endregion

    }
}
