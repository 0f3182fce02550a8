// Stand-in for Lanmeria.EAP.TSystem.Web.UI.ToolboxDataAttribute: the markup a designer's toolbox writes for a control.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxDataAttribute : Attribute
    {
        public ToolboxDataAttribute(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }
}
