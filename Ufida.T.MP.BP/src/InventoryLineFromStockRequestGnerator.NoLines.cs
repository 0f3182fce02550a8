/*
 * Generator that the factory returns for the stock request source type. GenerateInventoryLines has
 * an empty body, so this source adds no inventory lines and never reads dao.
 */
using Ufida.T.AA.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;

using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.Process.Base.domain.MRP.Algorithm;

namespace Ufida.T.MP.BP
{
    public class InventoryLineFromStockRequestGnerator : AbstractInventoryLineGenerator
    {
        public InventoryLineFromStockRequestGnerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option)
        {

        }
        public override void GenerateInventoryLines()
        {
        }
    }
}
