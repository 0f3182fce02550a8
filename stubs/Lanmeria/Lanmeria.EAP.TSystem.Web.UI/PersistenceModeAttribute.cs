// Stand-in for Lanmeria.EAP.TSystem.Web.UI.PersistenceModeAttribute: marks how a control's property is kept in markup.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PersistenceModeAttribute : Attribute
    {
        public PersistenceModeAttribute(PersistenceMode mode)
        {
            Mode = mode;
        }

        public PersistenceMode Mode { get; private set; }
    }
}
