// Stand-in for Lanmeria.EAP.RWS.Base.Abstractions.RwsControlAttribute: names the context class of an RWS user control.
using System;

namespace Lanmeria.EAP.RWS.Base.Abstractions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RwsControlAttribute : Attribute
    {
        public RwsControlAttribute(Type contextType)
        {
            ContextType = contextType;
        }

        public Type ContextType { get; private set; }
    }
}
