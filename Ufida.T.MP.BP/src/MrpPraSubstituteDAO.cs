/*
 * Loads the substitute operation SKUs recorded for one main operation SKU. It selects the
 * MP_OperationSku rows whose idMainOperationSKU equals the main SKU's ID and whose isSubstitute
 * flag is 1, in ascending subPriority. It then maps each row onto a new OpeationSku by reflection,
 * matching each property to the column of the same name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DTO;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Query;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpPraSubstituteDAO
    {
        private ITimeAqOption aqOption;

        public MrpPraSubstituteDAO(ITimeAqOption aqOption)
        {
            this.aqOption = aqOption;
        }


        /// <summary>
        /// 查询替代物料
        /// </summary>
        /// <param name="mainOsku"></param>
        /// <returns></returns>
        public List<OpeationSku> QueryOperationSkuSubstitutes(OpeationSku mainOsku)
        {
            List<OpeationSku> dstOsres = new List<OpeationSku>();
            // The property list is read once and reused for every row. Each property name that is
            // not filtered out below must exist as a column in the result, because the reader is
            // indexed by that name.
            PropertyInfo[] props = typeof(OpeationSku).GetProperties();
            DBSession session = DBSessionFactory.getDBSession();

            string selectfielsStr = @"ID,IdInventory,IdSku,IdBom,InvLev,DemandingDate,ManufactureLeadTime,PurchaseLeadTime,OperationDate,SuggestionType,AvailableQuantity,GrossDemand,
                                    ActualDemand, SuggestionQuantity, OpeningQuantity, ClosingQuantity, IsComputed, IdComputeVoucher, IdSourceVoucherType, IdSourceDetailId, UnitType,
                                    IdBomRelation, IdBomRelationParent, ProduceBatch,ProduceMinBatch, WasteRate, YieldRate, ProduceQuantity,
                                    RequiredQuantity,IsEnd,IsTop,IsMadeSelf,IsMadeRequest,IsPurchase,Code,SortNo";
            selectfielsStr = " * ";

            var sql = string.Empty;
            // Selecting all columns lets every mapped property find its column by name. Sorting by
            // subPriority ascending puts the lowest subPriority substitute first in the returned
            // list.
            sql += "SELECT " + selectfielsStr + " FROM MP_OperationSku WHERE idMainOperationSKU={0} and isSubstitute=1 ";
            sql += " ORDER BY subPriority asc";

            // The main SKU's ID is written as text into the {0} slot. For example, ID 57 gives
            // idMainOperationSKU=57.
            sql = string.Format(sql, mainOsku.ID.ToString());

            // The query runs on the session's command object, whose type and text are overwritten
            // here.
            SqlCommand command = session.Command as SqlCommand;
            command.CommandType = CommandType.Text;
            command.CommandText = sql;

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    OpeationSku osku = new OpeationSku();
                    foreach (PropertyInfo prop in props)
                    {
                        // Properties named in MrpPraDistibuteDAO.OperationSkuFilterFields are
                        // never read. A DBNull column is also skipped, so that property keeps its
                        // default value.
                        if (!MrpPraDistibuteDAO.OperationSkuFilterFields.ContainsKey(prop.Name))
                        {
                            if (reader[prop.Name] != System.DBNull.Value)
                                prop.SetValue(osku, reader[prop.Name], null);
                        }
                    }
                    dstOsres.Add(osku);
                }
            }
            // The list is empty when the main SKU has no substitute rows.
            return dstOsres;
        }

    }
}
