/*
 * Bulk-inserts source rows for a manufacture order's details into
 * MP_ManufactureOrder_SourceRetail. Create reads the table's column layout with a query that
 * returns no rows. It then builds one row for each RetailDispatchParamDTO stored in a detail's
 * SubDetailList dynamic field and writes them all with SqlBulkCopy. The schema read and the bulk
 * copy both use the lazily created DBSession's connection and the transaction of its current
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Ufida.T.EAP.Dal;
using System.Data.SqlClient;
using Ufida.T.MP.DTO;
using Ufida.T.ST.DTO;

namespace Ufida.T.MP.BP
{
    public class ManufactureOrderSourceRetail
    {
        private DBSession dBSession;

        /// <summary>
        /// Created from DBSessionFactory on first read and kept for this instance's lifetime. Every
        /// database call in this class goes through it.
        /// </summary>
        public DBSession CurrentDBSession
        {
            get
            {
                if (dBSession == null)
                {
                    dBSession = DBSessionFactory.getDBSession();
                }
                return dBSession;
            }
        }

        /// <summary>
        /// The order matters: the empty table supplies the columns on which both the bulk-copy
        /// mappings and the row values are keyed.
        /// </summary>
        public void Create(ManufactureOrderDTO dto)
        {
            string sql = GetCommandText();

            DataTable table = InitDataTable(sql);

            SqlBulkCopyExecute(table, "MP_ManufactureOrder_SourceRetail", dto);
        }

        private string GetCommandText()
        {
            // "where 1=0" returns no rows, so Fill brings back only the columns. These names must
            // match the keys BuildDataRow uses, or its dictionary lookups throw
            // KeyNotFoundException.
            return string.Format(@"select 
								id,
								code,
								sequencenumber,
								name,
								quantity,
								baseQuantity,
								unitExchangeRate,
								quantity2,
								subQuantity,
								ts,
								idinventory,
								idbaseunit,
								idsubunit,
								idunit,
								idunit2,
								sourceVoucherId,
								sourceVoucherDetailId,
								retailDeliveryId,
								retailDeliveryDetailId,
								voucherId,
								idManufactureOrderDetailDTO,
								idsourcevouchertype,
								createdTime
								from [dbo].[MP_ManufactureOrder_SourceRetail] where 1=0");
        }

        private DataTable InitDataTable(string selectCommandText)
        {
            DataTable table = new DataTable();

            // The select is enlisted in the session's transaction, because SqlClient rejects a
            // command that lacks it while its connection has a pending local transaction.
            SqlDataAdapter dataAdapter = new SqlDataAdapter
            {
                SelectCommand = new SqlCommand(selectCommandText, CurrentDBSession.Conn as SqlConnection)
                {
                    Transaction = CurrentDBSession.Command.Transaction as SqlTransaction
                }
            };

            dataAdapter.Fill(table);

            return table;
        }

        private void SqlBulkCopyExecute(DataTable table, string tableName, ManufactureOrderDTO dto)
        {
            Dictionary<string, int> columnsDict = new Dictionary<string, int>();

            // Passing the session's transaction makes the insert part of it, so it commits or
            // rolls back with the rest of the session's work.
            using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(CurrentDBSession.Conn as SqlConnection, SqlBulkCopyOptions.Default,
                CurrentDBSession.Command.Transaction as SqlTransaction))
            {
                sqlBulkCopy.DestinationTableName = tableName;

                // Each column is mapped from its source ordinal to the destination column of the
                // same name. The same name-to-ordinal pairs go into columnsDict so rows can be
                // written by name.
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    sqlBulkCopy.ColumnMappings.Add(table.Columns[i].ColumnName, i);
                    columnsDict.Add(table.Columns[i].ColumnName, i);
                }


                // Rows are added after the mappings are set and before WriteToServer runs; with no
                // sub-detail rows the table stays empty.
                SetDataTableValueForDispatchDetailSub(dto, table, columnsDict);

                sqlBulkCopy.WriteToServer(table);
            }
        }

        /// <summary>
        /// Fills one unattached row from a sub-detail and its parent detail. id, code, name, ts,
        /// idbaseunit and idsubunit are DBNull, while voucherId and idManufactureOrderDetailDTO
        /// link back to the order and the detail.
        /// </summary>
        private DataRow BuildDataRow(DataTable table, Dictionary<string, int> colDic, RDRecordDetailDTO subDetail, ManufactureOrderDetailDTO detail, int sequencenumber)
        {
            DataRow row = table.NewRow();

            row[colDic["id"]] = DBNull.Value;
            row[colDic["code"]] = DBNull.Value;
            row[colDic["name"]] = DBNull.Value;
            // The sequence number restarts at 0 for each detail.
            row[colDic["sequencenumber"]] = sequencenumber;

            row[colDic["quantity"]] = subDetail.Quantity;
            row[colDic["quantity2"]] = GetDetailValueToDBValue(subDetail.Quantity2);
            row[colDic["baseQuantity"]] = subDetail.BaseQuantity;
            row[colDic["subQuantity"]] = GetDetailValueToDBValue(subDetail.Quantity2);
            row[colDic["ts"]] = DBNull.Value;
            row[colDic["unitExchangeRate"]] = GetDetailValueToDBValue(subDetail.UnitExchangeRate);
            row[colDic["idinventory"]] = GetDetailValueToDBValue(subDetail.Idinventory);
            row[colDic["idbaseunit"]] = DBNull.Value;
            row[colDic["idsubunit"]] = DBNull.Value;
            row[colDic["idunit"]] = GetDetailValueToDBValue(subDetail.Idunit);
            row[colDic["idunit2"]] = GetDetailValueToDBValue(subDetail.Idunit2);
            row[colDic["sourceVoucherId"]] = GetDetailValueToDBValue(subDetail.SourceVoucherId);
            row[colDic["sourceVoucherDetailId"]] = GetDetailValueToDBValue(subDetail.SourceVoucherDetailId);
            row[colDic["retailDeliveryId"]] = GetDetailValueToDBValue(subDetail.RetailDeliveryId);
            row[colDic["retailDeliveryDetailId"]] = GetDetailValueToDBValue(subDetail.RetailDeliveryDetailId);
            row[colDic["voucherId"]] = GetDetailValueToDBValue(detail.IdmanufactureOrderDTO);
            row[colDic["idManufactureOrderDetailDTO"]] = GetDetailValueToDBValue(detail.ID);
            row[colDic["idsourcevouchertype"]] = GetDetailValueToDBValue(subDetail.IdsourceVoucherType);
            // The process's local clock at the time the row is built.
            row[colDic["createdTime"]] = DateTime.Now;
            return row;
        }

        /// <summary>
        /// Details with no SubDetailList value add no rows, and the value must be a
        /// List&lt;RetailDispatchParamDTO&gt; for the as-cast to succeed. A detail with three
        /// entries yields rows numbered 0, 1 and 2.
        /// </summary>
        private void SetDataTableValueForDispatchDetailSub(ManufactureOrderDTO dto, DataTable table, Dictionary<string, int> colDic)
        {
            foreach (var detail in dto.ManufactureOrderDetails)
            {
                Object subDetailListObj = detail.GetDynamicFieldValue("SubDetailList");
                if (subDetailListObj != null)
                {
                    List<RetailDispatchParamDTO> newSubDetailList = subDetailListObj as List<RetailDispatchParamDTO>;
                    int seqNumber = 0;
                    foreach (RetailDispatchParamDTO newSubDetail in newSubDetailList)
                    {
                        RDRecordDetailDTO subDetail = newSubDetail.DispatchDetail;
                        DataRow row = BuildDataRow(table, colDic, subDetail, detail, seqNumber);
                        table.Rows.Add(row);

                        seqNumber = seqNumber + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Null and DBNull both become DBNull.Value, and any other value is passed on as its
        /// ToString text; for example, a decimal 2.5 becomes "2.5".
        /// </summary>
        private Object GetDetailValueToDBValue(Object fieldValue)
        {
            if (fieldValue == null || fieldValue == System.DBNull.Value)
            {
                return System.DBNull.Value;
            }
            return fieldValue.ToString();
        }

    }
}
