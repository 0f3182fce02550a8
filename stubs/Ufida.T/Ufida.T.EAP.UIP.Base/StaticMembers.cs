// Stand-in helper of the page base: where a page names a platform class (HttpGetter) that the page base also holds as a
// member, the member hands each call on to that class's static methods.
using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace Ufida.T.EAP.UIP.Base
{
    public sealed class StaticMembers : DynamicObject
    {
        private readonly Type type;

        public StaticMembers(Type type)
        {
            this.type = type;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == binder.Name && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                result = null;
                return false;
            }
            try
            {
                result = method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            return true;
        }
    }
}
