/*
 * Looks up sale invoices by code, updates imported invoices, and exports invoices in numbered
 * batches. An imported update stops unless its "__UserDefImport__" flag is set. Otherwise it fills
 * in the audit flag, reconciles references with the old DTO, and saves. It then copies any changed
 * "priuserdef" header fields straight into the receivable ledger rows for that invoice. Batch
 * export needs two calls in order: GetCustomerSaleInvoiceExportTimes builds a table of invoice IDs
 * numbered by Code and returns the batch count, then FindSeprateList reads one batch of those rows
 * per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ufida.T.Accounting;
using Ufida.T.AP.BE;
using Ufida.T.ARAP.Interface;
using Ufida.T.CM.Interface;
using Ufida.T.DTO.UAP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.BusinessObject.Base;
using Ufida.T.EAP.BusinessObject.Interface;
using Ufida.T.EAP.BusinessRule.BE;
using Ufida.T.EAP.BusinessRule.Base;
using Ufida.T.EAP.BusinessRule.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataPersist;
using Ufida.T.EAP.DBLayer.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.GL.Interface;
using Ufida.T.IM.BP;
using Ufida.T.LM.BE;
using Ufida.T.LM.Interface;
using Ufida.T.MB.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.Interface;
using Ufida.T.PM.Base;
using Ufida.T.PM.BE;
using Ufida.T.PM.BP.Base;
using Ufida.T.PM.DTO;
using Ufida.T.PM.Interface;
using Ufida.T.PM.Interface.Proj;
using Ufida.T.PR.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BE;
using Ufida.T.SCM.Interface;
using Ufida.T.SCM.Interface.Server;
using Ufida.T.SCM.VouchersPackageDTO;
using Ufida.T.ST.Interface;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    public partial class SaleInvoiceBP : AbstractSalesBP<SaleInvoice, SaleInvoiceDTO, SaleInvoiceDetailDTO>
    {

        #region 私有变量
        private bool isAmountBySaleDelivery = SaleOption.IsAmountBySaleDelivery();

        /// <summary>
        /// 应用ID，PaaS财务增值部分提供，如果对接增值，该值必须唯一，不能将其硬编码
        /// </summary>
        string invoicingAppid = string.Empty;
        /// <summary>
        /// 折扣标记，现金折扣-1、商业折扣-2，不带折扣为0
        /// </summary>
        private string invoicingDiscountType = "0";

        ///<summary>
        /// 推送销项发票列分隔符
        ///</summary>
        private string splitChar = " ";

        /// <summary>
        /// 项目金额模型
        /// </summary>
        protected class PMProjAmountModelForInvoice
        {
            public string IdProject;
            /// <summary>
            /// Nullable, so a project with no amount can be told apart from one whose amount is
            /// zero.
            /// </summary>
            public decimal? OrigAmount;
        }

        /// <summary>
        /// 新开票状态枚举
        /// </summary>
        public enum InvoicingStatus
        {
            /// <summary>
            /// 未上传预开状态
            /// </summary>
            Prepare = 0,

            /// <summary>
            /// 未上传预已回传状态
            /// </summary>
            Invoicing = 1,

            /// <summary>
            /// 已上传预未回传状态
            /// </summary>
            QueryStatus = 2,

            /// <summary>
            /// 已开票状态
            /// </summary>
            Invoiced = 3
        }

        /// <summary>
        /// 进度状态
        /// </summary>
        public enum ProcessType
        {
            /// <summary>
            /// 未上传预开状态
            /// </summary>
            Prepare = 0,

            /// <summary>
            /// 未上传预已回传状态
            /// </summary>
            Invoicing = 1,

            /// <summary>
            /// 已上传预未回传状态
            /// </summary>
            QueryStatus = 2,

            /// <summary>
            /// 已开票状态
            /// </summary>
            Invoiced = 3
        }
        #endregion
        #region 公用方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public SaleInvoiceBP() : base()
        { }

        #region 根据单据编码得到对象
        /// <summary>
        /// FindByCode
        /// </summary>
        /// <param name="saleInvoiceCode">销售发票编码</param>
        public SaleInvoiceDTO FindByCode(string saleInvoiceCode)
        {
            string where = string.Empty;

            // Single quotes are doubled so the code stays inside the SQL string literal, e.g. A'1
            // becomes A''1.
            if (saleInvoiceCode != null)
            {
                where = "SaleInvoiceDTO.Code='" + saleInvoiceCode.Replace("'", "''") + "'";
            }
            else
            {
                where = "SaleInvoiceDTO.Code='" + saleInvoiceCode + "'";
            }
            // The empty ArrayList is replaced by FindList's result on the next line.
            IList list = new ArrayList();
            list = FindList(where);
            // Only the first match is returned; any further invoices with the same code are
            // ignored.
            if (list.Count > 0)
            {
                return list[0] as SaleInvoiceDTO;
            }
            else
            {
                // Callers get null, not an exception, when no invoice has this code.
                return null;
            }

        } 
        #endregion

        #region 销售发票导入
        /// <summary>
        /// 更新销售发票
        /// </summary>
        /// <param name="saleInvoiceDTO">销售发票dto</param>
        public void UpdateForImportUserDef(SaleInvoiceDTO saleInvoiceDTO)
        {
            bool isUserDefImport = false;
            // The flag must be present and true; a missing or false flag leaves the invoice
            // untouched.
            if (((DTO)saleInvoiceDTO).GetDynamicFieldValue("__UserDefImport__") != null
                && (bool)((DTO)saleInvoiceDTO).GetDynamicFieldValue("__UserDefImport__"))
            {
                isUserDefImport = true;
            }
            if (!isUserDefImport)
            {
                return;
            }

            // 1.1 对导入单据进行新单据必填校验
            ValidateForImportUserDef(saleInvoiceDTO);

            // 1.2 更新单批量更新语句做新旧单据对象引用关系处理
            SaleInvoiceDTO oldSaleInvoiceDTO = ((DTO)saleInvoiceDTO).GetDynamicFieldValue("__old_dto__") as SaleInvoiceDTO;
            // The old DTO comes from "__old_dto__" and is null if that field is missing or holds
            // another type, because of the as cast.
            SyncReferenceProperty(true, saleInvoiceDTO, oldSaleInvoiceDTO);

            // The ledger sync below runs only after this update returns; an exception here skips
            // it.
            this.Be.Update(saleInvoiceDTO);

            // 反回Update方法中更新的信息到DTO
            UpdateBackForImportUserDef(saleInvoiceDTO);
        }

        /// <summary>
        /// 更新销售发票导入时候的校验
        /// </summary>
        /// <param name="saleInvoiceDTO">销售发票DTO</param>
        private void ValidateForImportUserDef(SaleInvoiceDTO saleInvoiceDTO)
        {
            // 如果【是否需要审核】为NULL，需要同步值
            bool needAudit = ((DTO)saleInvoiceDTO).GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null ? (bool)((DTO)saleInvoiceDTO).GetDynamicFieldValue(SCMEnum.IsNeedAudit)
                : SaleOption.NeedAudit(VoucherType.SaleInvoice);
            ((DTO)saleInvoiceDTO).SetDynamicFieldValue(SCMEnum.IsNeedAudit, needAudit);
        }

        /// <summary>
        /// 更新后续处理
        /// </summary>
        /// <param name="saleInvoiceDTO">销售发票dto</param>
        private void UpdateBackForImportUserDef(SaleInvoiceDTO saleInvoiceDTO)
        {
            // This local re-reads the option at call time, so the ledger table choice follows the
            // current setting.
            bool isAmountBySaleDelivery = SaleOption.IsAmountBySaleDelivery();

            // 需要修改往来账的表头自定义项字段
            string fieldPrefix = "priuserdef";
            // Keys are property names containing "priuserdef"; Add throws if ChangedProperty lists
            // the same name twice.
            Dictionary<string, object> changedUserDefProps = new Dictionary<string, object>();
            foreach (object obj in saleInvoiceDTO.ChangedProperty)
            {
                if (obj.ToString().Contains(fieldPrefix))
                {
                    changedUserDefProps.Add(obj.ToString(), saleInvoiceDTO.GetFieldValue(obj.ToString()));
                }
            }

            // When no user-defined header field changed, no SQL is run.
            if (changedUserDefProps.Count > 0)
            {
                string updateSql = string.Empty;
                string updateSqlTemplate = string.Empty;
                // 单据编码为 销售发票编码(SA05)时修改往来账的自定义项内容
                string beginCode = "SA05";
                // The amount-by-delivery option decides which table holds this invoice's ledger
                // rows: ARAP_DetailSecond when it is on, ARAP_Detail when it is off.
                if (!isAmountBySaleDelivery)
                {
                    updateSqlTemplate = "--销售发票立账，往来账[ARAP_Detail]需要同时修改自定义项\r\n"
                        + "UPDATE [ARAP_Detail] SET {0} WHERE idvouchertype IN (SELECT id FROM dbo.SM_VoucherType WHERE code ='"
                        + beginCode + "') AND  businessID = {1} AND businessCode='{2}'";
                }
                else
                {
                    updateSqlTemplate = "--销售发票立账，往来账[ARAP_DetailSecond]需要同时修改自定义项\r\n"
                   + "UPDATE [ARAP_DetailSecond] SET {0} WHERE idvouchertype IN (SELECT id FROM dbo.SM_VoucherType WHERE code ='"
                   + beginCode + "') AND  businessID = {1} AND businessCode='{2}'";
                }

                string setColumns = string.Empty;
                string setColumnTemplate = ",{0}='{1}'";
                foreach (KeyValuePair<string, object> kv in changedUserDefProps)
                {
                    // Each column gets a "head" prefix and a quote-escaped value, e.g. priuserdef1
                    // = x'y adds ,headpriuserdef1='x''y'.
                    setColumns += string.Format(setColumnTemplate, "head" + kv.Key, Convert.ToString(kv.Value).Replace("'", "''"));
                }
                // The leading comma is trimmed from the SET list. The invoice ID is inserted
                // unquoted and the code as an escaped literal, so only this invoice's ledger rows
                // match.
                updateSql = string.Format(updateSqlTemplate, setColumns.TrimStart(','), saleInvoiceDTO.ID, Convert.ToString(saleInvoiceDTO.Code).Replace("'", "''"));
                // The ledger update runs through the current DB session rather than through the
                // business entity.
                DBSessionFactory.getDBSession().executeNonQuery(updateSql);
            }
        }
        #endregion

        #region 分批导出模块
        /// <summary>
        /// 获得销售发票导出次数
        /// </summary>
        /// <param name="voucherTypeCode">单据类型code</param>
        /// <param name="condition">前台的where条件</param>
        /// <param name="tableName">单据ID存储的表名</param>
        /// <param name="ExportNumOnce">导出次数的值</param>
        /// <returns>返回导出次数</returns>
        public int GetCustomerSaleInvoiceExportTimes(string voucherTypeCode, string condition, string tableName, int ExportNumOnce)
        {
            if (string.IsNullOrEmpty(condition))
            {
                // An empty filter becomes always-true, so every invoice is counted.
                condition = " 1=1 ";
            }
            if (condition.Contains("CustomerEqualsSettlecustomer"))
            {
                // The lazy match replaces the pseudo-condition up to the nearest '00' with an
                // equality between customer and settlement customer. The next line replaces it up
                // to the nearest '01' with an inequality.
                condition = System.Text.RegularExpressions.Regex.Replace(condition, "CustomerEqualsSettlecustomer.*?'00'", "idcustomer=[SaleInvoiceDTO].idsettlecustomer");
                condition = System.Text.RegularExpressions.Regex.Replace(condition, "CustomerEqualsSettlecustomer.*?'01'", "idcustomer<>[SaleInvoiceDTO].idsettlecustomer");
            }

            OqlCommand oql = new OqlCommand();
            string selectoql = "[SaleInvoiceDTO].ID";
            oql.SelectOql = selectoql;
            oql.WhereOql = condition;
            // The query selects only IDs, and the SQL generated from it is placed inside the
            // IN(...) of the statement below.
            condition = NewDTOSqlHelper.getDeepSearchSql(new SaleInvoiceDTO(), oql, false);

            // Any existing table with this name is dropped, then the table is rebuilt with a row
            // number for each matching invoice, ordered by Code. {0} is the escaped name for the
            // sysobjects lookup and {2} is the bracketed name.
            string sqlNext = string.Format(
                @"IF Exists(SELECT * FROM sysobjects WHERE name ='{0}'and xtype = 'U')
                BEGIN
                DROP TABLE {2}   
                END
                SELECT ROW_NUMBER() OVER(ORDER BY [SaleInvoiceDTO].Code) AS rownumber, [SaleInvoiceDTO].id AS ID INTO {2} 
                FROM [SA_SaleInvoice] [SaleInvoiceDTO]
                WHERE [SaleInvoiceDTO].Id IN({1})
                ORDER BY [SaleInvoiceDTO].Code", Convert.ToString(tableName).Replace("'", "''"), condition, QuoteTableName(tableName));

            DBSession dbSession = DBSessionFactory.getDBSession();
            dbSession.execute(sqlNext);

            string sqlForCount = string.Format("SELECT COUNT(1) FROM {0}", QuoteTableName(tableName));
            int nSaleInvoiceDTO = Convert.ToInt32(dbSession.findValue(sqlForCount));
            if (nSaleInvoiceDTO == 0)
            {
                // No rows means no batches, and this return also keeps the division below from
                // running.
                return 0;
            }

            // Ceiling division, e.g. 25 invoices at 10 per batch gives (25 + 9) / 10 = 3 batches.
            return (nSaleInvoiceDTO + ExportNumOnce - 1) / ExportNumOnce;
        }

        /// <summary>
        /// 销售发票分批导出
        /// </summary>
        /// <param name="selectedFields">字段选择，可以为DTO名字，也可以是逗号分隔的字段名，也可以为NULL</param>
        /// <param name="whereSql">Where语句</param>
        /// <param name="times">导出次数</param>
        /// <param name="tableName">单据ID存储的表名</param>
        /// <param name="ExportNumOnce">导出次数的值</param>
        /// <returns>返回查询语句的结果</returns>
        public IList FindSeprateList(string selectedFields, string whereSql, int times, string tableName, int ExportNumOnce)
        {
            // times is zero-based, e.g. times = 2 with 10 per batch selects rows 21 to 30.
            int beginIndex = times * ExportNumOnce + 1;
            int endIndex = beginIndex + ExportNumOnce - 1;
            // The filter depends only on the row-number table, which must already have been filled
            // by GetCustomerSaleInvoiceExportTimes with the same tableName.
            whereSql = " 1=1  AND [SaleInvoiceDTO].id IN (SELECT id FROM " + QuoteTableName(tableName) + " WHERE rownumber BETWEEN " + beginIndex.ToString() + " AND " + endIndex.ToString() + " ) ORDER BY [SaleInvoiceDTO].Code";
            NewDTOPersister dtoPersister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.WhereOql = whereSql;
            // Details are loaded with each invoice so they can be re-sorted below.
            oql.WithDetailData = true;
            oql.StandardLevel = 2;

            Dictionary<string, string> selectFieldsDic = ServiceFactory.getService<IVoucherService>().getSelectFieldsForExportTemplate("SaleInvoice");
            // The "head" entry becomes the main select list and is then removed, so the loop below
            // sees only sub-DTO keys.
            if (selectFieldsDic.ContainsKey("head"))
            {
                oql.SelectOql = selectFieldsDic["head"];
                selectFieldsDic.Remove("head");
            }
            foreach (string subDTO in selectFieldsDic.Keys)
            {
                if (subDTO == "SaleInvoiceDetails")
                {
                    // Code is added to the detail select so the sort below has each detail's code.
                    string code = ",Code";
                    string tempStr = selectFieldsDic[subDTO];
                    oql.AddSelectOqlForDetail(subDTO, tempStr + code);
                }
                else
                {
                    oql.AddSelectOqlForDetail(subDTO, selectFieldsDic[subDTO]);
                }
            }
            IList allList = dtoPersister.Search(new SaleInvoiceDTO(), oql);

            // The typed list holds the same DTO instances as allList, so the detail sorting below
            // shows in the returned list.
            List<SaleInvoiceDTO> saleInvoiceDTOList = new List<SaleInvoiceDTO>();
            if (allList != null && allList.Count > 0)
            {
                foreach (SaleInvoiceDTO saleInvoiceDTO in allList)
                {
                    saleInvoiceDTOList.Add(saleInvoiceDTO);
                }
            }

            foreach (SaleInvoiceDTO saleInvoiceDTO in allList)
            {
                List<SaleInvoiceDetailDTO> details = saleInvoiceDTO.SaleInvoiceDetails.ToList<SaleInvoiceDetailDTO>();
                // Codes are compared as integers, so "10" sorts after "9"; codes that don't parse
                // count as 0.
                details.Sort(delegate (SaleInvoiceDetailDTO detail1, SaleInvoiceDetailDTO detail2)
                {
                    int code1 = 0;
                    int code2 = 0;
                    int.TryParse(detail1.Code, out code1);
                    int.TryParse(detail2.Code, out code2);

                    if (code1 > code2)
                        return 1;
                    else
                        return -1;
                });
                // The sorted copy replaces the collection loaded by the search.
                saleInvoiceDTO.SaleInvoiceDetails = details;
            }

            return saleInvoiceDTOList;
        }

        /// <summary>
        /// 将表名包装为带方括号的标识符
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>带方括号的表名</returns>
        private static string QuoteTableName(string tableName)
        {
            // Closing brackets are doubled inside the identifier, e.g. a]b becomes [a]]b].
            return "[" + Convert.ToString(tableName).Replace("]", "]]") + "]";
        }
        #endregion

        #endregion
    }
}
