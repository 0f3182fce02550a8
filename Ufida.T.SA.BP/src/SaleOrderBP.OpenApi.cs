using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.BAP.Base.VoucherAPI;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;
using Ufida.T.SA.BP;
using Ufida.T.SA.BP.BEHelper;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface.BP;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.UA.External;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.Aop;

namespace Ufida.T.SA.BP
{
    partial class SaleOrderBP : Ufida.T.SA.Interface.ISaleOrderService
    {
    }
}
