// Stand-in for Ufida.T.EAP.Aop.CustomItemUiFunction, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CustomItemUiFunction
    {
        public void AddItem(object toolbarItemInfo)
        {
            throw new NotImplementedException();
        }

        public string GetScript()
        {
            throw new NotImplementedException();
        }
    }
}
