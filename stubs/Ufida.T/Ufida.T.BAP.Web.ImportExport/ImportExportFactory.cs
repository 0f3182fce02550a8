// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportExportFactory
    {
        public static ImportAndExport GetImportExportService(Ufida.T.BAP.Web.ImportExport.VoucherType vType, string voucherName)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.Interface.IDataTransfer GetImportExportService()
        {
            throw new NotImplementedException();
        }
    }
}
