/*
 * Handles manual completion of manufacture order rows, along with helper queries and updates.
 * ManualFinish compares each edited detail row with its stored row by date-only finish text. It
 * sorts rows being finished or reopened into two head-only copies and stamps the finish state on
 * the live rows. It then saves the order, hands the copies to the current-stock service's Close
 * and Open, and writes one operation log entry. Other members build raw SQL: a monthly count of
 * processes reporting below their standard qualification rate, batched field updates on process
 * rows, and syncing the header quality-inspection state.
 */
namespace Ufida.T.MP.BP
{
	using System;
	using Ufida.T.EAP.Aop;
	using Ufida.T.EAP.Interface;
	using Ufida.T.EAP.Dal;
	using Ufida.T.EAP.DataStruct;
	using Ufida.T.EAP.ErrorInfo;
	using Ufida.T.EAP.Query.Interface;
	using Ufida.T.EAP.QueryExt.Interface;
	using Ufida.T.MP.Interface;
	using Ufida.T.MP.DTO;
	using Ufida.T.MP.BE;
	using Ufida.T.EAP.Mutex.Interface;
	using Ufida.T.EAP.Mutex.DTO;
	using Ufida.T.EAP.Query;
	using Ufida.T.EAP.QueryExt;
	using Ufida.T.EAP.QueryExt.DTO;
	using Ufida.T.SCM.DTO;
	using System.Data;
	using Ufida.T.EAP.DBLayer;
	using System.Collections.Generic;
	using Ufida.T.ST.Interface;
	using System.Linq;
	using Ufida.T.SM.CommonInterface;
	using Ufida.T.EAP.CommonDTO;
	using System.Text;
	using Ufida.T.SCM.Base;
	using Ufida.T.EAP.Domains;
	using Ufida.T.BAP.BusinessApplication.Voucher;
	using Ufida.T.SM;
	using Ufida.T.SM.Voucher;
	using Ufida.T.SM.Help;
	using Ufida.T.BAP.BusinessApplication.Publication;
	using Ufida.T.EAP.Privilege.Interface;
	using Ufida.T.SM.VoucherSetting.DTO;
	using Ufida.T.EAP.DataPortal.QueryMerge.DTO;
	using Ufida.T.BAP.BusinessApplication;
	using Ufida.T.BAP.Base;
	using Ufida.T.STIC.Components.Entities;
	using Ufida.T.BAP.BusinessApplication.Voucher.DTO;
	using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
	using Ufida.T.EAP.DefaultValues;
	using Ufida.T.EAP.VoucherExt.Interface;
	using Ufida.T.EAP.DefaultValues.DTO;
	using Ufida.T.EAP.VouchersR17.Domain.Dtos;
	using Ufida.T.EAP.VouchersR17.Interface;
	using Ufida.T.PU.Interface;
	using Ufida.T.EAP.VouchersR17.Dto;
	using Ufida.T.UA.BP;
	using Ufida.T.EAP.Security;
	using Ufida.T.PU.Dto;
	using Ufida.T.EAP.Privilege.DTO;
	using Ufida.T.BAP.BusinessApplication.BE;
	using Ufida.T.EAP.CommonBP.Util;
	using Ufida.T.PBC.DTO;
	using Ufida.T.BAP.BusinessApplication.BusinessNodeTree.DTO;
	using Ufida.T.UA;
	using Ufida.T.PRT.Interface;
	using Ufida.T.DI.DTO;

	public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
	{
		/// <summary>
		/// dto is the edited order and oldDTO the stored one. Only detail rows marked Modified that
		/// have a stored row with the same ID and a different date-only finish text are handled.
		/// dto and its rows are changed in place and saved before any stock call.
		/// </summary>
		private void ManualFinish(ManufactureOrderDTO dto, ManufactureOrderDTO oldDTO)
		{
			StringBuilder sbr = new StringBuilder();
			var enumService = ServiceFactory.getService<IEnumService>();
			// The "01" and "00" items of MPFinishStateEnumType are applied below: the first when a
			// row has a finish date, the second when the date is cleared.
			EnumItem isFinish = enumService.getEnumValue("MPFinishStateEnumType", "01");
			EnumItem noFinish = enumService.getEnumValue("MPFinishStateEnumType", "00");
			// Two head-only copies collect just the rows to close and the rows to reopen, so each
			// stock call receives only the affected rows.
			var forFinish = dto.CloneHead() as ManufactureOrderDTO;
			var forUnfinish = dto.CloneHead() as ManufactureOrderDTO;

			foreach (ManufactureOrderDetailDTO detailDto in dto.ManufactureOrderDetails)
			{
				// New, deleted and unchanged rows are skipped, so manual finish only reacts to
				// edits of existing rows.
				if (detailDto.Status != DTOStatus.Modified) continue;

				//查找生产订单表体原始记录
				ManufactureOrderDetailDTO oldDetailDto = null;
				foreach (var tempOldDetailDto in oldDTO.ManufactureOrderDetails)
				{
					// IDs are compared by their ToString text.
					if (tempOldDetailDto.ID.ToString() != detailDto.ID.ToString()) continue;

					oldDetailDto = tempOldDetailDto;

					break;
				}

				//比较新旧表体的完工日期，如完工日期发生变化，则对其进行处理
				if (oldDetailDto == null || this.GetFinishDateString(detailDto.FinishDate) == this.GetFinishDateString(oldDetailDto.FinishDate))
				{
					// Reached when no stored row has this ID, or when both dates give the same
					// date-only text, so a change of time of day alone is ignored.
					continue;
				}

				// DateTime.MinValue stands for no finish date. Going from no date to a date is a
				// finish, and going from a date to none is a reopen. A date moved on a row not yet
				// manually finished is also a finish. A date moved on a row already manually
				// finished joins neither list, but its flags and log entry are still updated
				// below.
				if (detailDto.FinishDate != DateTime.MinValue && oldDetailDto.FinishDate == DateTime.MinValue)
				{
					// Material rows are added one by one to the row returned by CloneOnlySelf, so
					// the stock call receives them together with the row.
					var tempDetail = detailDto.CloneOnlySelf() as ManufactureOrderDetailDTO;

					foreach (var oMaterialDto in detailDto.ManufactureOrderMaterialDetails)
					{
						tempDetail.ManufactureOrderMaterialDetails.Add(oMaterialDto.CloneOnlySelf() as ManufactureOrderMaterialDetailDTO);
					}

					forFinish.ManufactureOrderDetails.Add(tempDetail);
				}
				else if (detailDto.FinishDate == DateTime.MinValue && oldDetailDto.FinishDate != DateTime.MinValue)
				{
					// Reopening can be refused here: CheckCondition may throw BusinessException
					// with MP_UnfinishFailed before anything is saved.
					this.CheckCondition(dto, "MP_UnfinishFailed");
					var tempDetail = detailDto.CloneOnlySelf() as ManufactureOrderDetailDTO;

					foreach (var oMaterialDto in detailDto.ManufactureOrderMaterialDetails)
					{
						tempDetail.ManufactureOrderMaterialDetails.Add(oMaterialDto.CloneOnlySelf() as ManufactureOrderMaterialDetailDTO);
					}

					forUnfinish.ManufactureOrderDetails.Add(tempDetail);
				}
				else if (detailDto.FinishDate != DateTime.MinValue && oldDetailDto.FinishDate != DateTime.MinValue && !oldDetailDto.IsManualFinish)
				{
					// A finish date moved on a row that was finished but not manually is treated
					// as a new manual finish.
					var tempDetail = detailDto.CloneOnlySelf() as ManufactureOrderDetailDTO;

					foreach (var oMaterialDto in detailDto.ManufactureOrderMaterialDetails)
					{
						tempDetail.ManufactureOrderMaterialDetails.Add(oMaterialDto.CloneOnlySelf() as ManufactureOrderMaterialDetailDTO);
					}

					forFinish.ManufactureOrderDetails.Add(tempDetail);
				}

				dto.Status = DTOStatus.Modified;
				// Any set date marks the row finished and manual; a cleared date resets both
				// flags.
				if (detailDto.FinishDate != DateTime.MinValue)
				{
					detailDto.FinishState = isFinish;
					detailDto.IsManualFinish = true;
				}
				else
				{
					detailDto.FinishState = noFinish;
					detailDto.IsManualFinish = false;
				}

				// One log fragment per changed row. The row number is Code plus one, so Code "0"
				// is logged as row 1. int.Parse throws if Code is not numeric. A missing date
				// prints as 空.
				string text = "第{0}行存货编码为{1}的完工日期从{2}变成了{3};";
				sbr.Append(string.Format( 
					text,
					new object[] {
								int.Parse(detailDto.Code) + 1
								,detailDto.Inventory.Code
								,GetFinishDateString(oldDetailDto.FinishDate)
								,GetFinishDateString(detailDto.FinishDate)
							}
					)
					);
			}

			// 更新生产订单主表中的完工属性
			this.UpdateFinishedProperty(dto);

			// 基础保存完工状态（子）
			NewDTOPersister persister = new NewDTOPersister();
			// Finish states and flags are saved before the stock service is called.
			persister.SaveMultilayer(dto);

			//for 手工完工 更新即时库存
			if (forFinish.ManufactureOrderDetails.Count > 0)
			{
				ICurrentStockContext currentOperation = ServiceFactory.getService<ICurrentStockContext>();
				// 完工时， 领用（领用类型） 和 退货（冲减类型）
				dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess); // 不经过审核的单据，审核才会默认成功
				forFinish.SetFieldValue("IsManualFinish", true); //手工完工动作类型 传参
				// Close receives only the rows newly finished in this call.
				currentOperation.Close(forFinish);
			}
			if (forUnfinish.ManufactureOrderDetails.Count > 0)
			{
				ICurrentStockContext currentOperation = ServiceFactory.getService<ICurrentStockContext>();
				dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess); // 不经过审核的单据，审核才会默认成功
				forUnfinish.SetFieldValue("IsManualFinish", true); //手工完工动作类型 传参

				// Open receives only the rows whose finish date was cleared.
				currentOperation.Open(forUnfinish);


			}
			//MP05手工完工 记录日志
			IOperationLogService bardService = ServiceFactory.getService<IOperationLogService>();

			// Written on every call, even when no row changed and the operation text is empty.
			bardService.AddLogInf(BringType.ToMP,//单据类型

							 "MP",//单据大类

							 "MP05",//单据小类

							 "手工完工",//说明

							 Status.OperationSuccess,//状态

							 dto.Code,//单据编号

							 sbr.ToString(),//具体操作

							 dto.VoucherDate);//单据日期
		}

		/// <summary>
		/// Returns 空 for MinValue and the date-only text otherwise. ManualFinish uses it both to
		/// detect a change and to show the dates in the log.
		/// </summary>
		private string GetFinishDateString(DateTime finishDate)
		{
			var ret = "空";

			if (finishDate != DateTime.MinValue)
			{
				ret = TPDateTime.ToString(finishDate, TPDateTime.ToStringStyle.DateOnly);
			}

			return ret;
		}

		private void DeleteMipSourceIds(ManufactureOrderDTO dto, string operationType)
		{
		}

		/// <summary>
		/// V11无法处理明细行删除操作状态，这里补充明细的删除状态
		/// 如果在MIP中来源过的明细删除，需要进一步处理原始的派工单
		/// </summary>
		private void SetDetailStatusForMip(ManufactureOrderDTO oldTempDTO, ManufactureOrderDTO newTempDTO)
		{
			// First pass: a new-side row carrying MipSourceIds whose ID has no match among the old
			// rows is marked New.
			foreach (var newDetailDTO in newTempDTO.ManufactureOrderDetails)
			{
				if (!string.IsNullOrEmpty(newDetailDTO.MipSourceIds))
				{
					bool foundInOld = false;
					foreach (var oldDetailDTO in oldTempDTO.ManufactureOrderDetails)
					{
						if (oldDetailDTO.ID.ToString() == newDetailDTO.ID.ToString())
						{
							foundInOld = true;
							break;
						}
					}

					if (!foundInOld)
					{
						newDetailDTO.Status = DTOStatus.New;
					}
				}
			}
			// Second pass: an old row carrying MipSourceIds with no match among the new rows is
			// cloned into a side list.
			var oldMipDetails = new List<ManufactureOrderDetailDTO>();
			foreach (var oldDetailDTO in oldTempDTO.ManufactureOrderDetails)
			{
				if (!string.IsNullOrEmpty(oldDetailDTO.MipSourceIds))
				{
					bool foundInNew = false;
					foreach (var newDetailDTO in newTempDTO.ManufactureOrderDetails)
					{
						if (oldDetailDTO.ID.ToString() == newDetailDTO.ID.ToString())
						{
							foundInNew = true;
							break;
						}
					}

					if (!foundInNew)
					{
						var oldDetailDTOClone = oldDetailDTO.Clone() as ManufactureOrderDetailDTO;
						oldMipDetails.Add(oldDetailDTOClone);
					}
				}
			}

			// The clones are appended only after the scan, because the scan iterates newTempDTO's
			// rows. Each appended clone is marked Deleted.
			foreach (var tempOldDTO in oldMipDetails)
			{
				tempOldDTO.Status = DTOStatus.Deleted;
				newTempDTO.ManufactureOrderDetails.Add(tempOldDTO);
			}
		}

		/// <summary>
		/// 根据假设 手工完工的表体行不需要更新库存
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		private ManufactureOrderDTO CloneDTOWithoutManualFinish(ManufactureOrderDTO dto)
		{
			// The original row objects are added, not copies, so later edits to them show in both
			// DTOs.
			var ret = dto.CloneHead() as ManufactureOrderDTO;

			foreach (ManufactureOrderDetailDTO detailDto in dto.ManufactureOrderDetails)
			{
				if (!detailDto.IsManualFinish)
				{
					ret.ManufactureOrderDetails.Add(detailDto);
				}
			}

			return ret;
		}

		/// <summary>
		/// 方案参数个数提醒
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private ForcastWarningResult ManuProcessRateWarning(ForcastWarningQuery c)
		{
			ForcastWarningResult warningResult = new ForcastWarningResult();

			// Returns an empty result, with HasRecord unset, when the option value is "0".
			if (MPOption.GetProperty("MP", "ManuProcessRateWarning").Value == "0") return warningResult;

			// Only count mode runs the query; otherwise the empty result is returned.
			if (c.OnlyGetRecordCount)
			{
				var count = this.GetMP_ManuProcessRateWarning(c);

				if (count > 0)
				{
					warningResult.HasRecord = true;
					warningResult.RecordCount = count;
				}
			}

			return warningResult;
		}

		/// <summary>
		/// 获取加工报工异常工序 执行方案参数个数
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private int GetMP_ManuProcessRateWarning(ForcastWarningQuery c)
		{
			List<string> conditions = new List<string>();
			var bizDate = BusinessContext.Current.UserInfo.LoginDate;
			// Month bounds from the login date. On day 15 of a 30-day month: AddDays(1-15) gives
			// day 1, AddMonths(1) gives day 1 of the next month, and AddDays(-1) gives day 30.
			DateTime currentMonthStartDate = new DateTime(bizDate.Year, bizDate.Month, 1);
			//获取本月最后一天
			DateTime currentMonthEndDate = bizDate.AddDays(1 - bizDate.Day);
			currentMonthEndDate = currentMonthEndDate.AddMonths(1);
			currentMonthEndDate = currentMonthEndDate.AddDays(-1);

			//本月(时间弄到天, 开始时间：2015年1月1日 00:00:00 结束时间：2015年1月31日 23:59:59)
			var timeAreaSql = string.Format($" ManufactureReport.VoucherDate>={TPDateTime.ToSQL(currentMonthStartDate, TPDateTime.ToSQLStyle.FirstSecondOfDay)} AND ManufactureReport.VoucherDate<={TPDateTime.ToSQL(currentMonthEndDate, TPDateTime.ToSQLStyle.LastSecondOfDay)} ");
			// The bounds are widened to the first and last second of their days through the
			// TPDateTime.ToSQL styles.
			conditions.Add(timeAreaSql);

			//标准合格率大于0
			conditions.Add($" ISNULL(AA_Process.standardQualificationrate, 0) > 0");

			//权限部分
			var rowAuthProject = MPAuthHelper.GetRowAuthByArchiveName("ProjectDTO");  //按项目
			// Each row-permission filter adds clauses only when one is returned. Project,
			// department and person clauses still admit rows whose column is null.
			if (rowAuthProject != null)
			{
				conditions.Add($" (ManufactureReport_b.idproject is null or ManufactureReport_b.idproject in ({rowAuthProject}))");
			}
			var rowAuthDepartment = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO"); //按部门
			if (rowAuthDepartment != null)
			{
				conditions.Add($" (ManufactureReport.iddepartment is null or ManufactureReport.iddepartment in ({rowAuthDepartment}))");
				conditions.Add($" (ManufactureReport_b.IdWorkShop is null or ManufactureReport_b.IdWorkShop in ({rowAuthDepartment}))");
				conditions.Add($" (ManufactureReport_b.IdOutSourceDepartment is null or ManufactureReport_b.IdOutSourceDepartment in ({rowAuthDepartment}))");
			}
			var rowAuthPerson = MPAuthHelper.GetRowAuthByArchiveName("PersonDTO"); //按人员
			if (rowAuthPerson != null)
			{
				conditions.Add($" (ManufactureReport.idPerson is null or ManufactureReport.idPerson in ({rowAuthPerson}))");
				conditions.Add($" (ManufactureReport_b.IdPerson is null or ManufactureReport_b.IdPerson in ({rowAuthPerson}))");
				conditions.Add($" (ManufactureReport_b.IdOutSourcePerson is null or ManufactureReport_b.IdOutSourcePerson in ({rowAuthPerson}))");
			}

			// User and partner filters are checked with IsNullOrEmpty, so an empty filter adds
			// nothing.
			var rowAuthUser = MPAuthHelper.GetRowAuthByArchiveName("UserDTO"); //按操作员
			if (!string.IsNullOrEmpty(rowAuthUser))
			{
				conditions.Add($"  (ManufactureReport.MakerId is null or ManufactureReport.MakerId in ({rowAuthUser}))");
			}
			var rowAuthInventory = MPAuthHelper.GetRowAuthByArchiveName("InventoryDTO"); //按存货
			if (rowAuthInventory != null)
			{
				// Unlike the others, this clause has no null allowance, so it keeps only rows
				// whose inventory is in the permitted list.
				conditions.Add($" ManufactureReport_b.idinventory in ({rowAuthInventory})");
			}
			var rowAuthPartner = MPAuthHelper.GetRowAuthByArchiveName("PartnerDTO"); //按委外商
			if (!string.IsNullOrEmpty(rowAuthPartner))
			{
				conditions.Add($" (ManufactureReport_b.IdPartner is null or ManufactureReport_b.IdPartner in ({rowAuthPartner}))");
			}


			// There are always at least two conditions, so the WHERE clause is never empty.
			var filterStr = string.Join(" AND ", conditions.ToArray());
			//消息部分
			if (c.IsMessagePattern)
			{
				// In message mode, the message search plan's WHERE text is ANDed on when it is not
				// empty.
				if (c.SearchPlanInfoForMessage != null)
				{
					var service = ServiceFactory.getService<ISearchService>();
					var messageFilter = service.GetSearchPlanSQLWhere(c.SearchPlanInfoForMessage);
					if (!string.IsNullOrEmpty(messageFilter))
					{
						filterStr += $" and {messageFilter}";
					}
				}
			}

			string sql = string.Empty;


			// Report rows are grouped by inventory and process. A group counts when the standard
			// rate minus the qualified ratio, Quantity / (Quantity + UnQualifiedQuantity) rounded
			// to 4 places, is positive. For example, 90 qualified and 10 unqualified give 0.9, and
			// a standard of 0.95 leaves 0.05, so the group counts. With a zero total, the test
			// becomes standard minus 1. The outer query counts the qualifying groups.
			sql = $@"  SELECT COUNT(AA_Process_Code) as count FROM (
                        SELECT AA_Process.code as AA_Process_Code   
                        FROM MP_ManufactureReport_b AS ManufactureReport_b
                        LEFT JOIN AA_Inventory AS Inventory ON ManufactureReport_b.IdInventory = Inventory.id
                        LEFT JOIN AA_Process AS AA_Process ON AA_Process.id = ManufactureReport_b.IdProcess
                        LEFT JOIN MP_ManufactureReport AS ManufactureReport ON ManufactureReport.ID = ManufactureReport_b.IdManufactureReportDTO
                        WHERE {filterStr}
                        GROUP BY Inventory.id,Inventory.code,Inventory.name,AA_Process.id,AA_Process.code,AA_Process.name
                        HAVING (CASE WHEN (SUM(ManufactureReport_b.Quantity)+SUM(ISNULL(ManufactureReport_b.UnQualifiedQuantity, 0)))=0 THEN MIN(AA_Process.standardQualificationrate)-1 
                        ELSE MIN(AA_Process.standardQualificationrate)-ROUND(SUM(ManufactureReport_b.Quantity)/(SUM(ManufactureReport_b.Quantity)+SUM(ISNULL(ManufactureReport_b.UnQualifiedQuantity, 0))),4) END)>0 
                        ) as tmp ";


			var dt = DBSessionFactory.getDBSession().findTable(sql).DataTable;
			// COUNT without GROUP BY in the outer query always yields exactly one row.
			int count = Convert.ToInt32(dt.Rows[0][0]);

			return count;
		}

		/// <summary>
		/// 报工更新字段
		/// </summary>
		/// <param name="dtos"></param>
		/// <param name="fieldNames"></param>
		/// <returns></returns>
		public int UpdateProcessDetailDtos(List<ManufactureOrderProcessDetailDTO> dtos, List<string> fieldNames)
		{
			// Builds one UPDATE per DTO that sets the listed fields as SQL literals, keyed by the
			// row ID. Statements are sent in batches. Because the index is checked before it is
			// incremented, the first batch runs after 4002 statements and later batches after
			// 4001. The remainder is sent at the end.
			var sqlSb = new StringBuilder();
			var sql = "Update MP_ManufactureOrder_Process set {fieldName} where ID ={ID}";
			int index = 0;
			int iCount = 0;
			foreach (var dto in dtos)
			{
				var strFieldValueArr = new List<string>();

				foreach (var fieldName in fieldNames)
				{
					var oValue = dto.GetFieldValue(fieldName);
					var columnName = QuoteColumnName(fieldName);

					if (oValue == null)
					{
						strFieldValueArr.Add(string.Format("{0} ={1}", columnName, "null"));
						continue;
					}

					// The value kind is picked from its lower-cased full type name. Strings are
					// tested first and quoted with ' doubled. Names containing decimal, int or
					// double are written raw; bool is written as 0 or 1. DateTime goes through
					// TPDateTime.ToSQL. Anything else is quoted like a string, and null becomes
					// SQL null.
					var typeTxt = oValue.GetType().FullName.ToLower();

					if (oValue is string)
					{
						strFieldValueArr.Add(string.Format("{0} ='{1}'", columnName, oValue.ToString().Replace("'", "''")));
					}
					else if (typeTxt.LastIndexOf("decimal") >= 0 || typeTxt.ToLower().LastIndexOf("int") >= 0 ||
							 typeTxt.ToLower().LastIndexOf("double") >= 0)
					{
						strFieldValueArr.Add(string.Format("{0} ={1}", columnName, oValue));
					}
					else if (typeTxt.ToLower().LastIndexOf("bool") >= 0)
					{
						strFieldValueArr.Add(string.Format("{0} ={1}", columnName, Convert.ToInt16(oValue)));
					}
					else if (typeTxt.LastIndexOf("datetime") >= 0)
					{
						strFieldValueArr.Add(string.Format("{0} ={1}", columnName, TPDateTime.ToSQL(Convert.ToDateTime(oValue))));
					}
					else
					{
						strFieldValueArr.Add(string.Format("{0} ='{1}'", columnName, oValue.ToString().Replace("'", "''")));
					}
				}

				// The SET list is joined with commas and substituted into the template along with
				// the ID.
				sqlSb.AppendLine(sql.Replace("{fieldName}", string.Join(",", strFieldValueArr).Trim(',')).Replace("{ID}", Convert.ToString(dto.ID)));

				if (index > 4000 && !string.IsNullOrWhiteSpace(Convert.ToString(sqlSb).Trim()))
				{
					iCount += DBSessionFactory.getDBSession().executeNonQuery(sqlSb.ToString());
					sqlSb = new StringBuilder();
					index = 0;
				}

				index++;
			}

			if (!string.IsNullOrWhiteSpace(Convert.ToString(sqlSb).Trim()))
			{
				iCount += DBSessionFactory.getDBSession().executeNonQuery(sqlSb.ToString());
			}

			return 0;
		}

		private static string QuoteColumnName(string name)
		{
			// Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b].
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// 更新生产订单主表中的质检（生产）状态
		/// </summary>
		/// <param name="ids"></param>
		private void SetDtoQualityInspectionState(IList<string> ids)
		{
			// A null or empty list does nothing.
			if (ids == null || ids.Count < 1) return;

			// The "01" item of QualityInspectionState supplies the Id written when detail rows
			// disagree with the header.
			var enumQuality = ServiceFactory.getService<IEnumService>().getEnumValue("QualityInspectionState", "01"); //质检（生产）状态枚举
																																							 //--按子表中的质检（生产）状态更新主表
			var sql2 = @"UPDATE head SET QualityInspectionState = (SELECT top 1 QualityInspectionState FROM MP_ManufactureOrder_b 
                                                                                                    WHERE idManufactureOrderDTO=head.ID and IsNeedQualityInspection =1)
                           FROM  MP_ManufactureOrder head
                          WHERE head.id={0}

                        IF EXISTS (SELECT DISTINCT idManufactureOrderDTO FROM MP_ManufactureOrder_b detail
                                                                       JOIN dbo.MP_ManufactureOrder head
                                                                         ON head.id = detail.idManufactureOrderDTO
                                                                        AND head.QualityInspectionState != detail.QualityInspectionState
                                                                        AND detail.IsNeedQualityInspection =1
                                                                      WHERE head.ID={0}
                        )
                        BEGIN
                            UPDATE MP_ManufactureOrder SET QualityInspectionState='{1}' WHERE id ={0} 
                        END";

			// Runs the two-step script once per non-empty id. First the header takes the state of
			// any one detail row that needs inspection, or NULL if none does. Then, if any such
			// row still differs from the header, the header is set to the enum Id.
			foreach (var orderid in ids)
			{
				if (!string.IsNullOrEmpty(orderid))
					DBSessionFactory.getDBSession().executeNonQuery(string.Format(sql2, orderid, enumQuality.Id));
			}

		}

		/// <summary>
		/// 表体行的默认是0
		/// 按行号顺序递增增加
		/// </summary>
		/// <param name="detailDTO"></param>
		/// <returns></returns>
		private int GetRowNo(SCMVoucherDetailBaseDTO detailDTO)
		{
			// 表体行的默认是0 按行号顺序递增增加
			int rowNo = 0;
			// TryParse leaves 0 on failure, so Code "5" gives 6 and a non-numeric or missing Code
			// gives 1.
			int.TryParse(detailDTO.Code, out rowNo);
			rowNo++;

			return rowNo;
		}

		/// <summary>
		/// 是否是替代料
		/// </summary>
		/// <param name="materialDetail"></param>
		/// <returns></returns>
		private bool IsSubstitute(ManufactureOrderMaterialDetailDTO materialDetail)
		{
			// A null SubstituteType always yields false; otherwise only its Id is compared with a
			// fixed value.
			if (materialDetail.SubstituteType != null && materialDetail.SubstituteType.Id == "57520")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 是否是主料
		/// </summary>
		/// <param name="materialDetail"></param>
		/// <returns></returns>
		private bool IsMain(ManufactureOrderMaterialDetailDTO materialDetail)
		{
			// Same test as IsSubstitute, against a different fixed Id.
			if (materialDetail.SubstituteType != null && materialDetail.SubstituteType.Id == "57519")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 是否全部是投料或者附加料
		/// </summary>
		/// <param name="idManufactureOrderDetailDTO"></param>
		/// <returns></returns>
		public bool IsAllInvertedMaterialOrAdditionalMaterial(object idManufactureOrderDetailDTO)
		{
			// Counts material rows of the detail that are flagged neither inverted nor additional.
			// A count of zero returns true, including when the detail has no material rows at all.
			string sql = @"SELECT COUNT(1) Count1 FROM dbo.MP_ManufactureOrder_Material
                            WHERE idManufactureOrderDetailDTO = {0}
                            AND isInvertedMaterial = 0 AND isAdditionalMaterial = 0";

			int count = Convert.ToInt32(DBSessionFactory.getDBSession().executeScalar(string.Format(sql, idManufactureOrderDetailDTO), false));
			if (count <= 0)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Does nothing unless the SmartWorkshop option is on. Otherwise it throws errorCode when
        /// the order is referenced in MP_ManufactureReportSelected under the MP05 voucher type.
        /// </summary>
        private void CheckCondition(ManufactureOrderDTO dto, string errorCode)
        {
            //判断是否开启智能车间，如开启则不允许反完工
            if (!SCMOption.GetBoolAccValue("SM", "SmartWorkshop"))
                return;

            //取派工单对应的来源单据类型是否为“完工报工”
            var mpComm = ServiceFactory.getService<IMPComm>();
            VoucherTypeDTO vt = mpComm.GetVoucherTypeExt("MP05");
            // The query keeps the order only when no such selection row exists. An empty result
            // therefore means a selection exists, and that leads to the throw.
            bool existReport = base.FindList("", @"1 = 1 AND ManufactureOrderDTO.ID = " + dto.ID + @" AND NOT EXISTS (SELECT 1 FROM MP_ManufactureReportSelected WHERE IDVoucher = " + vt.ID + @" AND IDValue = " + dto.ID + ")").Count < 1;
            if (existReport)
            {
                throw new BusinessException(errorCode);
            }
        }
    }
}
