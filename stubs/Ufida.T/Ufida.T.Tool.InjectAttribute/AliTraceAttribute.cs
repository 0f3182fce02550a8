// Stand-in for Ufida.T.Tool.InjectAttribute.AliTraceAttribute: marks a method for the cloud's call tracing, naming the argument that traces it.
using System;

namespace Ufida.T.Tool.InjectAttribute
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AliTraceAttribute : Attribute
    {
        public AliTraceAttribute(string argumentName)
        {
            ArgumentName = argumentName;
        }

        public string ArgumentName { get; private set; }
    }
}
