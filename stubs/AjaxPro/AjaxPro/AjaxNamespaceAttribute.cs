// Stand-in for AjaxPro.AjaxNamespaceAttribute: the name under which the browser calls a class's [AjaxMethod]s.
using System;

namespace AjaxPro
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Enum)]
    public class AjaxNamespaceAttribute : Attribute
    {
        public AjaxNamespaceAttribute(string clientNamespace)
        {
            ClientNamespace = clientNamespace;
        }

        public string ClientNamespace { get; private set; }
    }
}
