// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageToolbarItem, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ImageToolbarItem
    {
        public ImageToolbarItem()
        {
        }

        public ImageToolbarItem(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public ImageToolbarItem(string p0, string p1, bool p2)
        {
            throw new NotImplementedException();
        }

        public bool Visible { get; set; }
    }
}
