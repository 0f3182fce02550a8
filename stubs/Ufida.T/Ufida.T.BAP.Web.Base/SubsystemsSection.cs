// Stand-in for Ufida.T.BAP.Web.Base.SubsystemsSection, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.BAP.Web.Base
{
    public class SubsystemsSection
    {
        public DataRow Subsystems { get; set; }
    }
}
