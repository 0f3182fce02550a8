// Stand-in for Ufida.T.EAP.WebControls.MultiRefTextBox: the platform's reference box that picks several values.
namespace Ufida.T.EAP.WebControls
{
    public class MultiRefTextBox : RefTextBox
    {
        public string DropDownWhere { get; set; }

        public bool ReadOnly { get; set; }
    }
}
