/*
 * Builds the data for a tree page that opens inside a report reference window. On load, it picks
 * script paths and a title, then writes them into the page through ReplaceTextResult entries,
 * together with the formula name read by HttpGetter. LoadTreeNodes is exposed to the client as an
 * Ajax method and returns one level of nodes from a service table. LoadReportTree and
 * LoadTemplateToTree walk report types, then templates, then reports, and encode each node value
 * as id, parent id and kind joined by '#'. IsLeafNode decides whether a node can expand by asking
 * the same services for children.
 */
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.Base;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.UFWeb.UI;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.Ref
{
    [AjaxNamespace("RefLeft")]
    public class left : FormReportControlerBase
    {
        private IReportType _IReportType;

        private string expandedUrl = string.Empty;

        private string imageUrl = string.Empty;
        /// <summary>
        /// Title text for the page, chosen in InitForm from a resource key that depends on the
        /// operator type.
        /// </summary>
        protected string leftTitle = string.Empty;
        protected string formulaName = string.Empty;
        /// <summary>
        /// These three script paths are filled only outside the T+ browser; inside it they stay
        /// empty, so their placeholders are replaced with empty text.
        /// </summary>
        protected string billOneJsPath = string.Empty;
        protected string billOneHelperJsPath = string.Empty;
        protected string onload = string.Empty;

        protected override void Page_PreLoad()
        {
        }
       
        /// <summary>
        /// Emits the fields set by InitRelyJs and InitForm, so those methods must have run before
        /// this; each result pairs an Id with the Text supplied for it.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult() { Id = "billOneJsPath", Text = billOneJsPath });
            context.AddResults(new ReplaceTextResult() { Id = "billOneHelperJsPath", Text = this.billOneHelperJsPath });
            context.AddResults(new ReplaceTextResult() { Id = "onload", Text = onload });
            // The Id is the literal text of the expression; only Text is evaluated, so changing
            // the expression does not change the Id.
            context.AddResults(new ReplaceTextResult() { Id = "base.CurrentOperatorType.ToString()", Text =  base.CurrentOperatorType.ToString()});
            context.AddResults(new ReplaceTextResult() { Id = "base.CurrentSubSys.ToString()", Text = base.CurrentSubSys.ToString() }); 
            context.AddResults(new ReplaceTextResult() { Id = "leftTitle", Text = leftTitle });
            // formulaName is the only field here that is escaped with JavaScriptStringEncode, so
            // quotes and backslashes in it cannot end a quoted script string early.
            context.AddResults(new ReplaceTextResult() { Id = "formulaName", Text = HttpUtility.JavaScriptStringEncode(formulaName) });
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// InitRelyJs runs before the user check, so the script paths are set even when CurrentUser
        /// is null.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitRelyJs();
            if (CurrentUser == null)
            {
                HandleException();
            }

            try
            {
                // A failure to register the class for Ajax goes to the exception handler for the
                // page, and InitForm still runs afterwards.
                Utility_RWS.RegisterTypeForAjax(typeof(left));
            }
            catch (Exception exception)
            {
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(Page);
            }

            InitForm();
        }

        protected void InitRelyJs()
        {
            //浏览器端不走本路径
            if (!TUFOPrintHelper.IsTplusBrowser())
            {
                this.billOneHelperJsPath = @"../js/BillOneHelper/BillOneHelper.js";
                this.billOneJsPath = @"../js/BillOneHelper/BillOne.js";
                this.onload = @"../FormReport_New/onloadJs/onload.js";
            }
        }
        
        
        
        /// <summary>
        /// 初始化Form表单
        /// </summary>
        protected override void InitForm()
        {
            // Template mode takes its title from resource FP0117, and every other operator type
            // takes it from FP0150.
            if (CurrentOperatorType == OperatorType.Template)
            {
                leftTitle = GetResourceName("FP0117");
            }
            else
            {
                leftTitle = GetResourceName("FP0150");
            }

            formulaName = HttpGetter.GetString("formulaName");
        }

        #region Ajax调用

        /// <summary>
        /// 取问题类型Tree数据
        /// </summary>
        /// <returns>问题类型数据集合</returns>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value, int level, string valueType, string CurrentOperatorType)
        {
            List<TreeNodeInfo> list = new List<TreeNodeInfo>();
            // The service is resolved with an 'as' cast, which yields null if the returned object
            // does not implement IReportInterface.
            IReportInterface reportdef = ServiceFactory.getService() as IReportInterface;

            // Both "root" and an empty value ask the service for the top of the tree, which is
            // addressed as "0".
            string nodeValue = (value == "root" || value == string.Empty) ? "0" : value;

            UFTable table = reportdef.GetRefTreeTable(nodeValue, valueType, CurrentOperatorType);
            TreeNodeInfo Node = null;
            // -1 marks that no row has been seen yet; the first row's TypeLevel then becomes the
            // only level kept.
            int level1 = -1;
            foreach (DataRow row in table.DataTable.Rows)
            {
                // 该节点是否为基类对象
                bool isType = Convert.ToBoolean(row["isType"]);
                int treelevel = Convert.ToInt32(row["TypeLevel"]);
                if (level1 == -1)
                {
                    level1 = treelevel;
                }
                // Rows at any other level are skipped. For example, rows with TypeLevel 2, 2, 3, 2
                // give three nodes, and the level-3 row is dropped.
                if (treelevel == level1)
                {
                    Node = new TreeNodeInfo();
                    Node.Text = row["Name"].ToString();
                    Node.Value = row["value"].ToString();
                    Node.Level = treelevel.ToString();
                    // Leaf status comes straight from the row's IsEndNode column; IsLeafNode is
                    // not consulted here.
                    Node.IsLeaf = Convert.ToBoolean(row["IsEndNode"]);
                    list.Add(Node);
                }
            }

            return list;
        }

        /// <summary>
        /// 下级节点
        /// </summary>
        /// <param name="value"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public List<TreeNodeInfo> LoadReportTree(string value, int level, string ValueType)
        {
            List<TreeNodeInfo> list = new List<TreeNodeInfo>();
            TreeNodeInfo Node = null;

            List<ReportTypeDTO> listType = (ServiceFactory.getService() as IReportType).GetAllReportType();
            // 如果是第一次加载，父节点为空时，加载数型结构的根节点。 
            if (value == "root" || value == string.Empty)
            {
                foreach (ReportTypeDTO dto in listType)
                {
                    if (string.IsNullOrEmpty(dto.ParentID))
                    {
                        value = dto.TypeID;
                    }
                }
            }

            // 添加基类
            foreach (ReportTypeDTO dto in listType)
            {
                // Child types of the chosen parent always come first. For example, TypeID "A"
                // under ParentID "R" gives the value "A#R#Type".
                if (dto.ParentID == value)
                {
                    Node = new TreeNodeInfo();
                    Node.Text = dto.TypeName;
                    Node.Value = dto.TypeID + "#" + dto.ParentID + "#Type";
                    Node.IsLeaf = IsLeafNode(dto.TypeID, level, "Type", true);
                    list.Add(Node);
                }
            }

            // 如果对象类型不为空(选择基类),添加基类中的对象
            if (list.Count == 0 && ValueType == "Type")
            {
                ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
                // The service is asked for templates of this type, and the loop below still keeps
                // only entries whose TypeID equals value.
                List<ReportTemplateBasicDTO> listTemplate = templateService.GetTemplateBasicByTypeID(ReportSubSysDTO.Special, value) as List<ReportTemplateBasicDTO>;
                foreach (ReportTemplateBasicDTO dto in listTemplate)
                {

                    if (dto.TypeID == value)
                    {
                        Node = new TreeNodeInfo();
                        Node.Text = dto.Name;
                        // Template nodes record the type id as their parent, and IsLeafNode looks
                        // for reports under the template id.
                        Node.Value = dto.TemplateID + "#" + value + "#Template";
                        Node.IsLeaf = IsLeafNode(dto.TemplateID, level, "Template", true);
                        list.Add(Node);

                    }
                }

            }


            // 如果对象类型不为空(选择基类),添加基类中的对象
            if (list.Count == 0 && ValueType == "Template")
            {
                // This branch lists the reports of a template when the value names a template;
                // report nodes get "#Report" and their leaf status from a report lookup on the
                // report id.
                IReportInterface service = ServiceFactory.getService() as IReportInterface;
                service.GetReportBasicBySubSys(CurrentSubSys);
                List<ReportBasicDTO> listReport = service.GetReportBasicByTemplateID(value) as List<ReportBasicDTO>;
                foreach (ReportBasicDTO dto in listReport)
                {
                    Node = new TreeNodeInfo();
                    Node.Text = dto.ReportName;
                    Node.Value = dto.ReportID + "#" + value + "#Report";
                    Node.IsLeaf = IsLeafNode(dto.ReportID, level, "Report", true);
                    list.Add(Node);
                }
            }


            return list;
        }

        #region 大零售展示 的报表

        /// <summary>
        /// 下级节点
        /// </summary>
        /// <param name="value"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public List<TreeNodeInfo> LoadTemplateToTree(string value, int level)
        {
            // Differs from LoadReportTree in two ways: templates are added whenever a node has no
            // child types, whatever its kind, and report children are never looked up.
            List<TreeNodeInfo> list = new List<TreeNodeInfo>();
            TreeNodeInfo Node = null;

            List<ReportTypeDTO> listType = (ServiceFactory.getService() as IReportType).GetAllReportType();
            // 如果是第一次加载，父节点为空时，加载数型结构的根节点。 
            if (value == "root" || value == string.Empty)
            {
                // Same root rule as LoadReportTree: the last type with an empty ParentID wins.
                foreach (ReportTypeDTO dto in listType)
                {
                    if (string.IsNullOrEmpty(dto.ParentID))
                    {
                        value = dto.TypeID;
                    }
                }
            }

            // 添加基类
            foreach (ReportTypeDTO dto in listType)
            {
                if (dto.ParentID == value)
                {
                    Node = new TreeNodeInfo();
                    Node.Text = dto.TypeName;
                    Node.Value = dto.TypeID + "#" + dto.ParentID + "#Type";
                    Node.IsLeaf = IsLeafNode(dto.TypeID, level, "Type", true);
                    list.Add(Node);
                }
            }

            // 如果对象类型不为空(选择基类),添加基类中的对象
            if (list.Count == 0)
            {
                ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateBasicDTO> listTemplate = templateService.GetTemplateBasicByTypeID(ReportSubSysDTO.Special, value) as List<ReportTemplateBasicDTO>;
                foreach (ReportTemplateBasicDTO dto in listTemplate)
                {

                    if (dto.TypeID == value)
                    {
                        Node = new TreeNodeInfo();
                        Node.Text = dto.Name;
                        Node.Value = dto.TemplateID + "#" + value + "#Template";
                        // With ValueType "Template" and isReport false, IsLeafNode runs none of
                        // its checks, so every template node here is a leaf.
                        Node.IsLeaf = IsLeafNode(dto.TemplateID, level, "Template", false);
                        list.Add(Node);

                    }
                }
            }

            return list;
        }

        #endregion


        /// <summary>
        /// 取得节点是否为最下级
        /// </summary>
        /// <param name="typeID">节点ID</param>
        /// <param name="level">层级</param>
        /// <param name="ValueType">节点类型</param>
        /// <param name="isReport">是否检查下级报表</param>
        /// <returns></returns>
        private bool IsLeafNode(string typeID, int level, string ValueType, bool isReport)
        {
            // A node counts as a leaf until one of the checks below finds a child, and each check
            // runs only while no child has been found.
            bool isLeaf = true;

            // The type checks apply only to "Type" nodes: first child types, whose ParentID equals
            // typeID, then templates whose TypeID equals typeID.
            if (isLeaf && ValueType == "Type")
            {
                List<ReportTypeDTO> listType = (ServiceFactory.getService() as IReportType).GetAllReportType();

                foreach (ReportTypeDTO dto in listType)
                {
                    if (typeID == dto.ParentID)
                    {
                        isLeaf = false;
                        break;
                    }
                }
            }

            if (isLeaf && ValueType == "Type")
            {
                ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateBasicDTO> listTemplate = templateService.GetTemplateBasicByTypeID(ReportSubSysDTO.Special, typeID) as List<ReportTemplateBasicDTO>;
                foreach (ReportTemplateBasicDTO dto in listTemplate)
                {
                    if (dto.TypeID == typeID)
                    {
                        isLeaf = false;
                        break;
                    }
                }
            }

            // When isReport is true, the id is also used as a template id for a report lookup. So
            // a "Template" or "Report" node passes only this check, and a "Type" node reaches it
            // only when it has no child types or templates.
            if (isLeaf && isReport)
            {
                IReportInterface service = ServiceFactory.getService() as IReportInterface;

                List<ReportBasicDTO> myList = service.GetReportBasicByTemplateID(typeID) as List<ReportBasicDTO>;
                foreach (ReportBasicDTO dto in myList)
                {
                    if (dto.TemplateId == typeID)
                    {
                        isLeaf = false;
                        break;
                    }
                }
            }
            // Each call re-fetches the full type list and the template and report lists, so
            // building a level of n nodes makes up to about 3n service calls.
            return isLeaf;
        }
        #endregion
    }
}
