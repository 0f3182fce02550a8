/*
 * Fills in team-member rows on manufacture report details and checks a whole manufacture report
 * before it is saved. The two helpers rewrite a detail's ManufactureReportTeamDetails list. One
 * appends a row for the detail's own person. The other makes the list hold a single active row for
 * an outsourced person. CheckManufactureReportDetails walks every non-deleted detail and records
 * its 1-based row number in one list per rule, and in the multi-member case it also changes
 * team-row statuses. After the loop it throws a BusinessException for the first non-empty list in
 * a fixed order, so only one rule is reported per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.MP.BP {
   public partial class ManufactureReportBP:BusinessVoucherBpBase<ManufactureReport, ManufactureReportDTO> {

       #region
        /// <summary>
        /// Appends one New team row that copies the detail's Person, IdPerson and LabourTime,
        /// creating the list first if it is null. The distribution rate is 1 on both branches. The
        /// only difference is that a detail flagged IsDistributionByQuantity has that flag turned
        /// off, so the later by-quantity sum checks no longer apply to it.
        /// </summary>
        private void SetManufactureReportTeamDetailDTO(ManufactureReportDetailDTO manufactureReportDetailDTO) {
            decimal rate = 1;
            // Without this, the Add at the end would fail on a detail that has no team list yet.
            if (manufactureReportDetailDTO.ManufactureReportTeamDetails == null)
            {
                manufactureReportDetailDTO.ManufactureReportTeamDetails = new List<ManufactureReportTeamDetailDTO>();
            }
            ManufactureReportTeamDetailDTO manufacturereportteamdetailDTO = new ManufactureReportTeamDetailDTO();
            manufacturereportteamdetailDTO.Status = DTOStatus.New;
            manufacturereportteamdetailDTO.Person = manufactureReportDetailDTO.Person;
            manufacturereportteamdetailDTO.IdPerson = manufactureReportDetailDTO.IdPerson;
            // The flag is cleared on the detail itself, not on the new row, so the caller's DTO is
            // changed as a side effect.
            if (manufactureReportDetailDTO.IsDistributionByQuantity) {
                manufactureReportDetailDTO.IsDistributionByQuantity = false;
                manufacturereportteamdetailDTO.DistributionRate = 1;
            } else {
                manufacturereportteamdetailDTO.DistributionRate = rate;
            }
            manufacturereportteamdetailDTO.LabourTime = manufactureReportDetailDTO.LabourTime;
            manufactureReportDetailDTO.ManufactureReportTeamDetails.Add(manufacturereportteamdetailDTO);
        }
        /// <summary>
        /// With an outsourced person set, the team list ends with exactly one non-deleted row,
        /// holding that person, the detail's quantities, its sub-unit settings and a rate of 1.
        /// Without one, every existing row is marked Deleted and nothing is added.
        /// </summary>
        private void SetManufactureReportTeamDetailDTOForOutSourcePerson(ManufactureReportDetailDTO manufactureReportDetailDTO) {
            decimal rate = 1;
            if (manufactureReportDetailDTO.IdOutSourcePerson != null) {
                ManufactureReportTeamDetailDTO manufacturereportteamdetailDTO = new ManufactureReportTeamDetailDTO();
                manufacturereportteamdetailDTO.Status = DTOStatus.New;
                if (manufactureReportDetailDTO.ManufactureReportTeamDetails == null) {
                    manufactureReportDetailDTO.ManufactureReportTeamDetails = new List<ManufactureReportTeamDetailDTO>();
                } else {
                    // All rows are marked Deleted first, then row 0 is reused. Example: three
                    // existing rows end as row 0 Modified with the new values, and rows 1 and 2
                    // Deleted.
                    if (manufactureReportDetailDTO.ManufactureReportTeamDetails.Count >0) {
                        for (int i = 0; i < manufactureReportDetailDTO.ManufactureReportTeamDetails.Count; i++) {
                            manufactureReportDetailDTO.ManufactureReportTeamDetails[i].Status = DTOStatus.Deleted;    
                        }
                        manufacturereportteamdetailDTO = manufactureReportDetailDTO.ManufactureReportTeamDetails[0];
                        manufacturereportteamdetailDTO.Status = DTOStatus.Modified;
                    }
                
                }
                manufacturereportteamdetailDTO.Person = manufactureReportDetailDTO.OutSourcePerson;
                manufacturereportteamdetailDTO.IdPerson = manufactureReportDetailDTO.IdOutSourcePerson;
                manufacturereportteamdetailDTO.Quantity = manufactureReportDetailDTO.Quantity;
                manufacturereportteamdetailDTO.UnQualifiedQuantity = manufactureReportDetailDTO.UnQualifiedQuantity;
                manufacturereportteamdetailDTO.ProcessSubUnitQuantity = manufactureReportDetailDTO.ProcessSubUnitQuantity;
                manufacturereportteamdetailDTO.ProcessSubUnitUnQualifiedQuantity = manufactureReportDetailDTO.ProcessSubUnitUnQualifiedQuantity;
                manufacturereportteamdetailDTO.IsUseProcessSubUnit = manufactureReportDetailDTO.IsUseProcessSubUnit;
                manufacturereportteamdetailDTO.ProcessSubUnitExchangeRate = manufactureReportDetailDTO.ProcessSubUnitExchangeRate;
                manufacturereportteamdetailDTO.DistributionRate = rate;
                // Only a freshly built row is appended. A reused row is already in the list, and
                // adding it again would duplicate it.
                if (manufacturereportteamdetailDTO.Status == DTOStatus.New) {
                    manufactureReportDetailDTO.ManufactureReportTeamDetails.Add(manufacturereportteamdetailDTO);
                }
                // A reused row with no ID has never been stored, so it goes back to New rather
                // than Modified. This comes after the append check, so the row is not added a
                // second time.
                if (manufacturereportteamdetailDTO.ID == null) {
                    manufacturereportteamdetailDTO.Status = DTOStatus.New;
                }
            } else {
                // A missing team list leaves nothing to mark here.
                if (manufactureReportDetailDTO.ManufactureReportTeamDetails != null && manufactureReportDetailDTO.ManufactureReportTeamDetails.Count > 0) {
                    for (int i = 0; i < manufactureReportDetailDTO.ManufactureReportTeamDetails.Count; i++) {
                        manufactureReportDetailDTO.ManufactureReportTeamDetails[i].Status = DTOStatus.Deleted;
                    }
                }
            }
        }
        #endregion



//---------------自定义方法----用于数据检查--------------------------

        private void CheckManufactureReportDetails(ManufactureReportDTO dto) {
            // The value every team's distribution rates must add up to in the rate-sum check
            // below.
            decimal rate = 1;

            // Each list holds row numbers, as strings, that broke one rule. Rows are gathered
            // across the whole document so that one exception can name all offending rows for that
            // rule.
            IList<string> detailQuantityList = new List<string>();
            IList<string> qualifiedQuantityList = new List<string>();
            IList<string> processSubUnitQuantityList = new List<string>();
            IList<string> unQualifiedQuantityList = new List<string>();
            IList<string> unQualifiedQuantityControlList = new List<string>();
            IList<string> labourTimeList = new List<string>();
            IList<string> hourWageLabourTimeList = new List<string>();
            IList<string> processStartDateList = new List<string>();
            IList<string> processFinishDateList = new List<string>();
            IList<string> startDateFinishDateList = new List<string>();
            IList<string> labourTimeStandardList = new List<string>();
            IList<string> personList = new List<string>();
            IList<string> singlePersonList = new List<string>();
            IList<string> teamPersonList = new List<string>();
            IList<string> teamPersonDistributionRateList = new List<string>();
            IList<string> teamPersonDistributionByQuantityList = new List<string>();
            IList<string> outSourcePartnerList = new List<string>();
            IList<string> outSourcePriceList = new List<string>();
            IList<string> outSourceMultiCurrencyPriceList = new List<string>();
            IList<string> voucherDateList = new List<string>();
            IList<string> pieceworkBasisList = new List<string>();
            IList<string> multiInspectionReturnReasonList = new List<string>();
            IList<string> multiScrapReasonList = new List<string>();
            // Passed into CheckProductionProcessOption. If it holds any entries after the loop,
            // they become a single combined message keyed by row number.
            Dictionary<string, string> dicProductionProcess = new Dictionary<string, string>();

            // Incremented only at the end of the loop body, after the Deleted skip. Row numbers
            // therefore count non-deleted details only. Example: with details [Deleted, A, B], A
            // is row 1 and B is row 2.
            int rowIndex = 1;
            EnumItem hourWage = SCMEnum.GetEnumValue("SalaryType", "HourWage");
            EnumItem pieceworkWage = SCMEnum.GetEnumValue("SalaryType", "PieceRateWage");

            // The options are read once, before the loop, and then applied to every row.
            bool allowProductionProcessEnable = SCMOption.IsQMEnable && (SCMOption.GetBoolAccValue("QM", "ProductionProcess"));
            bool isFirstItemInspection = SCMOption.GetBoolAccValue("QM", "IsFirstItemInspection");
            bool isProcessInspection = SCMOption.GetBoolAccValue("QM", "IsProcessInspection");
            string unQualifyQuantityControlMode = SCMOption.GetAccValue("MP", "MPReportUnQualifiedQuantityControlMode");

            //质量溯源
            bool isQualityTrace = SCMOption.GetBoolAccValue("SM", "QT") && SCMOption.GetBoolAccValue("SYS", "QTDimensionEquipment");
            IList<string> qualityTraceEquipmentList = new List<string>();
            // Business types PO01 and PO03 drive the equipment-trace check. The same pair later
            // decides whether team members are required.
            bool isOutSource = (dto.BusinessType.Code == "PO01" || dto.BusinessType.Code == "PO03");
            foreach (ManufactureReportDetailDTO entity in dto.ManufactureReportDetails) {
                if (entity.Status == DTOStatus.Deleted)
                {
                    continue;
                }
                //报工数量
                if (entity.Quantity.GetValueOrDefault() == 0) {
                    detailQuantityList.Add((rowIndex).ToString());
                }

                //质量溯源
                if (isOutSource && isQualityTrace && entity.IsTraceEquipment) {
                    // Equipment is required only when all three conditions hold: an outsourced
                    // type, tracing switched on, and the row marked IsTraceEquipment.
                    if (entity.IdEquipment == null || entity.IdEquipment == string.Empty) {
                        qualityTraceEquipmentList.Add((rowIndex).ToString());
                    }
                }

                //不同回退品质检就必须一致
                bool isEqualsCondition = entity.IsProcessNeedQualityInspection && !entity.IsFirstQualityInspection && !entity.IsProcessQualityInspection && entity.IsRovingInspection;
                //是否是外协入库报工
                bool IsOutPartnerPerson = (dto.BusinessType.Code == "PO03" || dto.BusinessType.Code == "PO04");
                // The qualified-plus-unqualified balance applies in four cases: no inspection is
                // needed, first-item inspection is Qualified, the business type is PO03 or PO04,
                // or isEqualsCondition holds. Example: Quantity 10, qualified 7, unqualified 2
                // gives 9, so the row is flagged.
                if ((!entity.IsProcessNeedQualityInspection || (entity.IsFirstQualityInspection && entity.FirstQualityInspectionState != null && entity.FirstQualityInspectionState.Id == SCMEnum.QMFirstQualityInspectionState.Qualified.Id)) || IsOutPartnerPerson || isEqualsCondition) {
                    if (entity.QualifiedQuantity.GetValueOrDefault() + entity.UnQualifiedQuantity.GetValueOrDefault() != entity.Quantity.GetValueOrDefault()) {
                        qualifiedQuantityList.Add((rowIndex).ToString());
                    }
                    // A row where both counts are zero goes into a separate list, so it can also
                    // fail the balance check above.
                    if (entity.QualifiedQuantity.GetValueOrDefault() + entity.UnQualifiedQuantity.GetValueOrDefault() == 0) {
                        unQualifiedQuantityList.Add((rowIndex).ToString());
                    }

                    // The sub-unit quantities are checked only for rows that use a process
                    // sub-unit, and only for being all zero.
                    if (entity.IsUseProcessSubUnit) {
                        if (entity.ProcessSubUnitQualifiedQuantity.GetValueOrDefault() + entity.ProcessSubUnitUnQualifiedQuantity.GetValueOrDefault() == 0) {
                            processSubUnitQuantityList.Add((rowIndex).ToString());
                        }
                    }
                }


                //若是 工序报工则检查不良品是否含在产品工序中
                if (dto.BusinessType.Code == "PO01" || dto.BusinessType.Code == "PO02") {
                    if (allowProductionProcessEnable) {
                        CheckProductionProcessOption(entity, isFirstItemInspection, isProcessInspection, rowIndex, dicProductionProcess);
                    }
                }

                //若管控严格控制则不良品数量 = 退回线外数量 + 报废数量

                if (unQualifyQuantityControlMode == "01") {
                    if (entity.UnQualifiedQuantity.GetValueOrDefault() != entity.InspectionReturnQuantity.GetValueOrDefault() + entity.ScrapQuantity.GetValueOrDefault()) {
                        unQualifiedQuantityControlList.Add((rowIndex).ToString());
                    }
                }
                //报工时间大于单据时间
                if (entity.ManufactureOrderDate > dto.VoucherDate) {
                    voucherDateList.Add((rowIndex).ToString());
                }


                // A null standard time is skipped. Only a value that is set and is zero or
                // negative is flagged.
                if (entity.StandardLabourTime != null)
                {
                    if (entity.StandardLabourTime <= 0)
                    {
                        labourTimeStandardList.Add((rowIndex).ToString());
                    }
                }





                //工效类型时时
                if (entity.SalaryType?.Id == (hourWage?.Id)) {
                    // Only rows whose salary type matches the HourWage enum item need labour time,
                    // and only a null value is flagged, not zero.
                    if (entity.LabourTime== null) {
                        hourWageLabourTimeList.Add((rowIndex).ToString());
                    }
                }

                //开始时间结束时间
                if (dto.VoucherDate > entity.FinishDate && entity.FinishDate.GetValueOrDefault()!=DateTime.MinValue) {
                    processFinishDateList.Add((rowIndex).ToString());
                }


                // Runs only when both dates are set. Blank or whitespace time text falls back to
                // the TypeDate style for the start and the TypeLastDate style for the finish.
                // Otherwise the date in TimeZoneFormat is joined with the trimmed time text and
                // parsed again.
                if (entity.FinishDate.GetValueOrDefault() != DateTime.MinValue && entity.StartDate.GetValueOrDefault() != DateTime.MinValue) {
                    DateTime startDate = entity.StartDate.GetValueOrDefault();
                    DateTime finishDate = entity.FinishDate.GetValueOrDefault();
                    string entityStartTime = entity.StartTime;
                    string entityFinishTime = entity.FinishTime;
                    if (!string.IsNullOrEmpty(entityStartTime)) {
                        entityStartTime = entityStartTime.Trim();
                    }
                    if (!string.IsNullOrEmpty(entityFinishTime)) {
                        entityFinishTime = entityFinishTime.Trim();
                    }
                    if (string.IsNullOrEmpty(entityStartTime)) {
                        startDate = TPDateTime.ToDateTime(TPDateTime.ToString(startDate, TPDateTime.ToStringStyle.TypeDate), TPDateTime.ToDateTimeStyle.beginOfDay);
                    } else {
                        startDate = TPDateTime.ToDateTime(TPDateTime.ToString(startDate, TPDateTime.ToStringStyle.TimeZoneFormat) + " " + entityStartTime, TPDateTime.ToDateTimeStyle.beginOfDay);
                    }
                    if (string.IsNullOrEmpty(entityFinishTime)) {
                        finishDate = TPDateTime.ToDateTime(TPDateTime.ToString(finishDate, TPDateTime.ToStringStyle.TypeLastDate), TPDateTime.ToDateTimeStyle.beginOfDay);
                    } else {
                        finishDate = TPDateTime.ToDateTime(TPDateTime.ToString(finishDate, TPDateTime.ToStringStyle.TimeZoneFormat) + " " +entityFinishTime, TPDateTime.ToDateTimeStyle.beginOfDay);
                    }
                    // The comparison uses the rebuilt date-times, so a same-day row with a start
                    // time later than its finish time is flagged.
                    if (startDate > finishDate) {
                        startDateFinishDateList.Add((rowIndex).ToString());
                    }
                }

                //组员信息
                if ((dto.BusinessType.Code == "PO01" || dto.BusinessType.Code == "PO03")
                    && (entity.ManufactureReportTeamDetails == null || (entity.ManufactureReportTeamDetails != null && entity.ManufactureReportTeamDetails.Count == 0))) {
                    personList.Add((rowIndex).ToString());
                } else {
                    // Other business types skip all team checks and instead need a partner.
                    if (dto.BusinessType.Code == "PO01" || dto.BusinessType.Code == "PO03") {
                        //若是工序报工则需要检查，按件计酬情况下必须有计件基础。
                        if (entity.SalaryType?.Id == pieceworkWage.Id) {
                            // Piecework rows must carry a piecework basis that has a non-empty
                            // Code.
                            if (entity.PieceworkBasis == null || String.IsNullOrEmpty(entity.PieceworkBasis.Code)) {
                                pieceworkBasisList.Add((rowIndex).ToString());
                            }
                        }
                        List<ManufactureReportTeamDetailDTO> manufacturereportTeamDetails = entity.ManufactureReportTeamDetails as List<ManufactureReportTeamDetailDTO>;
                        // Deleted team rows are dropped before counting, so a list made only of
                        // deleted rows still fails the person check.
                        manufacturereportTeamDetails = manufacturereportTeamDetails.FindAll(o => o.Status != DTOStatus.Deleted);
                        if (manufacturereportTeamDetails.Count < 1) {
                            personList.Add((rowIndex).ToString());
                        } else if (manufacturereportTeamDetails.Count == 1) {
                            // A single member must be the detail's own person. The comparison is
                            // done on ToString text.
                            if (manufacturereportTeamDetails[0].IdPerson.ToString() != entity.IdPerson.ToString()) {
                                singlePersonList.Add((rowIndex).ToString());
                            }
                        } else if (entity.IdPerson != null && manufacturereportTeamDetails.Count > 1) {
                            //将修改之前的主体设置为删除
                            ManufactureReportTeamDetailDTO personTeam = manufacturereportTeamDetails.Where(p => p.IdPerson.ToString() == entity.IdPerson.ToString() && p.Status == DTOStatus.New).FirstOrDefault();
                            if (personTeam != null) {
                                personTeam.SetDynamicFieldValue("saveteamperson", "true");
                                foreach (ManufactureReportTeamDetailDTO teamDetail in manufacturereportTeamDetails) {
                                    if (teamDetail.GetDynamicFieldValue("saveteamperson") == null || !(teamDetail.GetDynamicFieldValue("saveteamPerson").ToString() == "true")) {
                                        teamDetail.Status = DTOStatus.Deleted;
                                    }
                                }
                            }
                            // The list is filtered again so that the by-quantity sums below count
                            // only the rows left active.
                            manufacturereportTeamDetails = manufacturereportTeamDetails.FindAll(o => o.Status != DTOStatus.Deleted);
                        } else {
                            //当组员分配率必须加起来等于1，不等于则报错
                            decimal decimalSumRateAmount = 0;
                            // The running sum is nullable, so a member with a null
                            // DistributionRate turns the sum null. A null sum never equals 1, so
                            // that row is then flagged.
                            decimal? sumRateAmount = new decimal?(decimalSumRateAmount);
                            foreach (ManufactureReportTeamDetailDTO reportTeamDetail in manufacturereportTeamDetails) {
                                // This branch is reached only with several members and no person
                                // on the detail. Each member's name must be found in
                                // entity.TeamPerson, and a row is recorded at most once.
                                if (!entity.TeamPerson.Contains(reportTeamDetail.Person.Name)) {
                                    if (!teamPersonList.Contains((rowIndex).ToString())) {
                                        teamPersonList.Add((rowIndex).ToString());
                                    }
                                }
                                sumRateAmount = sumRateAmount + reportTeamDetail.DistributionRate;
                            }
                            // Rates are checked only when the row does not distribute by quantity.
                            // Example: 0.5 + 0.3 + 0.2 passes, while 0.5 + 0.4 = 0.9 is flagged.
                            if (!entity.IsDistributionByQuantity) {
                                if (sumRateAmount != rate) {
                                    teamPersonDistributionRateList.Add((rowIndex).ToString());
                                }
                            }

                        }
                        // The member totals for labour time, quantity and unqualified quantity
                        // must equal the detail's values. Sub-unit totals are also checked when
                        // IsUseProcessSubUnit is set. Example: member quantities 4 and 5 against a
                        // detail quantity of 10 are flagged.
                        if (entity.IsDistributionByQuantity && manufacturereportTeamDetails.Count > 0) {
                            decimal sumLabourDetail = manufacturereportTeamDetails.Sum(c => c.LabourTime.GetValueOrDefault());
                            decimal sumQuantityDetail = manufacturereportTeamDetails.Sum(c => c.Quantity.GetValueOrDefault());
                            decimal sumUnQuantityDetail = manufacturereportTeamDetails.Sum(c => c.UnQualifiedQuantity.GetValueOrDefault());
                            decimal sumProcessSubUnitQuantity = manufacturereportTeamDetails.Sum(c => c.ProcessSubUnitQuantity.GetValueOrDefault());
                            decimal sumProcessSubUnitUnQuantity = manufacturereportTeamDetails.Sum(c => c.ProcessSubUnitUnQualifiedQuantity.GetValueOrDefault());
                            if (sumLabourDetail != entity.LabourTime.GetValueOrDefault() || sumQuantityDetail != entity.Quantity.GetValueOrDefault()
                                || sumUnQuantityDetail != entity.UnQualifiedQuantity.GetValueOrDefault()
                                || (entity.IsUseProcessSubUnit && sumProcessSubUnitQuantity != entity.ProcessSubUnitQuantity.GetValueOrDefault())
                                || (entity.IsUseProcessSubUnit && sumProcessSubUnitUnQuantity != entity.ProcessSubUnitUnQualifiedQuantity.GetValueOrDefault())) {

                                teamPersonDistributionByQuantityList.Add((rowIndex).ToString());
                            }
                        }

                    } else if (entity.IdPartner == null) {
                        // A non-team business type with no partner ID is flagged.
                        outSourcePartnerList.Add((rowIndex).ToString());
                    }
                }

                //进行多不良数量判断
                if (entity.IsDistributionByQuantity) {
                    // If the value taken from the team rows is non-null, it must equal the
                    // detail's own reason text. If it is null, the detail's reason must be empty.
                    var reason = GetMultiUnqualifiedReasonFromTeamDetail(entity, "MultiInspectionReturnReason");
                    if (reason != null) {
                        if (!reason.Equals(entity.MultiInspectionReturnReason)) {
                            multiInspectionReturnReasonList.Add((rowIndex).ToString());
                        }
                    } else {
                        if (!String.IsNullOrEmpty(entity.MultiInspectionReturnReason)) {
                            multiInspectionReturnReasonList.Add((rowIndex).ToString());
                        }
                    }


                    reason = GetMultiUnqualifiedReasonFromTeamDetail(entity, "MultiScrapReason");
                    if (reason != null) {
                        if (!reason.Equals(entity.MultiScrapReason)) {
                            multiScrapReasonList.Add((rowIndex).ToString());
                        }
                    } else {
                        //若 当单据中组长中报工数量为0，则不良原因应同样为空
                        if (!String.IsNullOrEmpty(entity.MultiScrapReason)) {
                            multiScrapReasonList.Add((rowIndex).ToString());
                        }
                    }
                }
                // Reached only for non-deleted rows, which is why row numbers skip deleted
                // details.
                rowIndex++;
            }
            //质量溯源
            if (qualityTraceEquipmentList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportQualitytraceValidate",
                   string.Join(",", qualityTraceEquipmentList));
            }
            if (dicProductionProcess.Count > 0) {
                // Builds one message with a "<br />" after each row, so every failing row's text
                // appears in a single exception.
                string mess = string.Empty;
                foreach (var item in dicProductionProcess.Keys) {
                    mess += "第[" + item + "]行明细：" + dicProductionProcess[item] + "<br />";
                }
                throw new BusinessException("MP_ManufactureReportFirstQualityInspectionValidate", mess);
            }
            //检测单据中汇报数量当前行为0时的情况
            if (detailQuantityList.Count > 0) {
                // The BusinessException code is the first argument, and the comma-joined row
                // numbers, such as "1,3", are passed as the second.
                throw new BusinessException("MP_ManufactureReportReportQuantityValidate",
                    string.Join(",", detailQuantityList));
            }
            if (qualifiedQuantityList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportQuantityValidate",
                    string.Join(",", qualifiedQuantityList));
            }
            if (unQualifiedQuantityList.Count > 0) {
                throw new BusinessException("MP_ManufactureQualifiedQuantityValidate",
                    string.Join(",", unQualifiedQuantityList));
            }

            if (processSubUnitQuantityList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportProcessSubUnitQuantityValidate",
                    string.Join(",", processSubUnitQuantityList));
            }
            if (unQualifiedQuantityControlList.Count > 0) {
                throw new BusinessException("MP_ManufactureUnQualifiedQuantityValidate",
                    string.Join(",", unQualifiedQuantityControlList));
            }

            if (labourTimeList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportLabourTimeValidate",
                    string.Join(",", labourTimeList));
            }
            if (hourWageLabourTimeList.Count > 0)
            {
                throw new BusinessException("MP_ManufactureReportHourWageLabourTimeValidate",
                    string.Join(",", hourWageLabourTimeList));
            }
            //比较开始时间和完工时间的大小关系
            if (processStartDateList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportProcessStartDateValidate",
                    string.Join(",", processStartDateList));
            }
            if (processFinishDateList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportProcessFinishDateValidate",
                    string.Join(",", processFinishDateList));
            }
            if (startDateFinishDateList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportStartDateFinishDateValidate",
                    string.Join(",", startDateFinishDateList));
            }
            if (labourTimeStandardList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportStandardTimeValidate",
                    string.Join(",", labourTimeStandardList));
            }
            // Collects rows with no active team member, covering both the empty-list case and the
            // all-deleted case.
            if (personList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportPersonValidate",
                    string.Join(",", personList));
            }
            if (singlePersonList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportSinglePersonValidate",
                    string.Join(",", singlePersonList));
            }
            if (teamPersonList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportTeamPersonValidate",
                    string.Join(",", teamPersonList));
            }
            if (teamPersonDistributionRateList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportTeamPersonDistributionRateValidate",
                    string.Join(",", teamPersonDistributionRateList));
            }
            if (teamPersonDistributionByQuantityList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportTeamPersonDistributionByQuantityValidate",
                    string.Join(",", teamPersonDistributionByQuantityList));
            }
            if (outSourcePartnerList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportOutSourcePartnerValidate",
                    string.Join(",", outSourcePartnerList));
            }
            if (outSourcePriceList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportOutSourcePriceValidate",
                    string.Join(",", outSourcePriceList));
            }
            if (outSourceMultiCurrencyPriceList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportOutSourceMultiCurrencyPriceValidate",
                    string.Join(",", outSourceMultiCurrencyPriceList));
            }
            // Date ordering against the voucher is reported only after all quantity, person and
            // partner rules have passed.
            if (voucherDateList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportVoucherDateValidate",
                    string.Join(",", voucherDateList));
            }
            //校验计件基础必填。
            if (pieceworkBasisList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportPieceworkBasisValidate",
                    string.Join(",", pieceworkBasisList));
            }
            if (multiInspectionReturnReasonList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportMultiInspectionReturnReasonValidate",
                    string.Join(",", multiInspectionReturnReasonList));
            }
            // The last check, so a scrap-reason mismatch surfaces only when every other rule is
            // satisfied.
            if (multiScrapReasonList.Count > 0) {
                throw new BusinessException("MP_ManufactureReportMultiScrapReasonValidate",
                    string.Join(",", multiScrapReasonList));
            }
        }



    }
}
