// Stand-in for Ufida.T.SCM.Base.ManufactureReportBarCodeType, which no part holds: written from its callers.

namespace Ufida.T.SCM.Base
{
    public enum ManufactureReportBarCodeType
    {
        ManufactureReport,
        ProcessDispatch,
        ProductMaterialDispatch,
        ManufactureOrderProcess,
        ManufactureOrder
    }
}
