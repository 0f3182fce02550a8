// Stand-in for Lanmeria.EAP.RWS.Base.Controllers.ControlRelation, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.Base.Controllers
{
    public class ControlRelation
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public List<ControlRelation> Children { get; set; }
    }
}
