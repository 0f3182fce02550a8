/*
 * Decides, from the new and previous states of a manufacture report, whether each downstream
 * voucher needs to be generated or regenerated: product receive, product arrival for inspection,
 * process transfer, first-article inspection arrival and process inspection arrival. It also wraps
 * the service calls that create or update those vouchers and folds their results into a shared
 * tally keyed by voucher type code. Each IsAutoGenerate predicate works in one of two modes. When
 * both the new DTO and the old DTO are given, it compares their qualifying detail rows. When only
 * one is given, it scans that one's rows. The generating methods read the previous DTO from the
 * "__old_dto__" dynamic field on update, so that field must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.ST.Interface;
using Ufida.T.UA.MP;
using Ufida.T.QM.Interface;
using Ufida.T.SW.Interface;
using Ufida.T.PRT.Interface;
using Ufida.T.MP.DTO.mpdto;
using Ufida.T.MP.DTO.mpquerydto;
using Ufida.T.EAP.Tenant;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Voucher.BusinessSettingService.Interface;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 生产报工单
    /// </summary>
    public partial class ManufactureReportBP : Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<ManufactureReport, ManufactureReportDTO>
    {
          /// <summary>
          /// Returns true when the product receive voucher must be produced or redone. A row
          /// qualifies when its process is finished, it needs no inspection, and one of these
          /// holds: no process inspection is needed, the first inspection is qualified on a
          /// non-outsourced type, the business type is one of the two flagged codes, or only roving
          /// inspection applies. With both DTOs given, any difference between the old and new
          /// qualifying sets returns true. With one DTO, any qualifying row returns true.
          /// </summary>
          private bool IsAutoGenerateProductReceive(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
          {
              Dictionary<string, ManufactureReportDetailDTO> dict = new Dictionary<string, ManufactureReportDetailDTO>();
              Dictionary<string, ManufactureReportDetailDTO> olddict = new Dictionary<string, ManufactureReportDetailDTO>();
              // With a null new DTO, the old one supplies the business type, the auto-receive flag
              // and the rows to scan. Both arguments being null would throw here.
              var dtoForDataChange = dto ?? oldDto;
              var isSNManage = SCMOption.IsSerialNumberManage;
              var isOutsourceorPurback = false;   //是否委外，是否退货
              if (dtoForDataChange.BusinessType.Code == "PO04" || dtoForDataChange.BusinessType.Code == "PO03")
              {
                  isOutsourceorPurback = true;
              }
              //收货vo变更特殊处理
              if (dto != null && oldDto != null && (dto.IsAutoGenerateRecieveVoucher && !oldDto.IsAutoGenerateRecieveVoucher || !dto.IsAutoGenerateRecieveVoucher && oldDto.IsAutoGenerateRecieveVoucher))
              {
                  // This is an exclusive-or on the auto-receive flag, so turning it either on or
                  // off forces regeneration before any row is looked at.
                  return true;
              }
              //没有自动收货，直接返回false，后续逻辑无需执行
              if (!dtoForDataChange.IsAutoGenerateRecieveVoucher)
              {
                  // Checked on the new DTO when present. If auto-receive stays off on both sides,
                  // the toggle test above has already passed, and nothing needs generating.
                  return false;
              }

              #region 收货单变更
              // Comparison mode applies only to a change, where both states exist. Create calls
              // (new DTO only) and old-only calls fall to the single-DTO scan in the else branch.
              var shouldcompareProperty = false;
              if (dto != null && oldDto != null)
              {
                  shouldcompareProperty = true;
              }
              if (shouldcompareProperty)
              {
                  #region SN管理时，是否发生变更特殊处理，在ui界面上也会有对该属性的处理
                  if (isSNManage)
                  {
                      // Under serial-number control, a finished row that carries serial numbers
                      // and a non-zero unqualified quantity is looked for on each side. Only the
                      // first match matters.
                      var oldIgnoredDetail = oldDto.ManufactureReportDetails.Where(p => p.IsFinishProcess && !string.IsNullOrWhiteSpace(p.SerialNumbers) && p.UnQualifiedQuantity.GetValueOrDefault() != 0.0000000000m).FirstOrDefault();
                      var newIgnoredDetail = dto.ManufactureReportDetails.Where(p => p.IsFinishProcess && !string.IsNullOrWhiteSpace(p.SerialNumbers) && p.UnQualifiedQuantity.GetValueOrDefault() != 0.0000000000m).FirstOrDefault();
                      // Such a row appearing or disappearing between versions returns true. If it
                      // is present in both versions, the method returns false and skips all
                      // quantity comparison.
                      if ((oldIgnoredDetail == null && newIgnoredDetail != null) || (oldIgnoredDetail != null && newIgnoredDetail == null))
                      {
                          return true;
                      }
                      if (newIgnoredDetail != null)
                      {
                          return false;
                      }
                  }

                  #endregion
                  //面单状态没必要细比对，只要检验结果不一致就重新自动产生收货单
                  foreach (var row in dto.ManufactureReportDetails)
                  {
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    if (row.IsFinishProcess && !row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (!isOutsourceorPurback && row.IsFirstQualityInspection && row.FirstQualityInspectionState != null && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isOutsourceorPurback || isCheck))
                      {
                          // Keyed by the row ID as a string. Dictionary.Add throws if two rows in
                          // one DTO share an ID.
                          dict.Add(row.ID.ToString(), row);
                      }
                  }
                  foreach (var row in oldDto.ManufactureReportDetails)
                  {
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    if (row.IsFinishProcess && !row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (!isOutsourceorPurback && row.IsFirstQualityInspection && row.FirstQualityInspectionState != null && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isOutsourceorPurback || isCheck))
                      {
                          olddict.Add(row.ID.ToString(), row);
                      }
                  }
                  // A different number of qualifying rows means rows entered or left the receive
                  // scope. For example, 2 old versus 3 new returns true without comparing
                  // quantities.
                  if (dict.Keys.Count != olddict.Keys.Count)
                  {
                      return true;
                  }
                  // The "IsSnChange" field marks a serial-number change. With serial-number
                  // control on, that alone forces regeneration even when the quantities match.
                  var isSNChange = dto.GetFieldValue("IsSnChange").ToBooleab(false);
                  if (isSNManage && isSNChange)
                  {
                      return true;
                  }
                  foreach (var snmgkey in dict.Keys)
                  {
                      #region 生产报工单使用启用了SN管理的物料并修订被下游单据参照的面单时，发现修订报错-针对新添加行而非修改行
                      //新添加，此处设计为true，修订场景不会走到这次
                      if (dict[snmgkey].Status == DTOStatus.Added)
                      {
                          // A newly added qualifying row always triggers regeneration, whatever
                          // its quantities.
                          return true;
                      }
                      #endregion

                      var qualifiedQty = dict[snmgkey].QualifiedQuantity.GetValueOrDefault();
                      // A key missing from the old set counts as an old quantity of 0. With equal
                      // counts, a row swapped in with qualified 5 compares 5 against 0 and returns
                      // true.
                      var oldqualifiedQty = default(decimal);
                      if (olddict.ContainsKey(snmgkey))
                      {
                          oldqualifiedQty = olddict[snmgkey].QualifiedQuantity.GetValueOrDefault();
                      }
                      // For example, qualified quantity 10 before and 12 now returns true. Equal
                      // values fall through to the unqualified check.
                      if (qualifiedQty != oldqualifiedQty)
                      {
                          return true;
                      }

                      // Unqualified quantity is compared only when the no-arrival-inspection
                      // stock-in control mode is not "01". Under "01", a change in unqualified
                      // quantity alone does not regenerate.
                      if (SCMOption.GetNoProductArrivalQIStockInQuantityControlMode() != "01")
                      {
                          var unqualifiedQty = dict[snmgkey].UnQualifiedQuantity.GetValueOrDefault();
                          var oldzunqualifiedQty = default(decimal);
                          if (olddict.ContainsKey(snmgkey))
                          {
                              oldzunqualifiedQty = olddict[snmgkey].UnQualifiedQuantity.GetValueOrDefault();
                          }
                          if (unqualifiedQty != oldzunqualifiedQty)
                          {
                              return true;
                          }
                      }

                  }
              }
              else
              {
                  // Single-DTO scan: returns true at the first row that would be received.
                  // Otherwise it falls through to false.
                  foreach (var row in dtoForDataChange.ManufactureReportDetails)
                  {
                      if (isSNManage && row.IsFinishProcess && !string.IsNullOrWhiteSpace(row.SerialNumbers))
                      {
                          // One finished serial-numbered row with a non-zero unqualified quantity
                          // makes the whole method return false, even if other rows would qualify.
                          if (row.UnQualifiedQuantity.GetValueOrDefault() != 0)
                          {
                              return false;
                          }
                      }
                      // When "__AutoGenerateForEndProcess__" is true, only this end-process test
                      // decides for each row. The general qualifying test below is skipped through
                      // continue.
                      if (dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__") != null && dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__").ToBooleab(false))
                      {
                          // The end-process test requires: a qualified first inspection or a
                          // process inspection, a finished process, a finished process inspection,
                          // auto-receive on, and no inspection needed.
                          if (((row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || row.IsProcessQualityInspection) && row.IsFinishProcess && row.IsProcessQualityInspectionFinished && dtoForDataChange.IsAutoGenerateRecieveVoucher && !row.IsNeedQualityInspection)
                          {
                              return true;
                          }
                          continue;
                      }
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    if (row.IsFinishProcess && !row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (!isOutsourceorPurback && row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isOutsourceorPurback || isCheck))
                      {
                          // The same qualifying rule used to fill the dictionaries in comparison
                          // mode, applied to one row at a time.
                          return true;
                      }
                  }
              }

              #endregion
              // Reached when the comparisons found no difference, or when no row qualified in the
              // single-DTO scan.
              return false;
        }

        /// <summary>
        /// Mirrors IsAutoGenerateProductReceive for the inspection arrival, but selects rows with
        /// IsNeedQualityInspection set. Finished rows therefore split between receive (no
        /// inspection) and arrival (inspection needed). There is no serial-number handling. Both
        /// flagged business type codes are excluded outright.
        /// </summary>
        private bool IsAutoGenerateProductArrival(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            Dictionary<string, ManufactureReportDetailDTO> dict = new Dictionary<string, ManufactureReportDetailDTO>();
            Dictionary<string, ManufactureReportDetailDTO> olddict = new Dictionary<string, ManufactureReportDetailDTO>();
            var dtoForDataChange = dto ?? oldDto;
             var isOutsourceorPurback = false;   //是否委外，是否退货
              if (dtoForDataChange.BusinessType.Code == "PO04" || dtoForDataChange.BusinessType.Code == "PO03")
              {
                  isOutsourceorPurback = true;
              }
              // Both flagged business type codes never produce an arrival. This return comes
              // before the auto-receive toggle check, so even toggling that flag returns false for
              // these types.
              if (isOutsourceorPurback)
              {
                  return false;
              }
            //收货vo变更特殊处理
            if (dto!=null && oldDto!=null && (dto.IsAutoGenerateRecieveVoucher && !oldDto.IsAutoGenerateRecieveVoucher || !dto.IsAutoGenerateRecieveVoucher && oldDto.IsAutoGenerateRecieveVoucher))
            {
                return true;
            }

            //没有自动收货，直接返回false，后续逻辑无需执行
            if (!dtoForDataChange.IsAutoGenerateRecieveVoucher)
            {
                return false;
            }
            #region 收货单变更
            var shouldcompareProperty = false;
            if (dto != null && oldDto != null)
            {
                shouldcompareProperty = true;
            }
            if (shouldcompareProperty)
            {
                
                //面单状态没必要细比对，只要检验结果不一致就重新自动产生收货单
                foreach (var row in dto.ManufactureReportDetails)
                {
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    // Unlike the receive rule, there is no business-type branch here, because
                    // those types have already returned.
                    if (row.IsFinishProcess && row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isCheck))
                    {
                        dict.Add(row.ID.ToString(), row);
                    }
                }
                foreach (var row in oldDto.ManufactureReportDetails)
                {
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    if (row.IsFinishProcess && row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isCheck))
                    {
                        olddict.Add(row.ID.ToString(), row);
                    }
                }
                // The same comparison sequence as for receive: the count of qualifying rows, then
                // newly added rows, then the qualified quantity per ID, treating a missing old row
                // as 0.
                if (dict.Keys.Count != olddict.Keys.Count)
                {
                    return true;
                }

                foreach (var snmgkey in dict.Keys)
                {
                    #region 生产报工单使用启用了SN管理的物料并修订被下游单据参照的面单时，发现修订报错-针对新添加行而非修改行
                    //新添加，此处设计为true，修订场景不会走到这次
                    if (dict[snmgkey].Status == DTOStatus.Added)
                    {
                        return true;
                    }
                    #endregion
                    var qualifiedQty = dict[snmgkey].QualifiedQuantity.GetValueOrDefault();
                    var oldqualifiedQty = default(decimal);
                    if (olddict.ContainsKey(snmgkey))
                    {
                        oldqualifiedQty = olddict[snmgkey].QualifiedQuantity.GetValueOrDefault();
                    }
                    if (qualifiedQty != oldqualifiedQty)
                    {
                        return true;
                    }

                    // Unqualified quantity is compared only when the product arrival quantity
                    // control mode is not "01".
                    if (SCMOption.GetProductArrivalQuantityControlMode() != "01")
                    {
                        var unqualifiedQty = dict[snmgkey].UnQualifiedQuantity.GetValueOrDefault();
                        var oldzunqualifiedQty = default(decimal);
                        if (olddict.ContainsKey(snmgkey))
                        {
                            oldzunqualifiedQty = olddict[snmgkey].UnQualifiedQuantity.GetValueOrDefault();
                        }
                        if (unqualifiedQty != oldzunqualifiedQty)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                foreach (var row in dtoForDataChange.ManufactureReportDetails)
                {
                    // With the end-process flag set, each row is judged only by the end-process
                    // test, which here requires IsNeedQualityInspection instead of its negation.
                    if (dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__") != null && dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__").ToBooleab(false))
                    {
                        if (((row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || row.IsProcessQualityInspection) && row.IsFinishProcess && row.IsProcessQualityInspectionFinished && dtoForDataChange.IsAutoGenerateRecieveVoucher && row.IsNeedQualityInspection)
                        {
                            return true;
                        }
                        continue;
                    }
                    bool isCheck = !row.IsFirstQualityInspection && !row.IsProcessQualityInspection && row.IsRovingInspection;
                    // General rule for single-DTO calls: the first finished row that needs
                    // inspection and meets the inspection condition returns true.
                    if (row.IsFinishProcess && row.IsNeedQualityInspection && 
                      (!row.IsProcessNeedQualityInspection || (row.IsFirstQualityInspection && row.FirstQualityInspectionState.Id == Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id) || isCheck))
                    {
                        return true;
                    }
                }
            }
            #endregion
            return false;
        }
        /// <summary>
        /// Returns true when a process transfer should be generated. A row is eligible when it is
        /// marked for auto transfer and one of these holds: it needs no process inspection, its
        /// first inspection state code equals Qualified, or only roving inspection applies. Flagged
        /// business types return false.
        /// </summary>
        private bool IsAutoGenerateProcessTransfer(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            var dtoForDataChange = dto ?? oldDto;
            var isOutsourceorPurback = false;   //是否委外，是否退货
            

            if (dtoForDataChange.BusinessType.Code == "PO04" || dtoForDataChange.BusinessType.Code == "PO03")
            {
                isOutsourceorPurback = true;
            }
            if (isOutsourceorPurback)
            {
                return false;
            }
            var shouldcompareProperty = false;
            if (dto != null && oldDto != null)
            {
                shouldcompareProperty = true;
            }
            // Recomputed for each detail, so only the current row's eligibility counts. There is
            // no accumulation across rows.
            var changeValue = false;
            // 产生调拨对象范围与物料质量参数的状态有关：检验合格，或不需要检验；
            foreach (var detail in dtoForDataChange.ManufactureReportDetails)
            {
                bool isCheck = !detail.IsFirstQualityInspection && !detail.IsProcessQualityInspection && detail.IsRovingInspection;
                // A null first inspection state counts as not qualified rather than throwing. The
                // state is matched by Code here, while the receive and arrival checks match by Id.
                changeValue = detail.IsAutoTransfer && (!detail.IsProcessNeedQualityInspection || (detail.IsProcessNeedQualityInspection && detail.IsFirstQualityInspection && (detail.FirstQualityInspectionState == null ? false : detail.FirstQualityInspectionState.Code.Equals(SCMEnum.QMFirstQualityInspectionState.Qualified.Code))) || isCheck);
                //单据变更时首先按DTO状态计算；非修订时不返回false，继续根据物料属性关系计算，防止修订以外的情况导致下游调拨生成错误；
                if (shouldcompareProperty)
                {
                    // In a change, only rows whose DTO status is not Unchanged can trigger. Rows
                    // only in the old DTO are never examined, because the loop runs over the new
                    // DTO's rows.
                    if ((detail.Status != DTOStatus.Unchanged) && changeValue)
                        return true;
                }
                else if (changeValue)
                {
                    return true;
                }
            }
            // No eligible row, or in a change, no eligible row that was added or modified.
            return false;
        }
        /// <summary>
        /// Returns true when a first-article inspection arrival must be generated or redone. It
        /// never applies when the end-process flag is set, when quality management is off, or for
        /// the flagged business types. Toggling the process auto-inspect flag forces true.
        /// Otherwise the decision depends on whether the call is a create, a change or an old-only
        /// call.
        /// </summary>
        private bool IsAutoGenerateQualityFirstArrival(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            Dictionary<string, ManufactureReportDetailDTO> dict = new Dictionary<string, ManufactureReportDetailDTO>();
            Dictionary<string, ManufactureReportDetailDTO> olddict = new Dictionary<string, ManufactureReportDetailDTO>();
            var dtoForDataChange = dto ?? oldDto;
            // The end-process flag short-circuits both inspection-arrival predicates, so
            // end-process generation is left to the receive and arrival paths.
            if (dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__") != null && dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__").ToBooleab(false))
            {
                return false;
            }

            if (!SCMOption.IsQMEnable)
            {
                return false;
            }

            var isOutsourceorPurback = false;   //是否委外，是否退货
            if (dtoForDataChange.BusinessType.Code == "PO04" || dtoForDataChange.BusinessType.Code == "PO03")
            {
                isOutsourceorPurback = true;
            }
            if (isOutsourceorPurback)
            {
                return false;
            }
            // An exclusive-or on IsProcessAutoQualityInspect between the two versions. Either
            // direction of change returns true.
            if (dto != null && oldDto != null && (dto.IsProcessAutoQualityInspect && !oldDto.IsProcessAutoQualityInspect || !dto.IsProcessAutoQualityInspect && oldDto.IsProcessAutoQualityInspect))
            {
                return true;
            }

            if (!dtoForDataChange.IsProcessAutoQualityInspect)
            {
                return false;
            }
            #region 收货单变更
            var isCreate = false;
            var shouldcompareProperty = false;
            // Three modes: create (new only), change (both), and otherwise (old only), handled by
            // the final else.
            if (dto != null && oldDto == null)
            {
                isCreate = true;
            }
            if (dto != null && oldDto != null)
            {
                shouldcompareProperty = true;
            }
            if (isCreate)
            {

                foreach (var row in dto.ManufactureReportDetails)
                {
                    // On create, only a row still in the NotToInspect state with first inspection
                    // required triggers generation. Rows already qualified or inspecting do not.
                    if (row.IsProcessNeedQualityInspection && row.IsFirstQualityInspection && row.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.NotToInspect.Code))
                    {
                        return true;
                    }
                    continue;
                }
            }
            else if (shouldcompareProperty)
            {
                foreach (var row in dto.ManufactureReportDetails)
                {
                    if (row.IsProcessNeedQualityInspection && row.IsFirstQualityInspection)
                    {
                        // In a change, rows in NotToInspect or Inspecting form the comparison set.
                        // Rows already qualified are left out, so an inspection result does not
                        // cause regeneration.
                        if (row.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.NotToInspect.Code)
                            || row.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Inspecting.Code))
                        {
                            // Keyed by row ID. A duplicate ID within one DTO would make Add throw.
                            dict.Add(row.ID.ToString(), row);
                        }
                    }
                }
                foreach (var row in oldDto.ManufactureReportDetails)
                {
                    if (row.IsProcessNeedQualityInspection && row.IsFirstQualityInspection)
                    {
                        if (row.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.NotToInspect.Code)
                            || row.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Inspecting.Code))
                        {
                            olddict.Add(row.ID.ToString(), row);
                        }
                    }
                }
                if (dict.Keys.Count != olddict.Keys.Count)
                {
                    return true;
                }
                foreach (var snmgkey in dict.Keys)
                {
                    if (dict[snmgkey].Status == DTOStatus.Added)
                    {
                        return true;
                    }
                    // Despite the variable names, this compares the total Quantity, not the
                    // qualified quantity. For example, 8 before and 10 now returns true.
                    var qualifiedQty = dict[snmgkey].Quantity.GetValueOrDefault();
                    var oldqualifiedQty = default(decimal);
                    if (olddict.ContainsKey(snmgkey))
                    {
                        oldqualifiedQty = olddict[snmgkey].Quantity.GetValueOrDefault();
                    }
                    if (qualifiedQty != oldqualifiedQty)
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (var row in dtoForDataChange.ManufactureReportDetails)
                {
                    // Old-only path: any first-inspected row not yet Qualified returns true.
                    // Because this compares by Id, a null state would throw here.
                    if (row.IsProcessNeedQualityInspection && row.IsFirstQualityInspection
                        && row.FirstQualityInspectionState.Id != Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Id)
                    {
                        return true;
                    }
                }
            }
            #endregion
            return false;
        }
        /// <summary>
        /// Returns true when a process inspection arrival must be generated or redone. It has the
        /// same gates as the first-article check. The row scope is every row that needs process
        /// inspection and has IsProcessQualityInspection set, regardless of inspection state.
        /// </summary>
        private bool IsAutoGenerateQualityProcessArrival(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            Dictionary<string, ManufactureReportDetailDTO> dict = new Dictionary<string, ManufactureReportDetailDTO>();
            Dictionary<string, ManufactureReportDetailDTO> olddict = new Dictionary<string, ManufactureReportDetailDTO>();
            var dtoForDataChange = dto ?? oldDto;
            if (dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__") != null && dtoForDataChange.GetDynamicFieldValue("__AutoGenerateForEndProcess__").ToBooleab(false))
            {
                return false;
            }

            if (!SCMOption.IsQMEnable)
            {
                return false;
            }

            var isOutsourceorPurback = false;   //是否委外，是否退货
            if (dtoForDataChange.BusinessType.Code == "PO04" || dtoForDataChange.BusinessType.Code == "PO03")
            {
                isOutsourceorPurback = true;
            }
            if (isOutsourceorPurback)
            {
                return false;
            }
            if (dto != null && oldDto != null && (dto.IsProcessAutoQualityInspect && !oldDto.IsProcessAutoQualityInspect || !dto.IsProcessAutoQualityInspect && oldDto.IsProcessAutoQualityInspect))
            {
                return true;
            }

            if (!dtoForDataChange.IsProcessAutoQualityInspect)
            {
                return false;
            }
            #region 收货单变更
            //虽然该属性没有变更触发点，但是为了防止某些场景给属性赋值了，保持原逻辑不变
            var shouldcompareProperty = false;
            if (dto != null && oldDto != null)
            {
                shouldcompareProperty = true;
            }
            if (shouldcompareProperty)
            {
                // In a change, the scope sets are built from both versions and compared by count,
                // by added status, then by total Quantity per ID.
                foreach (var row in dto.ManufactureReportDetails)
                {
                    if (row.IsProcessNeedQualityInspection && row.IsProcessQualityInspection)
                    {
                        dict.Add(row.ID.ToString(), row);
                    }
                    continue;
                }
                foreach (var row in oldDto.ManufactureReportDetails)
                {
                    if (row.IsProcessNeedQualityInspection && row.IsProcessQualityInspection)
                    {
                        olddict.Add(row.ID.ToString(), row);
                    }
                }
                if (dict.Keys.Count != olddict.Keys.Count)
                {
                    return true;
                }
                // A key missing from the old set counts as 0, so a replacement row with Quantity 4
                // compares against 0 and returns true.
                foreach (var snmgkey in dict.Keys)
                {
                    if (dict[snmgkey].Status == DTOStatus.Added)
                    {
                        return true;
                    }
                    var qualifiedQty = dict[snmgkey].Quantity.GetValueOrDefault();
                    var oldqualifiedQty = default(decimal);
                    if (olddict.ContainsKey(snmgkey))
                    {
                        oldqualifiedQty = olddict[snmgkey].Quantity.GetValueOrDefault();
                    }
                    if (qualifiedQty != oldqualifiedQty)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Create and old-only calls both land here. Any in-scope row is enough.
                foreach (var row in dtoForDataChange.ManufactureReportDetails)
                {
                    if (row.IsProcessNeedQualityInspection && row.IsProcessQualityInspection)
                    {
                        return true;
                    }
                }
            }
            #endregion
            return false;
        }

        /// <summary>
        /// Calls the product receive service, then records the outcome under "ST1002" in
        /// returnValue. The "update" path depends on "__old_dto__" having been set on dto. An
        /// operation other than create or update, in any letter case, leaves the service result
        /// empty.
        /// </summary>
        private Dictionary<string, int> AutoGenerateProductReceive(Dictionary<string, int> returnValue, ManufactureReportDTO dto, string operation)
        {
            var ProductReceiveService = ServiceFactory.getService() as IProductReceive;
            Dictionary<string, int> result = new Dictionary<string, int>();
            // operation is lowercased, so a null operation would throw.
            switch (operation.ToLower())
            {
                case "create":
                    result = ProductReceiveService.AutoGenCreate(dto);
                    break;
                case "update":
                    // The as-cast yields null if the field is missing or holds another type, and
                    // that null is then passed to AutoGenUpdate.
                    var oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
                    result = ProductReceiveService.AutoGenUpdate(oldDto, dto);
                    break;
            }
            // An Ignored marker for "ST1002" is added. If the service result already contains that
            // key, Add throws. Otherwise the count becomes at least 1, so BuildGenerateResult
            // always writes the "ST1002" tallies, even for an unrecognised operation.
            result.Add("ST1002", (int)GenerateResultHandle.GenerateResult.Ignored);
            SetReturnMessageFromQualityInspectForManufactureReportDTO(result, dto);
            // The tallies are written into the caller's dictionary, and the same instance is
            // returned.
            returnValue = BuildGenerateResult(returnValue, result, "ST1002");
            return returnValue;
        }

        /// <summary>
        /// Same flow as the receive wrapper, for the inspection product arrival service, tallied
        /// under "QM10" with its own Ignored marker added before tallying.
        /// </summary>
        private Dictionary<string, int> AutoGenerateProductArrival(Dictionary<string, int> returnValue, ManufactureReportDTO dto, string operation)
        {
            var ProductArrivalService = ServiceFactory.getService() as IQualityProductArrival;
            Dictionary<string, int> result = new Dictionary<string, int>();
            switch (operation.ToLower())
            {
                case "create":
                    result = ProductArrivalService.AutoGenCreate(dto);
                    break;
                case "update":
                    var oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
                    result = ProductArrivalService.AutoGenUpdate(oldDto, dto);
                    break;
            }
            // As with "ST1002", this guarantees "QM10_V" and "QM10_D" entries, and it throws if
            // the service already returned "QM10".
            result.Add("QM10", (int)GenerateResultHandle.GenerateResult.Ignored);
            SetReturnMessageFromQualityInspectForManufactureReportDTO(result, dto);
            returnValue = BuildGenerateResult(returnValue, result, "QM10");
            return returnValue;
        }
        /// <summary>
        /// 生成调拨单
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private Dictionary<string, int> AutoGenerateProcessTransfer(Dictionary<string, int> returnValue, ManufactureReportDTO dto, string operation)
        {
            // The service comes from ServiceFactory.getService() through an as-cast. If the
            // factory returns another type, the cast is null and the call below throws.
            var processTransferService = ServiceFactory.getService() as Ufida.T.SW.Interface.IProcessTransfer;
            Dictionary<string, int> result = new Dictionary<string, int>();
            switch (operation.ToLower())
            {
                case "create":
                    result = processTransferService.AutoCreate(dto);
                    break;
                case "update":
                    var oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
                    // This update call passes the new DTO first and the old one second, the
                    // reverse of the other wrappers' AutoGenUpdate calls.
                    result = processTransferService.AutoUpdate(dto, oldDto);
                    break;
            }
            // No Ignored marker is added here, so an empty service result leaves no "MR20" keys in
            // returnValue.
            returnValue = BuildGenerateResult(returnValue, result, "MR20");
            return returnValue;
        }

        /// <summary>
        /// Creates or updates the first-article inspection arrival and tallies it under "QM07". On
        /// update, it first moves rows from Inspecting back to NotToInspect on the passed DTO
        /// itself, so the caller's object is changed.
        /// </summary>
        private Dictionary<string, int> AutoGenerateFirstArrival(Dictionary<string, int> returnValue, ManufactureReportDTO dto, string operation)
        {
            var qualityFirstArrivalService = ServiceFactory.getService() as Ufida.T.QM.Interface.IQualityFirstArrival;
            Dictionary<string, int> result = new Dictionary<string, int>();
            switch (operation.ToLower())
            {
                case "create":
                    result = qualityFirstArrivalService.AutoGenCreate(dto);
                    break;
                case "update":
                    var oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
                    //更新前避免修改为重复检验
                    foreach (var detail in dto.ManufactureReportDetails.Where(p => p.IsProcessNeedQualityInspection && p.IsFirstQualityInspection && p.FirstQualityInspectionState.Code.Equals(Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Inspecting.Code)).ToList())
                    {
                        // These rows are reset so the update treats them as not yet inspected and
                        // does not create a duplicate inspection. The query is materialised with
                        // ToList before the rows are modified.
                        detail.FirstQualityInspectionState = Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.NotToInspect;
                    }
                    // The update runs after the reset, so the service sees NotToInspect on those
                    // rows.
                    result = qualityFirstArrivalService.AutoGenUpdate(oldDto, dto);
                    break;
            }
            // Only keys returned by the service are tallied. An empty result adds nothing for
            // "QM07".
            returnValue = BuildGenerateResult(returnValue, result, "QM07");
            return returnValue;
        }
        /// <summary>
        /// 生产过程检验报工单收货
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="dto"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        private Dictionary<string, int> AutoGenerateProcessArrival(Dictionary<string, int> returnValue, ManufactureReportDTO dto, string operation)
        {
            // Creates or updates the process inspection arrival through the same create/update
            // dispatch and tallies under "QM09". As with "QM07" and "MR20", nothing is recorded
            // when the service returns no entries.
            var qualityProductArrivalService = ServiceFactory.getService() as Ufida.T.QM.Interface.IQualityProcessArrival;
            Dictionary<string, int> result = new Dictionary<string, int>();
            switch (operation.ToLower())
            {
                case "create":
                    result = qualityProductArrivalService.AutoGenCreate(dto);
                    break;
                case "update":
                    var oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
                    result = qualityProductArrivalService.AutoGenUpdate(oldDto, dto);
                    break;
            }
            // The returned dictionary is the same instance that was passed in, now holding the
            // "QM09" tallies if there were any.
            returnValue = BuildGenerateResult(returnValue, result, "QM09");
            return returnValue;
        }
        /// <summary>
        /// 将自动产生单据的结果转化到主方法的返回值中
        /// </summary>
        /// <param name="resultValue"></param>
        /// <param name="returnValue"></param>
        /// <param name="voucherTypeCode"></param>
        private Dictionary<string, int> BuildGenerateResult(Dictionary<string, int> returnValue, Dictionary<string, int> resultValue, string voucherTypeCode)
        {
            // Splits a service result into a success count and a remainder. It records them in
            // returnValue as voucherTypeCode + "_V" and voucherTypeCode + "_D", and an empty
            // result adds nothing.
            if (resultValue.Count > 0)
            {
                // The remainder is the entry count minus successes. For example, 3 entries with 2
                // successes yield "QM07_V" = 2 and "QM07_D" = 1.
                int vCount = ToGetSuccessVoucherCounts(resultValue);
                int dCount = resultValue.Count - vCount;
                // Dictionary.Add throws if the same voucher code has already been tallied into
                // this returnValue, so each code can be built only once per dictionary.
                returnValue.Add(voucherTypeCode + "_V", vCount);
                returnValue.Add(voucherTypeCode + "_D", dCount);
            }
            // The same dictionary is returned, which lets the callers chain their assignments.
            return returnValue;
        }
    }
}
