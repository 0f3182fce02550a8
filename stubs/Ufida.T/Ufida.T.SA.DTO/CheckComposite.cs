// Stand-in for Ufida.T.SA.DTO.CheckComposite, which no part holds: the sales imports' checks (the IImportCheck classes
// that the parts hold, such as 006's TaxRateCheck and PersonCheck), run together on a voucher.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.DTO
{
    public class CheckComposite
    {
        /// <summary>Runs each import check on the voucher; each adds its refusals to the list.</summary>
        public static void Check(SADTO dTO, IList<System.Exception> errList)
        {
            foreach (Type check in Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IImportCheck).IsAssignableFrom(t)))
            {
                ((IImportCheck)Activator.CreateInstance(check)).Check(dTO, errList);
            }
        }
    }
}
