// Stand-in for Ufida.T.GL.DTO.MultiColumnSet.MultiColumnSetController, which no part holds: the general ledger's
// multi-column settings page base, an RWS page whose controls the page hands over through IGetMultiColumnSetControl.
using System;

namespace Ufida.T.GL.DTO.MultiColumnSet
{
    public class MultiColumnSetController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
    }
}
