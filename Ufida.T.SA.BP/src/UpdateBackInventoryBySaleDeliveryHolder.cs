/*
 * Keeps the per-inventory sale and sale-return totals in AA_Inventory_Sale in step with a sale
 * delivery. On create, SQL sums the saved detail rows per inventory and adds the sums directly. On
 * delete and update, AddDic folds the DTO details into a dictionary of per-inventory deltas, and
 * UpdateBackInventory applies them as one additive UPDATE per inventory id. Positive base
 * quantities go to SaleCount and negative ones to SaleReturnCount.
 */
using Ufida.T.AA.DTO;
using Ufida.T.EAP.BusinessApplication;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ufida.T.SA.BP
{
    public class UpdateBackInventoryBySaleDeliveryHolder : AbstactUpdateBackByNoSourceRelation
    {
        /// <summary>
        /// Reads the detail rows from the database by delivery id, so they must already be stored
        /// under dto.ID.
        /// </summary>
        protected override void Create(SaleDeliveryDTO dto)
        {
            // Only non-gift lines with positive quantity and the given flag value are summed per
            // inventory, and null counts are treated as zero.
            string sqlTmp = @"update AA_Inventory_Sale set SaleCount = isnull(SaleCount,0) + isnull(detail.baseQuantity,0) from  AA_Inventory_Sale
                inner join AA_Inventory Inventory ON Inventory.id = AA_Inventory_Sale.idInventory
                inner join(
                select sum(baseQuantity) as baseQuantity, idinventory
                from SA_SaleDelivery_b
                where idSaleDeliveryDTO = {0} and baseQuantity > 0 and isPresent=0  and RefundDifferenceFlag=51185 group by idinventory ) detail
                  ON detail.idinventory = Inventory.id  ";
            // The id is formatted into the SQL text, so a missing id would give an invalid
            // statement.
            if(dto.ID ==null || string.IsNullOrEmpty(dto.ID.ToString()))
            {
                throw new System.Exception("Create UpdateBackInventoryBySaleDeliveryHolder,DTO.ID can not null");
            }

            sqlTmp = string.Format(sqlTmp, dto.ID.ToString());
            //修改已发货对应库存属性
            DBSession dBSession = DBSessionFactory.getDBSession();
            dBSession.executeNonQuery(sqlTmp);

            // Negative quantities make SaleReturnCount grow by a negative sum; lines of -2 and -3
            // add -5.
            string sqlTmp1 = @"update AA_Inventory_Sale set SaleReturnCount = isnull(SaleReturnCount,0) + isnull(detail.baseQuantity,0) from  AA_Inventory_Sale
                inner join AA_Inventory Inventory ON Inventory.id = AA_Inventory_Sale.idInventory
                inner join(
                select sum(baseQuantity) as baseQuantity, idinventory
                from SA_SaleDelivery_b
                where idSaleDeliveryDTO = {0} and baseQuantity < 0 and isPresent=0  and RefundDifferenceFlag=51185 group by idinventory ) detail
                  ON detail.idinventory = Inventory.id  ";
            sqlTmp1 = string.Format(sqlTmp1, dto.ID.ToString());
            //修改已发货对应库存属性
            dBSession.executeNonQuery(sqlTmp1);


        }

        /// <summary>
        /// Subtracting each quantity from zero negates it: a line of 4 gives a SaleCount delta of
        /// -4, and a line of -3 gives a SaleReturnCount delta of +3.
        /// </summary>
        protected override void Delete(SaleDeliveryDTO dto)
        {
            //获取需变更到库存的字典。内容为：库存ID，库存列表
            Dictionary<int, InventoryDTO> dic = new Dictionary<int, InventoryDTO>();
            foreach (var item in dto.SaleDeliveryDetails)
            {
                if (!item.IsPresent && item.RefundDifferenceFlag.Code != RefundDifferenceFlag.RefundDifference.Code)
                    AddDic(dic, item,(a,b)=> a- b);
            }
            UpdateBackInventory(dic);
        }
        private void UpdateBackInventory(Dictionary<int,InventoryDTO> dic)
        {
            List<KeyValuePair<int, InventoryDTO>> lst = dic.ToList();
            DBSession dBSession = DBSessionFactory.getDBSession();
            // Statements run in ascending inventory id order, and a delta that AddDic left null
            // becomes 0 and changes nothing.
            foreach (var item in lst.OrderBy(a=>a.Key))
            {
                decimal inventorySaleCount = item.Value.SaleCount.GetValueOrDefault();
                decimal inventorySaleReturnCount = item.Value.SaleReturnCount.GetValueOrDefault();
                // InvariantCulture keeps '.' as the decimal separator in the SQL text whatever the
                // thread culture.
                string sql = "update AA_Inventory_Sale set SaleCount=isnull(SaleCount,0) + " +inventorySaleCount.ToString(CultureInfo.InvariantCulture)+ ",SaleReturnCount=isnull(SaleReturnCount,0) +"+inventorySaleReturnCount.ToString(CultureInfo.InvariantCulture)+" where idinventory=" + item.Key.ToString(CultureInfo.InvariantCulture);

                dBSession.executeNonQuery(sql);
            }
            
        }

        /// <summary>
        /// Creates the entry starting from zero on the first line for an inventory; funOperation
        /// decides whether the quantity is added or subtracted.
        /// </summary>
        private void AddDic(Dictionary<int,InventoryDTO> dic,SaleDeliveryDetailDTO detail,
            System.Func<decimal,decimal,decimal> funOperation)
        {
            int key = int.Parse(detail.Idinventory.ToString());
            if(dic.ContainsKey(key))
            {
                // A null or zero quantity fails this test and lands in SaleReturnCount, where it
                // adds zero.
                if (detail.BaseQuantity > 0)
                    dic[key].SaleCount =
                        funOperation.Invoke(dic[key].SaleCount.GetValueOrDefault(), detail.BaseQuantity.GetValueOrDefault());
                else
                    dic[key].SaleReturnCount = funOperation.Invoke(dic[key].SaleReturnCount.GetValueOrDefault(), detail.BaseQuantity.GetValueOrDefault());
            }
            else
            {
                InventoryDTO inventory = new InventoryDTO();
                inventory.ID = key;
                if (detail.BaseQuantity > 0)
                    inventory.SaleCount = funOperation(0, detail.BaseQuantity.GetValueOrDefault());
                else
                    inventory.SaleReturnCount = funOperation(0, detail.BaseQuantity.GetValueOrDefault());
                dic.Add(key, inventory);
            }

        }

        /// <summary>
        /// Old lines are subtracted and new lines added, which gives net deltas; old 5 and new 8 on
        /// one inventory give -5, then +3.
        /// </summary>
        private Dictionary<int,InventoryDTO> GetDictionary(SaleDeliveryDTO oldDto,SaleDeliveryDTO newDto)
        {
            //注意不能取delete状态的明细，因为如果前面是save操作，DelDto-》 oldDTO,传入的新数量做了修改, lastDTO已经将明细删了
            //获取需变更到库存的字典。内容为：库存ID，库存列表
            Dictionary<int, InventoryDTO> dic = new Dictionary<int, InventoryDTO>();
            //循环旧的明细
            foreach (var item in oldDto.SaleDeliveryDetails)
            {
                if (!item.IsPresent && item.RefundDifferenceFlag.Code != RefundDifferenceFlag.RefundDifference.Code)
                    AddDic(dic, item, (a,b)=>a-b);
            }
            foreach (var item in newDto.SaleDeliveryDetails)
            {
                // New lines marked deleted are left out, so only their old quantity, subtracted
                // above, takes effect.
                if (!item.IsPresent && item.RefundDifferenceFlag.Code != RefundDifferenceFlag.RefundDifference.Code
                    && item.Status != Ufida.T.EAP.Domains.DTOStatus.DeleteStatus)
                    AddDic(dic, item,(a,b)=>a+b);
            }
            return dic;
        }

        protected override void Update(SaleDeliveryDTO oldDto, SaleDeliveryDTO newDto)
        {
            //获取需变更到库存的字典。内容为：库存ID，库存列表
            Dictionary<int, InventoryDTO> dic = GetDictionary(oldDto,newDto);

            UpdateBackInventory(dic);
        }
    }
}
