// Stand-in for Ufida.T.EAP.WebControls.TextBox, which no part holds: written from its callers.

namespace Ufida.T.EAP.WebControls
{
    public class TextBox
    {
    }
}
