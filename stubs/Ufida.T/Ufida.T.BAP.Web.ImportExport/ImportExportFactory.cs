// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportExportFactory
    {
        /// <summary>The engine that moves an archive's rows between its workbooks and DTOs (Archive; Emp: a user-defined
        /// archive's, by its layout); the other kinds aren't rebuilt.</summary>
        public static ImportAndExport GetImportExportService(Ufida.T.BAP.Web.ImportExport.VoucherType vType, string voucherName)
        {
            if (vType != VoucherType.Archive && vType != VoucherType.Emp)
            {
                throw new NotImplementedException();
            }
            return new ImportAndExport();
        }

        public static Ufida.T.AA.Interface.IDataTransfer GetImportExportService()
        {
            throw new NotImplementedException();
        }
    }
}
