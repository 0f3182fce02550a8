/*
 * Base for one quantity step applied to an OpeationSku: subclasses keep the shared option and
 * implement Distribute.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public abstract class AbstractMipStepQuantityAlgorithm
    {
        protected CommonAvailableOptionDTO option;

        public AbstractMipStepQuantityAlgorithm(CommonAvailableOptionDTO option)
        {
            this.option = option;
        }

        public abstract void Distribute(OpeationSku osku);
    }
}
