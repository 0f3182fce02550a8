// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.FindMrpPraByRelationFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public class FindMrpPraByRelationFactory
    {
        public static dynamic Instance { get; set; }
    }
}
