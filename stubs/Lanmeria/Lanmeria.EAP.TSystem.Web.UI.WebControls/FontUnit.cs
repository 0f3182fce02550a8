// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit: a font size such as "12px", the same as System.Web's FontUnit, into which it converts.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public struct FontUnit
    {
        private readonly System.Web.UI.WebControls.FontUnit value;

        public FontUnit(string value)
        {
            this.value = new System.Web.UI.WebControls.FontUnit(value);
        }

        public static implicit operator System.Web.UI.WebControls.FontUnit(FontUnit unit)
        {
            return unit.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
