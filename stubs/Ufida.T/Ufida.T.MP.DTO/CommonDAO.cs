// Stand-in for Ufida.T.MP.DTO.CommonDAO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.MP.DTO
{
    public class CommonDAO
    {
        public List<InventoryLine> QueryInventoryLines(string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public dynamic CountByOsku(string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public void UpdateStepProcess(MpCommonProcessDTO process)
        {
            throw new NotImplementedException();
        }

        public void UpdateInventoryLine(InventoryLine inventoryLcLine)
        {
            throw new NotImplementedException();
        }

        public void AddStopWatch(MpCommonStopWatchDTO sw)
        {
            throw new NotImplementedException();
        }

        public System.Data.SqlClient.SqlParameter GetSqlParameter(string p0, SqlDbType varChar, ParameterDirection input, object p3)
        {
            throw new NotImplementedException();
        }

        public void ExecuteProcedure(string p0, List<System.Data.SqlClient.SqlParameter> sqlParameterList)
        {
            throw new NotImplementedException();
        }

        public void ExecuteNonQuery(string updatedSql)
        {
            throw new NotImplementedException();
        }

        public DataTable GetMergedResult(string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public void ClearStopWatchData(MpCommonStopWatchDTO entity)
        {
            throw new NotImplementedException();
        }

        public void UpdateMergedResult(DataTable dt, string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public List<MpCommonProcessDTO> InitStepProcess(string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public string StopWatchStatisticsByTable(string tableName, string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public string AddStopWatchByResult(string code, string name, string idUser, string voucherTypeCode, bool isMerge, ref DateTime startTime)
        {
            throw new NotImplementedException();
        }

        public List<Sku> QuerySku(InventoryLine inventoryLcLine, string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.MP.BP.OpeationSku> QueryOperationSkus(Sku sku, string idUser, string voucherTypeCode)
        {
            throw new NotImplementedException();
        }

        public dynamic QueryAq(Sku sku)
        {
            throw new NotImplementedException();
        }

        public void UpdateOperationSkus(List<Ufida.T.MP.BP.OpeationSku> operationSkus)
        {
            throw new NotImplementedException();
        }
    }
}
