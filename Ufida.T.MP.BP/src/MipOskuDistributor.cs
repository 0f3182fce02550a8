/*
 * Runs the three per-level quantity steps on one operation SKU in a fixed order: gross demand,
 * then actual demand, then suggestion quantity. It then marks the osku computed. All three steps
 * work on the same osku object, so each step receives it as the earlier ones left it.
 */
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;


namespace Ufida.T.MP.BP
{
    public class MipOskuDistributor
    {
        private AbstractMipStepQuantityAlgorithm grossDemandAlgorithm;
        private AbstractMipStepQuantityAlgorithm actualDemandAlgorithm;
        private AbstractMipStepQuantityAlgorithm suggestionQuantityAlgorithm;

        public MipOskuDistributor(CommonAvailableOptionDTO option)
        {
            Initialize(option);
           
        }

        public void Distibute(OpeationSku osku)
        {

            grossDemandAlgorithm.Distribute(osku);


            actualDemandAlgorithm.Distribute(osku);


            suggestionQuantityAlgorithm.Distribute(osku);

            osku.IsComputed = 1;
        }


        /// <summary>
        /// Public and callable again: a new option replaces all three steps at once.
        /// </summary>
        public void Initialize(CommonAvailableOptionDTO option)
        {
            grossDemandAlgorithm = new MipPerlevelGrossDemand(option);
            
            actualDemandAlgorithm = new MipPerlevelActualDemand(option);
           
            suggestionQuantityAlgorithm = new MipPerlevelSuggestionQuantity(option);
        }

    }
}
