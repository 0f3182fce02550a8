// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit: a length such as "137px", the same as System.Web's Unit, into which it converts.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public struct Unit
    {
        private readonly System.Web.UI.WebControls.Unit value;

        public Unit(string value)
        {
            this.value = new System.Web.UI.WebControls.Unit(value);
        }

        public Unit(int value)
        {
            this.value = new System.Web.UI.WebControls.Unit(value);
        }

        private Unit(System.Web.UI.WebControls.Unit value)
        {
            this.value = value;
        }

        public double Value
        {
            get { return value.Value; }
        }

        public static Unit Pixel(int n)
        {
            return new Unit(System.Web.UI.WebControls.Unit.Pixel(n));
        }

        public static Unit Percentage(double n)
        {
            return new Unit(System.Web.UI.WebControls.Unit.Percentage(n));
        }

        public static implicit operator System.Web.UI.WebControls.Unit(Unit unit)
        {
            return unit.value;
        }

        public static implicit operator Unit(System.Web.UI.WebControls.Unit unit)
        {
            return new Unit(unit);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public static System.Web.UI.WebControls.Unit Parse(string p0)
        {
            return System.Web.UI.WebControls.Unit.Parse(p0);
        }

        public Unit(double p0, UnitType pixel)
        {
            this.value = new System.Web.UI.WebControls.Unit(p0, (System.Web.UI.WebControls.UnitType)pixel);
        }

        public static implicit operator Unit(int n)
        {
            return new Unit(n);
        }
    }
}
