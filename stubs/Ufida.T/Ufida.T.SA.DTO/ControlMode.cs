// Stand-in for Ufida.T.SA.DTO.ControlMode, which no part holds: how a sales control acts when it fails
// (0 tip, 1 password, 2 veto), set from a number or from a SaleControlMode.
namespace Ufida.T.SA.DTO
{
    public struct ControlMode
    {
        private readonly int value;

        private ControlMode(int value)
        {
            this.value = value;
        }

        public static readonly ControlMode Tip = new ControlMode(0);
        public static readonly ControlMode Password = new ControlMode(1);
        public static readonly ControlMode Veto = new ControlMode(2);

        public static implicit operator ControlMode(int value)
        {
            return new ControlMode(value);
        }

        public static implicit operator ControlMode(SaleControlMode mode)
        {
            return new ControlMode((int)mode);
        }

        public static implicit operator int(ControlMode mode)
        {
            return mode.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
