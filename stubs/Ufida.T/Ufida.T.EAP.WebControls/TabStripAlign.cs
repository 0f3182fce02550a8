// Stand-in for Ufida.T.EAP.WebControls.TabStripAlign, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class TabStripAlign
    {
        public static dynamic Left { get; set; }

        public static dynamic Justify { get; set; }
        public static dynamic Top { get; set; }
    }
}
