/*
 * Submits a voucher into the workflow approval service and provides static helpers for other
 * workflow calls. VoucherSubmitManage builds one WFParameter in its constructor and sends it on
 * Submit or SubmitForImport. Both do nothing when workflow is off for the business code.
 * VoucherWFHelper fetches next approval nodes and audit logs from IWFAuditService, returns them
 * serialized to JSON through AjaxPro, and maps workflow error codes to text.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.MP.BE;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.Base;
using Ufida.T.SCM.Base;
using Ufida.T.MB.DTO;
using AjaxPro;

namespace Ufida.T.MP.BP
{
    public class VoucherSubmitManage<M>
        where M : Ufida.T.EAP.Domains.DTO, new()

    {
        #region 装配任一审批流需要的参数

        //单据详情
        private M _entity;
        /// <summary>
        /// Filled in by the constructor. The ParamObj setter replaces it wholesale, while the
        /// IsEnableWF check keeps using _bizCode from the constructor.
        /// </summary>
        private WFParameter _paramObj;

        /// <summary>
        /// 审批流参数信息，如果装量参信息不满足审批流需求，可以直接给这个paramObj赋值，根据需要指定
        /// </summary>
        public WFParameter ParamObj
        {
            set { _paramObj = value; }
        }

        /// <summary>
        /// 审批与工序组（通过业务SQL查询工序组的审批流参数组件，赋值到审批流参数WfParameter） 
        /// </summary>
        private string _bizCode = string.Empty;


        public VoucherSubmitManage(string bizCode, M dto)
        {
            this._bizCode = bizCode;
            this._entity = dto;

            this._paramObj = new WFParameter();
            // Defaults set here: the Execute action, the entity attached, and AutoLock on.
            this._paramObj.Action = WFAuditAction.Execute;
            this._paramObj.BizCode = bizCode;
            this._paramObj.ClientFlag = 1;  //time接口 1:android ； 0:其他（时点调用为0）    
            this._paramObj.Entity = _entity;
            this._paramObj.AutoLock = true;

        }

        /// <summary>
        /// 指定下一个节点的构造器
        /// </summary>
        /// <param name="bizCode"></param>
        /// <param name="dto"></param>
        /// <param name="nextNodeID"></param>
        public VoucherSubmitManage(string bizCode, M dto, string nextNodeID)
            : this(bizCode, dto)
        {
            // The chosen next node is set on the same parameter object, so a later ParamObj
            // assignment discards it.
            this._paramObj.SelNextNodeID = nextNodeID;
        }

        #endregion

        #region 自动提交公共接口

        public void Submit()
        {
            //审核流控制：业务单据审批流是否启用， 如果审批流未开启，则这个审批流管理器不做动作，return。
            if (!VoucherWFHelper.IsEnableWF(this._bizCode))
            {
                // Returns silently, so a caller cannot tell a skipped submit from a successful
                // one.
                return;
            }

            IWFAuditService service = ServiceFactory.getService() as IWFAuditService;

            try
            {
                service.WFSubmit(this._paramObj);
            }
            catch (BusinessException be)
            {
                // For WF_MoreNextNodeException, a new BusinessException carrying only the code is
                // thrown; other business errors are rethrown. Exceptions of other types are not
                // caught here.
                if (be.ErrorCode == "WF_MoreNextNodeException")
                {
                    throw new BusinessException(be.ErrorCode);
                }
                else
                {
                    throw be;
                }

            }
        }

        public void SubmitForImport()
        {
            //审核流控制：业务单据审批流是否启用， 如果审批流未开启，则这个审批流管理器不做动作，return。
            if (!VoucherWFHelper.IsEnableWF(this._bizCode))
            {
                return;
            }

            IWFAuditService service = ServiceFactory.getService() as IWFAuditService;

            // Unlike Submit, any error from WFSubmit passes through untouched.
            service.WFSubmit(this._paramObj);
        }


        #endregion


    }

    /// <summary>
    /// 这个类中的功能需要业务单据实现了IBizAuditEntity时才可以工作
    /// </summary>
    public static class VoucherWFHelper
    {
        public static string GetNextNodes( string bizCode,Ufida.T.EAP.Domains.DTO dto, int action)
        {
            // action becomes a WFAuditAction by parsing its decimal text, so it maps by numeric
            // value. An int with no named member still parses.
            return GetNextNodes(new WFParameter() { Entity = dto, BizCode = bizCode, ClientFlag = 1, Action = (WFAuditAction)Enum.Parse(typeof(WFAuditAction), action.ToString()) });
        }

        public static string GetNextNodes(string bizCode, string dtoID, int action)
        {
            var paramObj = new WFParameter();
            // Only the ID is set on a bare DTO, so the service receives the entity by ID alone.
            paramObj.Entity = new Ufida.T.EAP.Domains.DTO();
            paramObj.Entity.ID = dtoID;
            paramObj.BizCode = bizCode;
            paramObj.ClientFlag = 1;
            paramObj.Action = (WFAuditAction)Enum.Parse(typeof(WFAuditAction), action.ToString());

            return GetNextNodes(paramObj);
        }

        private static string GetNextNodes(BaseAuditEntity wfAuditEntity, Ufida.T.EAP.Domains.DTO dto, string bizCode)
        {
            // Action, opinion and selected node come from the audit entity; entity and business
            // code are added here.
            var paramObj = ConvertToObj(wfAuditEntity);
            paramObj.Entity = dto;
            paramObj.BizCode = bizCode;
            return GetNextNodes(paramObj);
        }

        private static string GetNextNodes(WFParameter paramObj)
        {
            IList<WFUserSelNodeInfo> nodes = GetService().GetNextAvailableNodes(paramObj);
            WFReturnEntity<WFNextNodeListEntity> result = new WFReturnEntity<WFNextNodeListEntity>();
            // With no nodes, an empty list is still serialized, so the result is always a JSON
            // object.
            if (nodes != null && nodes.Count > 0)
            {
                foreach (var node in nodes)
                {
                    result.Return.List.Add(WFNextNodeListEntity.GetInstance(node));
                }
            }
            return JavaScriptSerializer.Serialize(result);
        }

        /// <summary>
        /// 获取单据审核日志
        /// </summary>
        /// <param name="bizCode"></param>
        /// <param name="dtoID"></param>
        /// <returns></returns>
        public static string  GetWFAuditLogs(string bizCode, string dtoID)
        {
            IList<WFAuditLog> result = GetService().GetWFAuditLogs_All(bizCode, dtoID);
            // When no tasks remain unhandled and there are at least two log entries, a last entry
            // with AuditAction 1 gets 5 instead before serialization.
            if (GetService().GetUnHandledWFTasks(bizCode, dtoID).Count == 0 && result.Count > 1)
            {
                var item = result[result.Count - 1];
                if (item.AuditAction == 1)
                {
                    item.AuditAction = 5;
                }
            }
            WFReturnEntity<WFAuditLogEntity> returnData = new WFReturnEntity<WFAuditLogEntity>();
            if (result != null && result.Count > 0)
            {
                foreach (var item in result)
                {
                    returnData.Return.List.Add(WFAuditLogEntity.GetInstance(item));
                }
            }
            return JavaScriptSerializer.Serialize(returnData);
        }

        #region 工具方法

        /// <summary>
        /// 将手机端提供的审批流参数转换为EAP可以识别的参数
        /// </summary>
        /// <param name="wfAuditEntity"></param>
        /// <returns></returns>
        public static WFParameter ConvertToObj(BaseAuditEntity wfAuditEntity)
        {
            // The enum value is parsed from the string form of wfAuditEntity.Action. ClientFlag is
            // fixed at 1, as in the constructor above.
            return new WFParameter()
            {
                Action = (WFAuditAction)Enum.Parse(typeof(WFAuditAction), wfAuditEntity.Action.ToString()),
                Opinion = wfAuditEntity.Opinion,
                SelNextNodeID = wfAuditEntity.SelNextNodeID,
                ClientFlag = 1
            };
        }

        /// <summary>
        /// 获得审批流服务
        /// </summary>
        /// <returns></returns>
        private static IWFAuditService GetService()
        {
            // Resolved anew from ServiceFactory on each call, so GetWFAuditLogs resolves it twice.
            return ServiceFactory.getService() as IWFAuditService;
        }

        /// <summary>
        /// 审批流是否启动
        /// </summary>
        /// <param name="bizCode"></param>
        /// <returns></returns>
        public static bool IsEnableWF(string bizCode)
        {
            return GetService().IsEnableWF(bizCode);
        }

        /// <summary>
        /// 取得错误描述
        /// </summary>
        /// <param name="businessErrCode"></param>
        /// <returns></returns>
        public static string GetErrorDes(string businessErrCode)
        {
            string desErrCode = string.Empty;
            // Codes must match exactly, spelling included. An unknown code yields a message that
            // quotes it.
            switch (businessErrCode)
            {
                case "WF_NoNextNodeException":
                    desErrCode = "没有满足条件的下级审批点，请驳回制单人再通知管理员修改审批流程";
                    break;
                case "WF_MoreNextNodeException":
                    desErrCode = "找到多个满足条件的审批节点";
                    break;
                case "WF_AuditedByOthersException":
                    desErrCode = "当前单据已审，请刷新操作 ";
                    break;
                case "WF_AuditingByOtherException":
                    desErrCode = "其他审批人正在审批";
                    break;
                case "WF_NoAuditorExceptiont":
                    desErrCode = "下级节点无审批人";
                    break;
                case "WF_HasAuditedExceptiont":
                    desErrCode = "单据已审";
                    break;
                case "WF_Expired":
                    desErrCode = "审批流功能已过试用期";
                    break;
                default:
                    desErrCode = "未找到businessErrorCode：" + businessErrCode + "对应的错误描述信息";
                    break;
            }
            return desErrCode;
        }
        #endregion

    }


}
