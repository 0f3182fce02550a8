// Stand-in for Lanmeria.EAP.AopBase.ServiceFactory: the RWS side's name for the platform's service factory; it hands on to
// Ufida.T.EAP.Aop.ServiceFactory (found by name: the Lanmeria stand-ins don't reference the platform's).
using System;
using System.Linq;
using System.Reflection;

namespace Lanmeria.EAP.AopBase
{
    public class ServiceFactory
    {
        /// <summary>The platform's service object, which casts to any service interface.</summary>
        public static object getService()
        {
            Type factory = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType("Ufida.T.EAP.Aop.ServiceFactory", false))
                .FirstOrDefault(t => t != null);
            if (factory == null)
            {
                throw new InvalidOperationException("The platform's service factory is not loaded.");
            }
            return factory.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == "getService" && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                .Invoke(null, null);
        }
    }
}
