// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportExportFactory
    {
        /// <summary>The engine that moves an import's rows between its workbooks and DTOs, of any kind.</summary>
        public static ImportAndExport GetImportExportService(Ufida.T.BAP.Web.ImportExport.VoucherType vType, string voucherName)
        {
            return new ImportAndExport();
        }

        /// <summary>The import engine, which takes the rows that the workbook's reading gave.</summary>
        public static Ufida.T.AA.Interface.IDataTransfer GetImportExportService()
        {
            return new ImportExportService();
        }
    }
}
