// Stand-in for Ufida.T.Process.Base.GetBomByInventoryAndMustInputFreeitemProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class GetBomByInventoryAndMustInputFreeitemProcessor
    {
        /// <summary>The default BOM of the inventory of the line given as "dto" (MPUaUtil's), as the response's Result.</summary>
        public dynamic Execute(Request request)
        {
            var dto = (Ufida.T.EAP.Domains.DTO)request.Param["dto"];
            var line = new Ufida.T.MP.DTO.ManufactureOrderDetailDTO { Inventory = dto.GetFieldValue("Inventory"), Idinventory = dto.GetFieldValue("Idinventory") };
            return new Response { Result = Ufida.T.UA.MP.MPUaUtil.GetBomByInventoryAndMustInputFreeitem(line) };
        }
    }
}
