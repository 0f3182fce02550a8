// Stand-in for the available-quantity control (IAvailableControl), which no part holds: it weighs a voucher's quantities
// against the stock module's available quantities, which aren't here, so no voucher is held back.
namespace Ufida.T.SA.Interface
{
    public class AvailableControlService : IAvailableControl
    {
        public void Audit(Ufida.T.SA.DTO.QuantityControlParam param)
        {
        }

        public void Create(Ufida.T.SA.DTO.QuantityControlParam param)
        {
        }

        public void Update(Ufida.T.SA.DTO.QuantityControlParam param)
        {
        }

        public void Delete(Ufida.T.SA.DTO.QuantityControlParam param)
        {
        }

        public void Unaudit(Ufida.T.SA.DTO.QuantityControlParam param)
        {
        }
    }
}
