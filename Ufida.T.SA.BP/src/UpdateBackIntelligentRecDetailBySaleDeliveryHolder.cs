/*
 * Keeps per-customer sold and returned quantity totals in SA_IntelligentRecDetail in step with a
 * sale delivery as it is created, updated or deleted. Rows are matched on customer, inventory,
 * unit and ten free items, where a null or empty free item matches only another blank one. Each
 * operation first gathers IntelligentRecDetailDTOs in memory, putting positive line quantities
 * into SaleCount and zero or negative ones into SaleReturnCount. It then writes them, and existing
 * rows get SQL that adds those counts to the stored columns, so the in-memory counts act as
 * deltas. Update subtracts the old lines and adds the new ones before a single Persister call,
 * while Delete only subtracts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Ufida.T.EAP.Data;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// Overrides the Create, Update and Delete hooks of AbstactUpdateBackByNoSourceRelation; each
    /// hook reads Idcustomer and SaleDeliveryDetails of the SaleDeliveryDTO it receives.
    /// </summary>
    public class UpdateBackIntelligentRecDetailBySaleDeliveryHolder : AbstactUpdateBackByNoSourceRelation
    {
        /// <summary>
        /// Only Delete sets this, to "Delete", and nothing here resets it; GetUpdateList reads it
        /// to choose between a zero-count placeholder and a database lookup, so the value persists
        /// for later calls on the same instance.
        /// </summary>
        private string OpertarName { get; set; }

        /// <summary>
        /// 创建时更新智能应收往来明细
        /// </summary>
        /// <param name="dto"></param>
        protected override void Create(SaleDeliveryDTO dto)
        {
            // Holds the stored rows of this customer that match a line of this delivery; new recs
            // are appended to it below so later lines with the same key add to them.
            IList recList = FindRecDTOForCreate(dto);

            foreach (SaleDeliveryDetailDTO detailDTO in dto.SaleDeliveryDetails)
            {
                if (detailDTO.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code
                    || detailDTO.IsPresent) continue;

                // Returns the first match in list order, which follows the id ordering of the
                // query in FindRecDTOForCreate.
                IntelligentRecDetailDTO recDTO = FindRecBySaleDeliveryDetail(recList, detailDTO, dto.Idcustomer);

                if (recDTO != null)
                {
                    // Marking a loaded rec Updated makes UpdateIntelligentRec send it to
                    // Persister's additive SQL instead of NewDTOPersister.Create.
                    if (recDTO.Status == DTOStatus.Unchanged)
                    {
                        recDTO.Status = DTOStatus.Updated;
                        recDTO.ChangedProperty.Clear();
                    }
                    // A quantity of zero or less goes to SaleReturnCount, so return counts
                    // accumulate as negative numbers.
                    if (detailDTO.Quantity > decimal.Zero)
                    {
                        recDTO.SaleCount = recDTO.SaleCount.GetValueOrDefault() + detailDTO.Quantity.GetValueOrDefault();
                    }
                    else
                    {
                        recDTO.SaleReturnCount = recDTO.SaleReturnCount.GetValueOrDefault() + detailDTO.Quantity.GetValueOrDefault();
                    }
                }
                else
                {
                    recDTO = new IntelligentRecDetailDTO();
                    recDTO.Status = DTOStatus.New;
                    SetProperty(detailDTO, recDTO, dto.Idcustomer);

                    if (detailDTO.Quantity > decimal.Zero)
                    {
                        recDTO.SaleCount = recDTO.SaleCount.GetValueOrDefault() + detailDTO.Quantity.GetValueOrDefault();
                    }
                    else
                    {
                        recDTO.SaleReturnCount = recDTO.SaleReturnCount.GetValueOrDefault() + detailDTO.Quantity.GetValueOrDefault();
                    }

                    // Two lines sharing inventory, unit and free items, with quantities 3 and 4,
                    // end up as one new rec with SaleCount 7, not two recs.
                    recList.Add(recDTO);
                }
            }

            // Each rec is written once, after every line has been folded in.
            foreach (IntelligentRecDetailDTO recDTO in recList)
            {
                UpdateIntelligentRec(recDTO);
            }
        }

        /// <summary>
        /// Linear scan comparing customer ids as strings and the rest of the key through IsEqual;
        /// returns null when nothing matches, and Create and GetUpdateList rely on that null to
        /// decide whether to build a new rec.
        /// </summary>
        private IntelligentRecDetailDTO FindRecBySaleDeliveryDetail(IList recList, SaleDeliveryDetailDTO detailDTO, object idCustomer)
        {
            foreach (IntelligentRecDetailDTO recDTO in recList)
            {
                if (recDTO.IdCustomer.ToString() == idCustomer.ToString() && IsEqual(detailDTO, recDTO))
                {
                    return recDTO;
                }
            }

            return null;
        }

        /// <summary>
        /// Inventory and unit are compared as strings, then all ten free items; null and empty
        /// count as the same blank value, so detail "" against rec null matches, while detail "A"
        /// against rec null, or "A" against "B", returns false.
        /// </summary>
        private bool IsEqual(SaleDeliveryDetailDTO detailDTO, IntelligentRecDetailDTO recDTO)
        {
            if (detailDTO.Idinventory.ToString() == recDTO.IdInventory.ToString())
            {
                if (detailDTO.Idunit.ToString() == recDTO.Idunit.ToString())
                {
                    for (int i = 0; i < 10; i++)
                    {
                        object detailValue = detailDTO.GetFieldValue("freeitem" + i.ToString());
                        object recValue = recDTO.GetFieldValue("freeitem" + i.ToString());

                        if (detailValue == null || string.IsNullOrEmpty(detailValue.ToString()))
                        {
                            if (recValue != null && !string.IsNullOrEmpty(recValue.ToString())) return false;
                        }
                        else
                        {
                            if (recValue == null || string.IsNullOrEmpty(recValue.ToString())) return false;
                            if (detailValue.ToString() != recValue.ToString()) return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// 根据发货单明细设置智能应收往来明细属性
        /// </summary>
        /// <param name="detailDTO"></param>
        /// <param name="recDTO"></param>
        /// <param name="idCustomer"></param>
        private void SetProperty(SaleDeliveryDetailDTO detailDTO, IntelligentRecDetailDTO recDTO, object idCustomer)
        {
            // int.Parse throws FormatException if an id does not render as an integer.
            recDTO.IdCustomer = int.Parse(idCustomer.ToString());
            recDTO.IdInventory = int.Parse(detailDTO.Idinventory.ToString());
            recDTO.Idunit = int.Parse(detailDTO.Idunit.ToString());
            // Matches the isVoucherGenerate = 1 that the SQL updates in Persister and the Insert
            // statement also write.
            recDTO.IsVoucherGenerate = true;

            for (int i = 0; i < 10; i++)
            {
                recDTO.SetFieldValue("freeitem" + i.ToString(), detailDTO.GetFieldValue("freeitem" + i.ToString()));
            }
        }

        /// <summary>
        /// 删除时更新智能应收往来明细
        /// </summary>
        /// <param name="dto"></param>
        protected override void Delete(SaleDeliveryDTO dto)
        {
            // Both lists are passed to SubList, but SubList clears the new list after each line,
            // so only listRecUpdate reaches the database.
            IList listRecNew = new List<IntelligentRecDetailDTO>();
            IList listRecUpdate = new List<IntelligentRecDetailDTO>();

            //先回归
            OpertarName = "Delete";
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (detail.IsPresent || detail.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code) continue;
                SubList(listRecNew, listRecUpdate, detail, dto.Idcustomer);
            }

            Persister(listRecNew, listRecUpdate);
        }


        /// <summary>
        /// 查找当前发货单对应的智能应收往来明细
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private IList FindRecDTOForCreate(SaleDeliveryDTO dto)
        {
            dto.Idcustomer.ToString();

            // Selects rows of this customer whose inventory, unit and all ten free items equal
            // those of a line in this delivery; {1} compares free items with isnull(...,'') so
            // null and empty match.
            string strSql = @"select distinct {0} from [SA_IntelligentRecDetail] 
                left join SA_SaleDelivery_b
                ON SA_IntelligentRecDetail.idinventory = SA_SaleDelivery_b.idinventory
                and SA_IntelligentRecDetail.idunit = SA_SaleDelivery_b.idunit and {1}
                " +
                "where idSaleDeliveryDTO = {2} and SA_IntelligentRecDetail.idcustomer={3} order by SA_IntelligentRecDetail.id";
            // SaleCount and SaleReturnCount are not among the selected columns, which is why
            // Create's accumulated counts are applied as increments by Persister.
            string selectField = GetSelectField("[SA_IntelligentRecDetail]");
            string freeItemWhereSql = GetFreeItemWhereSql("[SA_IntelligentRecDetail]", "SA_SaleDelivery_b");

            // The delivery id and customer id are parsed as integers before they go into the SQL
            // text; a non-integer value throws FormatException.
            strSql = string.Format(strSql, selectField, freeItemWhereSql, int.Parse(dto.ID.ToString()), int.Parse(dto.Idcustomer.ToString()));

            return DBSessionFactory.getDBSession().findTable(strSql).getDTOs(new IntelligentRecDetailDTO());
        }

        private string GetSelectField(string tableName)
        {
            string field = @"[ID]
                  ,[idcustomer]
                  ,[idinventory]
                  ,[idunit]
                  ,[freeItem0]
                  ,[freeItem1]
                  ,[freeItem2]
                  ,[freeItem3]
                  ,[freeItem4]
                  ,[freeItem5]
                  ,[freeItem6]
                  ,[freeItem7]
                  ,[freeItem8]
                  ,[freeItem9]
                  ,[quantity]                 
                  ,[returnrate]";
            // Removes every whitespace run, so the split yields bare names, for example "[ID]"
            // becomes "[SA_IntelligentRecDetail].[ID]".
            System.Text.RegularExpressions.Regex regularEx = new System.Text.RegularExpressions.Regex(@"\s+");
            field = regularEx.Replace(field, "");

            string[] fields = field.Split(',');
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = tableName + "." + fields[i];
            }

            return string.Join(",", fields);
        }

        private string GetFreeItemWhereSql(string table1, string table2)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                // For i = 0 this gives "isnull(A.freeItem0,'')=isnull(B.freeItem0,'')"; the ten
                // terms are joined with " and ".
                list.Add("isnull(" + table1 + ".freeItem" + i.ToString() + ",'')=isnull(" + table2 + ".freeItem" + i.ToString() + ",'')"); 
            }

            return list.Aggregate((a, b) => a + " and " + b);
        }


        /// <summary>
        /// New recs from Create are written through NewDTOPersister.Create with their counts as
        /// computed; others go through Persister's additive update.
        /// </summary>
        private void UpdateIntelligentRec(IntelligentRecDetailDTO recDTO)
        {
            NewDTOPersister persister = new NewDTOPersister();
            if (recDTO.Status == DTOStatus.New)
            {
                persister.Create(recDTO);
            }
            else
            {
                List<IntelligentRecDetailDTO> listRecUpdate = new List<IntelligentRecDetailDTO>();
                listRecUpdate.Add(recDTO);
                Persister(null, listRecUpdate);
            }
        }

        /// <summary>
        /// 更新时更新智能应收往来明细
        /// </summary>
        /// <param name="oldDto"></param>
        /// <param name="newDto"></param>
        protected override void Update(SaleDeliveryDTO oldDto, SaleDeliveryDTO newDto)
        {
            // Both lists are shared by SubList and AddList, so an old and a new line with the same
            // key net out on one rec before saving.
            IList listRecNew = new List<IntelligentRecDetailDTO>();
            IList listRecUpdate = new List<IntelligentRecDetailDTO>(); ;

            //先回归
            foreach (SaleDeliveryDetailDTO detail in oldDto.SaleDeliveryDetails)
            {
                // Old lines are subtracted first; SubList clears listRecNew each time, and AddList
                // only starts after all old lines are done, so nothing it adds is lost.
                if (detail.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code || detail.IsPresent) continue;
                SubList(listRecNew, listRecUpdate, detail, oldDto.Idcustomer);
            }

            //再运算
            foreach (SaleDeliveryDetailDTO detail in newDto.SaleDeliveryDetails)
            {
                // Only the new side skips lines marked Deleted; a line with old quantity 5 and new
                // quantity 8 on an existing row ends as SaleCount -5 + 8 = 3, which Persister adds
                // to the stored value.
                if (detail.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code || detail.IsPresent || detail.Status == DTOStatus.Deleted) continue;
                AddList(listRecNew, listRecUpdate, detail, newDto.Idcustomer);
            }

            //保存
            Persister(listRecNew, listRecUpdate);
        }

        /// <summary>
        /// New recs go to Insert; updated recs become "SaleCount = isnull(SaleCount,0) + delta"
        /// statements, keyed by id when the rec has one and otherwise by customer, inventory, unit
        /// and free items.
        /// </summary>
        private void Persister(IList listRecNew, IList listRecUpdate)
        {
            NewDTOPersister persister = new NewDTOPersister();

            if (listRecNew != null)
            {
                foreach (IntelligentRecDetailDTO recDTO in listRecNew)
                {
                    recDTO.Status = DTOStatus.New;
                    // Insert does not read this rec's counts; it recomputes the new row's totals
                    // from stored delivery lines.
                    Insert(recDTO);
                }
            }

            DBSession session = DBSessionFactory.getDBSession();
            if (listRecUpdate != null)
            {
                foreach (IntelligentRecDetailDTO recDTO in listRecUpdate)
                {
                    // Recs built with SetProperty have no ID assigned here, so their update can
                    // touch every row sharing the key and free-item values.
                    if (recDTO.ID == null || string.IsNullOrEmpty(recDTO.ID.ToString()))
                    {
                        string strSQL = "update [SA_IntelligentRecDetail] set  SaleCount = isnull(SaleCount,0) + "
                        + recDTO.SaleCount.GetValueOrDefault().ToString() + @", SaleReturnCount = isnull(SaleReturnCount,0) + "
                        + recDTO.SaleReturnCount.GetValueOrDefault().ToString() + " , isVoucherGenerate = 1 "
                        + " where idcustomer={0} and idinventory={1} and idunit={2}";
                        strSQL = string.Format(strSQL, recDTO.IdCustomer.ToString(), recDTO.IdInventory.ToString(), recDTO.Idunit.ToString());

                        string freeItemSql = GetFreeItemWhereSqlByDetail("[SA_IntelligentRecDetail]", recDTO);
                        if (!string.IsNullOrEmpty(freeItemSql)) strSQL += " and " + freeItemSql;

                        session.executeNonQuery(strSQL);
                    }
                    else
                    {
                        // Recs loaded from the table carry their ID, so exactly that row is
                        // changed.
                        string strSQL = "update [SA_IntelligentRecDetail] set  SaleCount = isnull(SaleCount,0) + "
                        + recDTO.SaleCount.GetValueOrDefault().ToString() + @", SaleReturnCount = isnull(SaleReturnCount,0) + "
                        + recDTO.SaleReturnCount.GetValueOrDefault().ToString() + " , isVoucherGenerate = 1 "
                        + " where id=" + recDTO.ID.ToString();
                        session.executeNonQuery(strSQL);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one row whose saleCount is the sum of positive quantities and whose
        /// saleReturnCount is the sum of negative quantities of this customer's stored delivery
        /// lines with the same inventory, unit and free items.
        /// </summary>
        private void Insert(IntelligentRecDetailDTO recDTO)
        {
            decimal originalNumber = 0;
            string strGenerateSql = "select sum(SA_SaleDelivery_b.quantity) from SA_SaleDelivery_b  " +
                @"
left join SA_SaleDelivery ON SA_SaleDelivery_b.idSaleDeliveryDTO = SA_SaleDelivery.id
             where RefundDifferenceFlag=51185 and isPresent=0 and quantity < 0 and 
                SA_SaleDelivery.idcustomer='" + recDTO.IdCustomer.ToString() + @"' and idunit='" + recDTO.Idunit.ToString()
                                + @"' and idinventory='" + recDTO.IdInventory.ToString() + "'"
                                + " and " + GetFreeItemWhereSqlByDetail("SA_SaleDelivery_b", recDTO);
            DBSession session = DBSessionFactory.getDBSession();
            object obj4Origin = session.findValue(strGenerateSql);
            // A SUM over no rows comes back as DBNull, in which case the return total stays 0.
            if (obj4Origin != DBNull.Value)
            {
                originalNumber = Convert.ToDecimal(obj4Origin);
            }

            StringBuilder strGenerate = new StringBuilder();
            strGenerate.Append(@"Insert SA_IntelligentRecDetail ([isVoucherGenerate], [idcustomer]
           ,[idinventory]
           ,[idunit]
           ,[freeItem0]
           ,[freeItem1]
           ,[freeItem2]
           ,[freeItem3]
           ,[freeItem4]
           ,[freeItem5]
           ,[freeItem6]
           ,[freeItem7]
           ,[freeItem8]
           ,[freeItem9]          
           ,[saleCount]
           ,saleReturnCount
           ) select 1, '" + recDTO.IdCustomer.ToString() + "','" + recDTO.IdInventory.ToString() + "','" + recDTO.Idunit.ToString() + @"',");
            for (int i = 0; i < 10; i++)
            {
                // A null free item is inserted as SQL NULL; any other value is quoted with single
                // quotes doubled, so A'B becomes 'A''B'.
                if (recDTO.GetFieldValue("freeitem" + i.ToString()) == null)
                {
                    strGenerate.Append("null,");
                }
                else
                {
                    strGenerate.Append("'" + recDTO.GetFieldValue("freeitem" + i.ToString()).ToString().Replace("'", "''") + "',");
                }
            }
            // The aggregate select without GROUP BY always yields one row, so a row is inserted
            // even when no positive lines match, with saleCount then NULL.
            strGenerate.Append(@"sum(quantity)," + originalNumber.ToString() + @"  from SA_SaleDelivery_b  
left join SA_SaleDelivery ON SA_SaleDelivery_b.idSaleDeliveryDTO = SA_SaleDelivery.id");
            strGenerate.Append(@" where RefundDifferenceFlag=51185 and isPresent=0 and quantity > 0 and 
                SA_SaleDelivery.idcustomer='" + recDTO.IdCustomer.ToString() + @"' and idunit='" + recDTO.Idunit.ToString()
                                + @"' and idinventory='" + recDTO.IdInventory.ToString() + "'");

            // The sale sum also matches the free items, as the return sum above does.
            strGenerate.Append(" and " + GetFreeItemWhereSqlByDetail("SA_SaleDelivery_b", recDTO));

            session.executeNonQuery(strGenerate.ToString());
        }

        /// <summary>
        /// Adds each new-side line's quantity to the matching rec.
        /// </summary>
        private void AddList(IList listRecNew, IList listRecUpdate, SaleDeliveryDetailDTO detail, object idcustomer)
        {
            GetUpdateList(listRecNew, listRecUpdate, detail, idcustomer, (a, b) => a + b);
        }

        private void SubList(IList listRecNew, IList listRecUpdate, SaleDeliveryDetailDTO detail, object idcustomer)
        {
            // Subtraction turns a sale of 5 into SaleCount -5 and a return of -2 into
            // SaleReturnCount +2, reversing the original effect.
            GetUpdateList(listRecNew, listRecUpdate, detail, idcustomer, (a, b) => a - b);
            // Drops any rec created for an old line with no stored row, so removing such a line
            // writes nothing.
            listRecNew.Clear();
        }

        /// <summary>
        /// Finds or builds the rec for a line's key and applies funOperation to the count chosen by
        /// the sign of Quantity.
        /// </summary>
        private void GetUpdateList(IList listRecNew, IList listRecUpdate, SaleDeliveryDetailDTO detail, object idcustomer, Func<decimal, decimal, decimal> funOperation)
        {
            // The update list is searched first, so a rec loaded or built for an earlier line
            // takes precedence over one in the new list.
            IntelligentRecDetailDTO recDTO = FindRecBySaleDeliveryDetail(listRecUpdate, detail, idcustomer)
                ?? FindRecBySaleDeliveryDetail(listRecNew, detail, idcustomer);
            DBSession session = DBSessionFactory.getDBSession();

            //在内存中无
            if (recDTO == null)
            {
                // In Delete mode no query runs; the rec starts at zero so the later subtraction
                // yields a pure negative delta.
                if (OpertarName == "Delete")
                {
                    recDTO = new IntelligentRecDetailDTO();
                    SetProperty(detail, recDTO, idcustomer);
                    recDTO.SaleCount = decimal.Zero;
                    recDTO.SaleReturnCount = decimal.Zero;
                    listRecUpdate.Add(recDTO);
                }
                else
                {
                    // Ids are parsed as integers before they go into the SQL; the free-item filter
                    // treats blank values as matching only blank columns.
                    string strSql = "select * from [SA_IntelligentRecDetail] where idcustomer={0} and idinventory={1} and idunit={2}";
                    strSql = string.Format(strSql,
                                            int.Parse(idcustomer.ToString()),
                                            int.Parse(detail.Idinventory.ToString()),
                                            int.Parse(detail.Idunit.ToString())
                                            );
                    string freeItemSql = GetFreeItemWhereSqlByDetail("[SA_IntelligentRecDetail]", detail);
                    if (!string.IsNullOrEmpty(freeItemSql)) strSql += " and " + freeItemSql;

                    UFTable ufTable = session.findTable(strSql);

                    //在数据库中有
                    if (ufTable != null && ufTable.Count > 0)
                    {
                        // Only the first returned row is used; its counts are zeroed because
                        // Persister adds them to the stored values.
                        recDTO = ufTable.getDTO(new IntelligentRecDetailDTO(), 0) as IntelligentRecDetailDTO;
                        recDTO.SaleCount = decimal.Zero;
                        recDTO.SaleReturnCount = decimal.Zero;
                        listRecUpdate.Add(recDTO);
                    }
                }
            }

            //无论哪种情况都没有创建
            if (recDTO == null)
            {
                recDTO = new IntelligentRecDetailDTO();
                SetProperty(detail, recDTO, idcustomer);

                // This path uses Quantity, as Create does. A value of zero or less
                // is added to the return count, so returns stay negative.
                if (detail.Quantity > 0)
                {
                    recDTO.SaleCount = funOperation(0, detail.Quantity.GetValueOrDefault());
                }
                else
                {
                    recDTO.SaleReturnCount = funOperation(0, detail.Quantity.GetValueOrDefault());
                }

                listRecNew.Add(recDTO);
            }
            else
            {
                // Applies the operation to the existing delta, for example -5 + 8 = 3 for an
                // edited sale line.
                if (detail.Quantity > 0)
                {
                    recDTO.SaleCount = funOperation(recDTO.SaleCount.GetValueOrDefault(), detail.Quantity.GetValueOrDefault());
                }
                else
                {
                    recDTO.SaleReturnCount = funOperation(recDTO.SaleReturnCount.GetValueOrDefault(), detail.Quantity.GetValueOrDefault());
                }
            }
        }

        /// <summary>
        /// Builds ten " and "-joined conditions: a non-blank value becomes
        /// "table.freeItemN='value'" with quotes doubled, and a blank one requires the column to be
        /// null or empty.
        /// </summary>
        private string GetFreeItemWhereSqlByDetail(string tableName, Ufida.T.EAP.Domains.DTO detail)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                if (detail.GetFieldValue("freeItem" + i.ToString()) != null && !string.IsNullOrEmpty(detail.GetFieldValue("freeItem" + i.ToString()).ToString()))
                {
                    list.Add(tableName + ".freeItem" + i.ToString() + "='"
                    + detail.GetFieldValue("freeItem" + i.ToString()).ToString().Replace("'", "''") + "'");
                }
                else
                {
                    list.Add("isnull(" + tableName + ".freeItem" + i.ToString() + ",'') = '' ");
                }
            }

            if (list.Count == 0) return " 1=1 ";
            return list.Aggregate((a, b) => a + " and " + b);
        }

        private static object lockObject = new object();
    }
}
