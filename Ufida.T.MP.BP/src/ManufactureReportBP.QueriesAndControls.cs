/*
 * Builds the query and control helpers for production report vouchers. One path gathers
 * per-voucher result messages into a "resultVoucherDic" dynamic field: first on each report DTO,
 * then merged into a parent DTO. Another builds the SQL text for the voucher list query, adding
 * filters and row-level rights. Other methods turn a scanned barcode into a new report by
 * converting source voucher lines, and compare quantity-control passwords against hashed account
 * options. The rest look up the current period's cost allocation order codes, work out a line's
 * first-inspection state from other saved lines, and run the production process check over a
 * report's lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.SM.Bill;
using Ufida.T.MP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.PRT.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.Process.Base;
using Ufida.T.QM.DTO;
using Ufida.T.UA.MP.ManufactureReport.Convert;
using Ufida.T.SCM.Base;
using Ufida.T.SM.AccountOption.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.SM.Bill.BusinessTypeData;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.Data.Validate;
using Ufida.T.EAP.Resource;

namespace Ufida.T.MP.BP {

	/// <summary>
	/// 生产汇报单输入和查询BP
	/// </summary>
	public partial class ManufactureReportBP : BusinessVoucherBpBase<ManufactureReport, ManufactureReportDTO> {

		#region　方法
		/// <summary>
		/// 设置返回消息
		/// </summary>
		/// <param name="resultValue"></param>
		private void SetReturnMessageFromQualityInspectForManufactureReportDTO(Dictionary<string, int> resultValue, ManufactureReportDTO dto)
		{
			// Status codes in resultValue: 1 means success, 2 marks the batch entry, and any other
			// value is a draft. Messages are appended to lists kept in the dto's
			// "resultVoucherDic" field, so repeated calls on one dto add to the same lists.
			Dictionary<string, IList<string>> returnResult = new Dictionary<string, IList<string>>();
			IList<string> sucVouchers = new List<string>();
			IList<string> drfVouchers = new List<string>();

			// On the first call, new lists are stored on the dto. The later Adds change those
			// stored lists through the shared references, so the dictionary does not need to be
			// set again.
			if (dto.GetDynamicFieldValue("resultVoucherDic") == null)
			{
				returnResult.Add("resultVoucherSuc", sucVouchers);
				returnResult.Add("resultVoucherDrf", drfVouchers);
				dto.SetDynamicFieldValue("resultVoucherDic", returnResult);
			}
			else
			{
				// Reuses the stored lists so messages from earlier calls on this dto are kept and
				// new ones are appended after them.
				returnResult = dto.GetDynamicFieldValue("resultVoucherDic") as Dictionary<string, IList<string>>;
				sucVouchers = returnResult["resultVoucherSuc"];
				drfVouchers = returnResult["resultVoucherDrf"];
			}
			// The key whose value is 2 becomes the batch id appended to every message. If several
			// keys have value 2, the last one enumerated wins; if none does, the id stays empty
			// and messages end with a bare ";".
			string batchtop_ID = string.Empty;
			foreach (string key in resultValue.Keys)
			{
				if (resultValue[key] == 2)
				{
					batchtop_ID = key;
				}
			}

			// Removing the batch key changes the caller's dictionary. It also keeps the batch
			// entry from being reported as a voucher in the loop below.
			if (!string.IsNullOrEmpty(batchtop_ID))
			{
				resultValue.Remove(batchtop_ID);
			}

			// Successes keep the whole key. Drafts keep only the text after the first '-': with
			// batch "B7", key "QI-0001" with value 3 becomes "0001;B7". A key without '-' gives
			// IndexOf -1, so Substring(0) keeps it whole.
			foreach (string key in resultValue.Keys)
			{
				if (resultValue[key] == 1)
				{
					sucVouchers.Add(key + ";" + batchtop_ID);
				}
				else
				{
					int i = key.IndexOf('-');
					drfVouchers.Add(key.Substring(i + 1) + ";" + batchtop_ID);
				}
			}
			return;
		}


		/// <summary>
		/// Replaces any "resultVoucherDic" on the target dto with fresh empty lists. It then
		/// appends each report's success and draft messages in list order. Reports with no such
		/// field, or with a value of another type (the as cast gives null), add nothing.
		/// </summary>
		private void SetReturnMessageForManufactureReportDTOList(Ufida.T.EAP.Domains.DTO dto, IList<ManufactureReportDTO> dtoList)
		{
			Dictionary<string, IList<string>> returnResult = new Dictionary<string, IList<string>>();
			IList<string> sucVouchers = new List<string>();
			IList<string> drfVouchers = new List<string>();
			returnResult.Add("resultVoucherSuc", sucVouchers);
			returnResult.Add("resultVoucherDrf", drfVouchers);
			dto.SetDynamicFieldValue("resultVoucherDic", returnResult);

			foreach (ManufactureReportDTO singleDTO in dtoList)
			{
				Dictionary<string, IList<string>> singleReturnResult = singleDTO.GetDynamicFieldValue("resultVoucherDic") as Dictionary<string, IList<string>>;
				if (singleReturnResult != null)
				{
					// Only the two known keys are copied; any other key in a report's dictionary
					// is ignored.
					foreach (string key in singleReturnResult.Keys)
					{
						if (key.Equals("resultVoucherSuc"))
						{
							foreach (string messge in singleReturnResult[key])
							{
								sucVouchers.Add(messge);
							}
						}
						if (key.Equals("resultVoucherDrf"))
						{
							foreach (string messge in singleReturnResult[key])
							{
								drfVouchers.Add(messge);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts entries with the success code 1; a null dictionary gives 0. For example {A:1,
		/// B:2, C:1} gives 2.
		/// </summary>
		private int ToGetSuccessVoucherCounts(Dictionary<string, int> returnValue)
		{
			int sucCounts = 0;
			if (returnValue == null)
			{
				return 0;
			}
			else
			{
				foreach (string key in returnValue.Keys)
				{
					if (returnValue[key] == 1)
					{
						sucCounts++;
					}
				}
				return sucCounts;
			}
		}
		#endregion

		#region 财务工时代办相关

		/// <summary>
		///执行返回待办
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public PendingBizResult Execute(PendingBizQuery c)
		{
			PendingBizResult r = new PendingBizResult();

			switch (c.PendingBizName)
			{
				case "MoInWarehousePending":
					{
						break;
					}
				default:
					break;
			}

			return r;
		}
		/// <summary>
		/// 执行预警
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public ForcastWarningResult Execute(ForcastWarningQuery c)
		{
			ForcastWarningResult r = new ForcastWarningResult();

			switch (c.WarningName)
			{
				case "ManufacturedWarning":
					{
						break;
					}
				default:
					break;
			}

			return r;
		}

		/// <param name="c"></param>
		/// <returns></returns>
		public ToBeAuditResult Execute(ToBeAuditQuery c)
		{
			ToBeAuditResult r = new ToBeAuditResult();
			return r;
		}

		/// <summary>
		/// 生产汇报单 单据查询
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public VoucherQueryResult Execute(VoucherQueryContext c)
		{
			// Builds the voucher list query as SQL text but does not run it; the caller gets it in
			// DataRecordSql. The template holds {mainTable}, {code}, {requestUrl} and {whereOql}
			// placeholders that are filled in at the end.
			VoucherQueryResult r = new VoucherQueryResult();
			// The lower-cased voucher type code goes into the view link. Quotes are doubled
			// because the link is placed inside a single-quoted SQL literal in the select list.
			string requestUrl = EscapeSqlLiteral("BAPView/Voucher.aspx?sysId=mp&mId=" + c.VoucherTypeCode.ToLower() + "&pId=voucherView");
			string tableName = "MP_ManufactureReport";
			string dataSql = @"SELECT 
                            {mainTable}.id AS id, 
                            (SELECT name FROM SM_VoucherType where code='{code}' ) AS vouchertypename, 
                            AA_BusiType.name AS busitypename,
                            {mainTable}.code AS code,                                                        
                            {mainTable}.voucherdate AS voucherdate,
                            AA_Department.name AS departmentname,
                            null as partnername,
                            null as personName,
                            {mainTable}.maker AS MakerName,
                            '{requestUrl}' AS requesturl, 
                            '{code}' AS busicode    
                            ";

			// The business type column becomes null before the FROM clause is added, because that
			// clause has no AA_BusiType join.
			dataSql = dataSql.Replace("AA_BusiType.name", "null");
			// LEFT joins keep reports that have no person, department or maker user. EAP_User is
			// joined so the maker rights filter below can test its ID.
			dataSql = dataSql + @" FROM 
                             {mainTable}
                           LEFT JOIN AA_Person  on {mainTable}.idperson = AA_Person.id
                           LEFT JOIN AA_Department on {mainTable}.iddepartment = AA_Department.id
                           LEFT Join EAP_User on {mainTable}.makerId=EAP_User.id
                           WHERE {whereOql}";

			// "1=1" lets every later condition be appended with a leading AND.
			string whereSql = " 1=1 ";
			if (!string.IsNullOrEmpty(c.SearchEntity.VoucherCode))
			{
				whereSql = whereSql + " AND {mainTable}.code like '%" + EscapeSqlLiteral(c.SearchEntity.VoucherCode) + "%'";
			}
			// VoucherDate is read as a two-element range [from, to]; an empty end leaves that side
			// open.
			if (!string.IsNullOrEmpty(c.SearchEntity.VoucherDate[0]))
			{
				whereSql = whereSql + " AND {mainTable}.voucherDate >= " + TPDateTime.ToSQL(TPDateTime.ToDateTime(c.SearchEntity.VoucherDate[0]));
			}
			// The upper bound is moved to 23:59:59 of the chosen day. A to-date at midnight
			// therefore still matches reports stamped later that same day.
			if (!string.IsNullOrEmpty(c.SearchEntity.VoucherDate[1]))
			{
				DateTime date = TPDateTime.ToDateTime(c.SearchEntity.VoucherDate[1]);
				whereSql = whereSql + " AND {mainTable}.voucherDate <= " + TPDateTime.ToSQL(date.AddHours(23).AddMinutes(59).AddSeconds(59));
			}
			//权限处理
			if (!string.IsNullOrEmpty(c.SearchEntity.Department))
			{ whereSql = whereSql + " AND AA_Department.id in (" + ToQuotedSqlList(c.SearchEntity.Department) + ")"; }
			else
			{
				// Department row rights apply only when no department was chosen; an explicit
				// department list skips this filter. Reports with no department still pass because
				// of the IS NULL test.
				string deptAuthSql = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");

				if (!string.IsNullOrEmpty(deptAuthSql))
				{
					whereSql = whereSql + @"and (AA_Department.ID is null or AA_Department.ID in (" + deptAuthSql + "))";
				}
			}
			// Matches a substring of the stored maker name text, not the maker id.
			if (!string.IsNullOrEmpty(c.SearchEntity.Maker))
			{ whereSql = whereSql + " AND " + tableName + ".maker like '%" + EscapeSqlLiteral(c.SearchEntity.Maker) + "%'"; }

			// The maker-user rights filter is added whenever the helper returns text; reports
			// whose maker has no user row still pass.
			string userAuthSql = MPAuthHelper.GetRowAuthByArchiveName("UserDTO");
			if (!string.IsNullOrEmpty(userAuthSql))
			{
				whereSql = whereSql + @"and (EAP_User.ID is null or EAP_User.ID in (" + userAuthSql + "))";
			}

			// VoucherState is a comma-separated list, quoted item by item.
			if (!string.IsNullOrWhiteSpace(c.SearchEntity.VoucherState))
			{
				whereSql = whereSql + " and " + tableName + ".VoucherState in ( " + ToQuotedSqlList(c.SearchEntity.VoucherState) + " ) ";
			}
			// The where text needs its own {mainTable} replacement. In the final chain,
			// {mainTable} is replaced before {whereOql} inserts this text, so any placeholder left
			// in it would survive.
			whereSql = whereSql.Replace("{mainTable}", tableName);
			// {code} appears twice in the template, and Replace fills both places.
			r.DataRecordSql = dataSql.Replace("{mainTable}", tableName).Replace("{requestUrl}", requestUrl).Replace("{code}", EscapeSqlLiteral(c.VoucherTypeCode)).Replace("{whereOql}", whereSql);
			return r;
		}

		private static string EscapeSqlLiteral(string value)
		{
			// Doubles single quotes so the value can sit inside a quoted SQL literal; null is
			// returned unchanged.
			return value == null ? value : value.Replace("'", "''");
		}

		private static string ToQuotedSqlList(string values)
		{
			// Splits on commas and quotes each item, e.g. "a,b" gives "'a','b'". Items are not
			// trimmed, so "a, b" gives "'a',' b'", and an empty string gives "''".
			var items = values.Split(',');
			string ids = string.Empty;
			for (int i = 0; i < items.Length; i++)
			{
				ids += "'" + EscapeSqlLiteral(items[i]) + "',";
			}
			return ids.TrimEnd(',');
		}

		#endregion
		/// <summary>
		/// 条码识别时，前台调用BP，根据条码读单据
		/// </summary>
		/// <param name="option"></param>
		/// <returns></returns>
		public ManufactureReportDTO GetBarCodeInfoByBarCode(ManufactureReportDTO previousDTO, string selectOption, string optionValue, string businessType)
		{
			// Only the options v, vip, vi, p and mb are parsed. With any other option the result
			// has no lines, and the method returns null.
			ManufactureReportDTO manufactureReportDTO = new ManufactureReportDTO();
			ManufactureReportDTO handDispatchListHeadDTO = new ManufactureReportDTO();

			if (selectOption == "v" || selectOption == "vip" || selectOption == "vi" || selectOption == "p" || selectOption == "mb")
			{
				// Maps the option code to a barcode type. The starting value is the same as the
				// "v" mapping.
				SCM.Base.ManufactureReportBarCodeType scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ManufactureReport;
				if (selectOption == "v")
				{
					scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ManufactureReport;
				}
				else if (selectOption == "vip")
				{
					scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ProcessDispatch;
				}
				else if (selectOption == "vi")
				{
					scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ProductMaterialDispatch;
				}
				else if (selectOption == "p")
				{
					scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ManufactureOrderProcess;
				}
				else if (selectOption == "mb")
				{
					scmBarCodeType = SCM.Base.ManufactureReportBarCodeType.ManufactureOrder;
				}

                // Flags the lines already on previousDTO with "IsExistsDetailData". Converted
                // lines carrying that field are skipped below, so only newly produced lines are
                // collected.
                if (previousDTO.ManufactureReportDetails != null)
                {
                    foreach (var detailDTO in previousDTO.ManufactureReportDetails)
                    {
                        detailDTO.SetDynamicFieldValue("IsExistsDetailData", true);
                    }
                }

				// The parser gets the scanned text, the resolved barcode type and the business
				// type code.
				var request = new Ufida.T.Process.Base.Request();

                request.Param.Add("BarCode", optionValue);
				request.Param.Add("BarCodeTypeCode", scmBarCodeType);
				request.Param.Add("BusiTypeCode", businessType);

				ParseBarCodeProcessor processor = new ParseBarCodeProcessor();
				// The parser result is expected to map source voucher type codes to lists of
				// source detail ids. A null or differently typed result makes the method return
				// null.
				var dictionary = processor.Execute(request).Result as Dictionary<string, List<object>>;
				if (dictionary == null)
				{
					return null;
				}

				var businessParam = new Dictionary<string, object>();
				businessParam.Add("BusiTypeCode", businessType);
				businessParam.Add("BarCodeTypeCode", scmBarCodeType);

				// Each key is a source voucher type. The head is cloned from a converted result
				// until lines have been collected; later results only add their lines.
				foreach (string key in dictionary.Keys)
				{
					// Keys that IsBarCodeContinue rejects are skipped, so only the allowed source
					// types are converted.
					if (IsBarCodeContinue(key))
					{
						continue;
					}
					// The converter is chosen by the source voucher type. It also receives
					// previousDTO and the business and barcode type parameters.
					var voucherType = mpCommService.GetVoucherTypeExt(key);
					var currentDTO = ManufactureReportConvertFactory.GetInstance(voucherType).ConvertFromSourceVoucherDetailIds(previousDTO, voucherType, dictionary[key], businessParam);
                    if (manufactureReportDTO.ManufactureReportDetails == null || manufactureReportDTO.ManufactureReportDetails.Count == 0)
                    {
                        manufactureReportDTO = currentDTO.CloneHead() as ManufactureReportDTO;
                    }
                    foreach (var detailDTO in currentDTO.ManufactureReportDetails)
                    {
                        var existsDetailData = detailDTO.GetDynamicFieldValue("IsExistsDetailData");
                        if (existsDetailData==null)
                        {
                            manufactureReportDTO.ManufactureReportDetails.Add(detailDTO);
                        }
                    }
				}
			}

			// Returns null rather than an empty report when no new line was collected, including
			// when every key was skipped.
			if ((manufactureReportDTO.ManufactureReportDetails == null) || (manufactureReportDTO.ManufactureReportDetails.Count == 0))
			{
				return null;
			}
			return manufactureReportDTO;
		}

		/// <summary>
		/// Returns true for keys to skip. Because &amp;&amp; binds tighter than ||, MP05 and OM05
		/// are always processed, while SW10 is processed only when IsStartDispatching() is true.
		/// Comparison ignores case.
		/// </summary>
		private bool IsBarCodeContinue(string key)
		{
			if (IsStartDispatching() && string.Equals(key, "SW10", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(key, "MP05", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(key, "OM05", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 检查生产汇报单的数量控制码是否正确
		/// </summary>
		/// <param name="password"></param>
		/// <returns></returns>
		public bool CheckQuantityControlPassword(string password)
		{
			// Hashes the supplied password with the account option service and compares the
			// result, as an ordinal case-sensitive string, to the stored MP quantity-control hash.
			IAccountOptionService iAccountOptionService = ServiceFactory.getService<IAccountOptionService>();
			if (SCMOption.GetAccValue("MP", "ManufactureReportQuantityControlModePwd") == iAccountOptionService.EncryptToHash(password))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool CheckQuantityControlPassword(string password, string taskMode)
		{
			IAccountOptionService iAccountOptionService = ServiceFactory.getService<IAccountOptionService>();

			// taskMode picks which stored hash to compare: the strict dispatch mode reads the SW
			// option, product arrival reads the QM option, and the others read MP options. An
			// unknown mode returns false without hashing.
			string accountValue = string.Empty;
			if (taskMode == "ManufactureReportQuantityControlTask" || taskMode == "ManufactureReportQuantityByDispatchControlTask")
			{
				accountValue = SCMOption.GetAccValue("MP", "ManufactureReportQuantityControlModePwd");
			}
			else if (taskMode == "ManufactureReportSourceQuantityControlTask")
			{
				accountValue = SCMOption.GetAccValue("MP", "ManufactureReportSourceQuantityControlModePwd");
			}
			else if (taskMode == "ManufactureReportMaterialDispatchQuantityControlTask")
			{
				accountValue = SCMOption.GetAccValue("MP", "ManufactureReportMaterialDispatchQuantityControlModePwd");
			}
			else if (taskMode == "StrictProcedureReportByDispatchControlTask")   //增加SDK更新的生产汇报单控制密码
			{
				accountValue = SCMOption.GetAccValue("SW", "DispatchInStrictDispatchListPwd");
			}
			else if (taskMode == "ProductArrivalQuantityControlTask")   //增加SDK更新的生产汇报单控制密码
			{
				accountValue = SCMOption.GetAccValue("QM", "ProductArrivalQuantityControlModePwd");
			}
			else if (taskMode == "NoProductArrivalQIStockInQuantityControlTask")
			{
				// 免检入库关联多个生产汇报单时校验控制密码
				accountValue = SCMOption.GetAccValue("MP", "NoProductArrivalQIStockInQuantityControlModePwd");
			}
			else
			{
				return false;
			}

			// The same hash comparison as the single-argument overload, against the option chosen
			// above.
			if (accountValue == iAccountOptionService.EncryptToHash(password))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 获取生产汇报单对应的当前期间的委外加工费分配单
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		public string GetCurrentperiodCostAllocationOrder(ManufactureReportDTO dto)
		{
			// The period and year come from the report's voucher date. The query follows each cost
			// allocation order through its source rows of the outsourcing processing type, to
			// stock records, their source relations, and manufacture order lines and process rows.
			var currPeriod = AccountInforHelper.GetCurrentVoucherPeriodDTO(dto.VoucherDate);
			var CostAllocationOrderSql = @"
                            SELECT CostAllocationOrder.Code
                            FROM dbo.MP_CostAllocationOrder CostAllocationOrder
                               JOIN dbo.MP_CostAllocationOrder_src CostAllocationOrder_src
                                 ON CostAllocationOrder_src.voucherId = CostAllocationOrder.id
                                and CostAllocationOrder_src.ProcessingType=" + this.ProcessModeType_OutSource.Id + @"
                                JOIN dbo.ST_RDRecord RDRecord
	                              ON RDRecord.id = CostAllocationOrder_src.sourceVoucherId
                                JOIN dbo.ST_RDRecord_b RDRecord_b
                                    ON RDRecord_b.idRDRecordDTO = RDRecord.id
	                               AND RDRecord_b.ID = CostAllocationOrder_src.sourceVoucherDetailId
                                JOIN dbo.ST_RDRecordSourceRelation RDRecordSourceRelation
                                    ON RDRecordSourceRelation.idRDRecordDetailDTO = RDRecord_b.ID
                                       AND RDRecordSourceRelation.voucherId = RDRecord_b.idRDRecordDTO
                                JOIN dbo.MP_ManufactureOrder_b ManufactureOrder_b
                                    ON RDRecordSourceRelation.sourceVoucherId = ManufactureOrder_b.idManufactureOrderDTO
                                       AND RDRecordSourceRelation.sourceVoucherDetailId = ManufactureOrder_b.id
                                JOIN dbo.MP_ManufactureOrder_Process ManufactureOrder_Process
                                    ON ManufactureOrder_b.id = ManufactureOrder_Process.idManufactureOrderDetailDTO
                               where 1=1 ";
			// Restricts results to the current period and to manufacture orders referenced by this
			// report's lines. Period, year and dto.ID are concatenated directly into the text.
			CostAllocationOrderSql = CostAllocationOrderSql + " AND CostAllocationOrder.accountingperiod = " + currPeriod.CurrentPeriod + @" AND CostAllocationOrder.accountingyear = " + currPeriod.CurrentYear;
			CostAllocationOrderSql = CostAllocationOrderSql + " AND ManufactureOrder_b.idManufactureOrderDTO in (select ManufactureOrderId from MP_ManufactureReport_b where IdManufactureReportDTO=" + dto.ID + " )";

			// Yields distinct codes joined by commas, or an empty string when no row matches.
			var dt = DBSessionFactory.getDBSession().findDataTable(CostAllocationOrderSql.ToString());
			string resultStr = string.Empty;
			if (dt != null && dt.Rows.Count > 0)
			{
				resultStr = GetVoucherCodeFromTable(dt);
			}
			return resultStr;
		}

		private string GetVoucherCodeFromTable(DataTable dataTable)
		{
			// Removes duplicate codes and keeps first-seen order: rows A, B, A give "A,B". The
			// final Trim drops leading or trailing commas, so if the first code is empty, ",B"
			// becomes "B".
			List<string> codes = new List<string>();
			if (dataTable == null || dataTable.Rows.Count < 1)
			{
				return string.Empty;
			}
			else
			{
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					string code = Convert.ToString(dataTable.Rows[i]["Code"]);
					if (!codes.Contains(code))
					{
						codes.Add(code);
					}
				}
				return (String.Join<string>(",", codes)).Trim(new char[] { ',' });
			}
		}

		/// <summary>
		/// 委外加工方式（形制：单选，数据：服务器基础档案-枚举“加工方式”中【委外】为默认值，单据设计中选项设置为：加工方式与生产指令行加工方式相同,默认委外；加工方式和单价随行带出，厂商为空，不可手工修改）；
		/// </summary>
		public EnumItem ProcessModeType_OutSource
		{
			get
			{
				// The enum item is fetched on first access and kept in _ProcessModeType_OutSource
				// for later reads.
				if (_ProcessModeType_OutSource == null)
				{
					var IEnumService = ServiceFactory.getService<IEnumService>();
					_ProcessModeType_OutSource = (EnumItem)IEnumService.getEnumValue("ProcessModeType", "OutSource");
				}
				return _ProcessModeType_OutSource;
			}
		}

		/// <summary>
        /// 通过首检管控方式控制生产汇报单报检状态
        /// </summary>
        public void SetReportDetailFirstQualityInspectionState(string businessTypeCode, ManufactureReportDetailDTO detailDTO)
        {
            // Lines that are not first-inspection lines keep their current state and check field.
            if (!detailDTO.IsFirstQualityInspection)
            {
                return;
            }
            // The check key starts as the control type text and gains comma-separated values for
            // each dimension that applies. The filter finds other saved lines with the same
            // control type and business type.
            string dimensionCheckField = detailDTO.FirstQualityInspectionControlType.ToString();

            string filter = "1 = 1 AND IsFirstQualityInspection = 1 AND FirstQualityInspectionControlType = '" +
                                    EscapeSqlLiteral(Convert.ToString(detailDTO.FirstQualityInspectionControlType)) + "' AND ManufactureReport.BusinessType.Code = '" + EscapeSqlLiteral(businessTypeCode) + "' ";
            // Excludes the line itself by ID so a saved line is not compared with its own record;
            // a new line has a null ID and no exclusion.
            if (detailDTO.ID != null)
            {
                filter = filter + " AND ID <> " + detailDTO.ID + " ";
            }
            // The manufacture order process dimension adds the order voucher type id and the
            // process detail id to the key.
            if (detailDTO.ManufactureOrderProcessDetailId != null)
            {
                filter = filter + " AND ManufactureOrderProcessDetailId = '" + EscapeSqlLiteral(detailDTO.ManufactureOrderProcessDetailId.ToString()) + "' ";
                dimensionCheckField = dimensionCheckField + "," + BusinessVoucherTypeEnum.MP.ManufactureOrderDTO.ID.ToString() +
                                                            "," + detailDTO.ManufactureOrderProcessDetailId.ToString();
            }
            // The dispatch source dimension applies when either of two things holds: there is no
            // process detail and the source is a process dispatch, or the control type contains
            // the SelectMPDL id.
            if ((detailDTO.ManufactureOrderProcessDetailId == null &&
                detailDTO.IdsourceVoucherType == BusinessVoucherTypeEnum.SW.ProcessDispatchDTO.ID) ||
                (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.SelectMPDL.Id)))
            {
                filter = filter + " AND IdsourceVoucherType = " + BusinessVoucherTypeEnum.SW.ProcessDispatchDTO.ID +
                                    " AND SourceVoucherDetailId = " + detailDTO.SourceVoucherDetailId + " ";
                dimensionCheckField = dimensionCheckField + "," + BusinessVoucherTypeEnum.SW.ProcessDispatchDTO.ID.ToString() +
                                                            "," + detailDTO.SourceVoucherDetailId.ToString();
            }
            // The control type is text that may hold several ids, each tested with Contains. For
            // equipment, work center, team and worker, a null value matches rows whose value is
            // null or empty, and the key gains a value only when one is set.
            if (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.Equipment.Id))
            {
                if (detailDTO.IdEquipment == null)
                {
                    filter += " AND (IdEquipment IS NULL OR IdEquipment = '') ";
                }
                else
                {
                    filter = filter + " AND IdEquipment = '" + EscapeSqlLiteral(detailDTO.IdEquipment.ToString()) + "' ";
                    dimensionCheckField = dimensionCheckField + "," + detailDTO.IdEquipment.ToString();
                }
            }
            if (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.WorkCenter.Id))
            {
                if (detailDTO.IdWorkCenter == null)
                {
                    filter += " AND (IdWorkCenter IS NULL OR IdWorkCenter = '') ";
                }
                else
                {
                    filter = filter + " AND IdWorkCenter = '" + EscapeSqlLiteral(detailDTO.IdWorkCenter.ToString()) + "' ";
                    dimensionCheckField = dimensionCheckField + "," + detailDTO.IdWorkCenter.ToString();
                }
            }
            if (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.TeamGroup.Id))
            {
                if (detailDTO.IdProcessTeam == null)
                {
                    filter += " AND (IdProcessTeam IS NULL OR IdProcessTeam = '') ";
                }
                else
                {
                    filter = filter + " AND IdProcessTeam = '" + EscapeSqlLiteral(detailDTO.IdProcessTeam.ToString()) + "' ";
                    dimensionCheckField = dimensionCheckField + "," + detailDTO.IdProcessTeam.ToString();
                }
            }
            if (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.Worker.Id))
            {
                if (detailDTO.IdPerson == null)
                {
                    filter += " AND (IdPerson IS NULL OR IdPerson = '') ";
                }
                else
                {
                    filter = filter + " AND IdPerson = '" + EscapeSqlLiteral(detailDTO.IdPerson.ToString()) + "' ";
                    dimensionCheckField = dimensionCheckField + "," + detailDTO.IdPerson.ToString();
                }
            }
            if (detailDTO.FirstQualityInspectionControlType != null &&
                detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.Date.Id))
            {
                // The date dimension filters on voucher date only when it is set, and adds nothing
                // to the key.
                if (DateTime.MinValue != detailDTO.VoucherDate)
                {
                    filter = filter + " AND ManufactureReport.VoucherDate = '" + detailDTO.VoucherDate.ToString() + "' ";
                }
            }

            detailDTO.FirstQualityInspectionDimensionCheckField = dimensionCheckField;
            // Loads only the ID and state fields of the matching lines.
            var manufactureReportDetailDTOs = new ManufactureReportDetail().FindList("Id,FirstQualityInspectionState.ID,FirstQualityInspectionState.Code,FirstQualityInspectionState.Name", filter).Cast<ManufactureReportDetailDTO>().ToList();
			
            // When no other line matches, a fixed "0|" text goes into the display field and the
            // state becomes NotToInspect.
            if (manufactureReportDetailDTOs.Count < 1)
            {
                detailDTO.FirstQualityInspectionStateCnyCtlField = "0|无报检状态";
                detailDTO.FirstQualityInspectionState = SCMEnum.QMFirstQualityInspectionState.NotToInspect;
                return;
            }
            // Order of precedence: if any line is qualified, the last qualified line is shown. If
            // every line is unqualified, the last one is shown with the state NotToInspect.
            // Otherwise the last line that is not unqualified supplies the state, e.g.
            // [Unqualified, X, Unqualified] picks the X line. The display field is "id|state
            // name".
            var qualifiedManufactureReportDetail = manufactureReportDetailDTOs.Where(p => p.FirstQualityInspectionState.Id == SCMEnum.QMFirstQualityInspectionState.Qualified.Id).LastOrDefault();
            if (qualifiedManufactureReportDetail != null) //只要有1个合格则显示最后一条合格记录的报检状态
            {
                detailDTO.FirstQualityInspectionStateCnyCtlField = qualifiedManufactureReportDetail.ID.ToString() + "|" + qualifiedManufactureReportDetail.FirstQualityInspectionState.Name;
                detailDTO.FirstQualityInspectionState = SCMEnum.QMFirstQualityInspectionState.Qualified;
                return;
            }
            var notUnqualifiedManufactureReportDetail = manufactureReportDetailDTOs.Where(p => p.FirstQualityInspectionState.Id != SCMEnum.QMFirstQualityInspectionState.Unqualified.Id).LastOrDefault();
            if (notUnqualifiedManufactureReportDetail == null) //都有是不合格的情况下显示最后一条不合格记录的报检状态
            {
                notUnqualifiedManufactureReportDetail = manufactureReportDetailDTOs.LastOrDefault();
                detailDTO.FirstQualityInspectionStateCnyCtlField = notUnqualifiedManufactureReportDetail.ID.ToString() + "|" + notUnqualifiedManufactureReportDetail.FirstQualityInspectionState.Name;
                detailDTO.FirstQualityInspectionState = SCMEnum.QMFirstQualityInspectionState.NotToInspect;
                return;
            }
            // The state's full enum item is loaded from the enum service by id, so both the
            // displayed name and the state come from it.
            var qualifiedEnumItem=_IEnumService.getEnumItem(notUnqualifiedManufactureReportDetail.FirstQualityInspectionState.Id);
            detailDTO.FirstQualityInspectionStateCnyCtlField = notUnqualifiedManufactureReportDetail.ID.ToString() + "|" + qualifiedEnumItem.Name;
            detailDTO.FirstQualityInspectionState = qualifiedEnumItem;//显示非合格状态、未报检的最后一条记录的报检状态

        }

		/// <summary>
		/// 生产检验：应检已生产数量控制
		/// </summary>
		/// <param name="dto"></param>
		/// <returns>有检查异常的明细行Id,以及相应提示信息</returns>
		public Dictionary<string, string> CheckManufactureReportProductionProcessControl(ManufactureReportDTO dto) {
            // The returned dictionary is filled by CheckProductionProcessOption. Options are read
            // once before the loop. Only PO01 and PO02 business types with the QM production
            // process option enabled are checked, but every line that is not deleted is still
            // marked "IsProductionProcessChecked".
            Dictionary<string, string> dicRes = new Dictionary<string, string>();

            // Reference properties are synced before the loop reads BusinessType.Code and the line
            // fields.
            SyncReferenceHelper.SyncReferenceProperty(dto, null);
            var rowNumber = 1;
            var IsEnable = SCMOption.IsQMEnable && SCMOption.GetBoolAccValue("QM", "ProductionProcess");
            var IsFirstItemInspection = SCMOption.GetBoolAccValue("QM", "IsFirstItemInspection");
            var IsProcessInspection = SCMOption.GetBoolAccValue("QM", "IsProcessInspection");
            foreach (var item in dto.ManufactureReportDetails)
            {
                if (item.Status!= DTOStatus.Delete)
                {
                    if (dto.BusinessType.Code=="PO01"||dto.BusinessType.Code=="PO02")
                    {
                        if (IsEnable)
                        {
                            CheckProductionProcessOption(item, IsFirstItemInspection, IsProcessInspection, rowNumber, dicRes);
                        }
                        
                    }                 
                    item.SetDynamicFieldValue("IsProductionProcessChecked", "true");
                    // The row number counts only lines that are not deleted, so deleted lines do
                    // not shift the numbers passed to the check.
                    rowNumber++;
                }
            }
            return dicRes;
        }
    }
}
