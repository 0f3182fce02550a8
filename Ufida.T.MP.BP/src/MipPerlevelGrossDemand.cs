/*
 * Derives a child line's gross demand from its parent's suggested quantity, so the parent must
 * already have its SuggestionQuantity set. A root line, with no Parent, is left untouched.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.Process.Base.Service;
using Ufida.T.DI.Report.DTO;
using Ufida.T.FW.ValueList;
using Ufida.T.UA.OM.Interface;
using Ufida.T.UA.OM.DTO;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.QueryExt.DAO;
using Ufida.T.Mobile.InventorySet.DTO;

namespace Ufida.T.MP.BP
{
    public class MipPerlevelGrossDemand : AbstractMipStepQuantityAlgorithm {
        public MipPerlevelGrossDemand(CommonAvailableOptionDTO option)
            : base(option) {
        }
        public override void Distribute(OpeationSku osku) {
            OpeationSku parent = osku.Parent;

            if (parent != null) {
                // Scales the parent's suggestion by usage per produced quantity. Example: parent
                // suggestion 50, RequiredQuantity 2 and ProduceQuantity 1 give 100.
                osku.GrossDemand = ((parent.SuggestionQuantity * osku.RequiredQuantity) / osku.ProduceQuantity);
                // With draw-material calculation type "1" the waste share is added, and each part
                // is formatted before the sum. Example: 100 at WasteRate 0.05 gives 105.
                if (SCMOption.CalculateTypeOfDrawMaterial == "1") {
                    osku.GrossDemand = SCMFormat.FormatQuantity(osku.GrossDemand) + SCMFormat.FormatQuantity((osku.GrossDemand * osku.WasteRate));
                }
                osku.GrossDemand = SCMFormat.FormatQuantity(osku.GrossDemand);
            }
        }
    }
}
