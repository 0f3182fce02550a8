// Stand-in for Ufida.T.EAP.Aop.ServiceFactory, the platform's service locator: finds the implementation of a service interface among the loaded assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Ufida.T.EAP.Aop
{
    public class ServiceFactory
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private static List<Type> candidates;

        private static List<Type> loadedTypes;

        /// <summary>The registered implementation of T; where none is, for an interface a proxy that names the missing one, else null.</summary>
        public static T getService<T>()
        {
            object service = getService(typeof(T));
            return service is T ? (T)service : default(T);
        }

        /// <summary>The same, on an instance.</summary>
        public T GetService<T>()
        {
            return getService<T>();
        }

        /// <summary>One object that casts to any service interface and hands each call to that interface's implementation.</summary>
        public static object getService()
        {
            return new ServiceProxy().GetTransparentProxy();
        }

        /// <summary>The one instance of the implementation of a service type, or null where none is loaded.</summary>
        public static object Resolve(Type serviceType)
        {
            lock (sync)
            {
                object instance;
                if (instances.TryGetValue(serviceType, out instance))
                {
                    return instance;
                }
                Type implementation = FindImplementation(serviceType);
                if (implementation != null)
                {
                    instance = instances.Values.FirstOrDefault(i => i != null && i.GetType() == implementation) ?? Activator.CreateInstance(implementation);
                }
                instances[serviceType] = instance;
                return instance;
            }
        }

        private static Type FindImplementation(Type serviceType)
        {
            // A part's class does the work where one implements the service; a stand-in only where none does.
            return Candidates()
                .Where(t => serviceType.IsAssignableFrom(t))
                .OrderBy(t => t.Assembly == typeof(ServiceFactory).Assembly ? 1 : 0)
                .FirstOrDefault();
        }

        private static List<Type> Candidates()
        {
            return candidates ?? (candidates = LoadedTypes().Where(IsCandidate).ToList());
        }

        /// <summary>Every type of the loaded assemblies, bin's assemblies loaded first (once).</summary>
        internal static List<Type> LoadedTypes()
        {
            if (loadedTypes != null)
            {
                return loadedTypes;
            }
            string bin = Path.GetDirectoryName(typeof(ServiceFactory).Assembly.Location);
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            {
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(dll));
                }
                catch (Exception)
                {
                }
            }
            List<Type> all = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                try
                {
                    all.AddRange(assembly.GetTypes());
                }
                catch (ReflectionTypeLoadException e)
                {
                    all.AddRange(e.Types.Where(t => t != null));
                }
            }
            return loadedTypes = all;
        }

        private static bool IsCandidate(Type t)
        {
            try
            {
                return t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(System.Web.UI.Control).IsAssignableFrom(t)
                    && t.GetInterfaces().Length > 0 && t.GetConstructor(Type.EmptyTypes) != null;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>The object that getService() answers: each call goes to the implementation of the called method's interface.</summary>
        private class ServiceProxy : RealProxy, IRemotingTypeInfo
        {
            public ServiceProxy() : base(typeof(MarshalByRefObject))
            {
            }

            public string TypeName { get; set; }

            /// <summary>Where set, told of each call's end; the call then answers no result and throws nothing.</summary>
            public AyncListener Listener { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                // Not the binder's own interface: a dynamic argument would have it bind through the proxy forever.
                return fromType.IsInterface && fromType != typeof(System.Dynamic.IDynamicMetaObjectProvider);
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                MethodInfo method = (MethodInfo)call.MethodBase;
                Type serviceType = method.DeclaringType;
                if (serviceType == typeof(object))
                {
                    return new ReturnMessage(method.Invoke(this, call.Args), null, 0, call.LogicalCallContext, call);
                }
                object service = Resolve(serviceType);
                if (service == null)
                {
                    return new ReturnMessage(new NotImplementedException("No service implements " + serviceType.FullName + "." + method.Name), call);
                }
                object[] args = call.Args;
                object result;
                try
                {
                    result = method.Invoke(service, args);
                    BoxNullableOutArgs(method, args);
                }
                catch (TargetInvocationException e)
                {
                    if (Listener == null)
                    {
                        return new ReturnMessage(e.InnerException, call);
                    }
                    Listener.notify(false, e.InnerException, method.Name);
                    return NoResult(method, args, call);
                }
                if (Listener == null)
                {
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                Listener.notify(true, result, method.Name);
                return NoResult(method, args, call);
            }

            /// <summary>A call's answer where the listener has its result: the return type's default.</summary>
            private static IMessage NoResult(MethodInfo method, object[] args, IMethodCallMessage call)
            {
                object none = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
                return new ReturnMessage(none, args, args.Length, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Mono copies an out or ref argument back from the bytes of its box, and a boxed Nullable is its bare value, so
        /// HasValue would stay false: such a value goes back in a box of the Nullable type itself, with both its fields set.
        /// </summary>
        private static void BoxNullableOutArgs(MethodInfo method, object[] args)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length && i < args.Length; i++)
            {
                Type nullable = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : null;
                if (args[i] == null || nullable == null || Nullable.GetUnderlyingType(nullable) == null)
                {
                    continue;
                }
                object box = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(nullable);
                nullable.GetField("value", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(box, args[i]);
                nullable.GetField("hasValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(box, true);
                args[i] = box;
            }
        }

        /// <summary>The service of the interface's full name: the object that getService() answers, which the caller casts.</summary>
        public static object getService(string serviceName)
        {
            return getService();
        }

        public static object getAyncService()
        {
            // The asynchronous form: the same services, whose calls here run to their end before they return.
            return getService();
        }

        public static object getAyncService(object p0)
        {
            // The asynchronous form: the same services, whose calls here run to their end before they return; the
            // listener is told of each call's end, and its result reaches the caller only through the listener.
            return p0 is AyncListener ? new ServiceProxy { Listener = (AyncListener)p0 }.GetTransparentProxy() : getService();
        }

        public static T getAyncService<T>(object p0)
        {
            // The asynchronous form: the same services, whose calls here run to their end before they return.
            return getService<T>();
        }

        /// <summary>The implementation of the service type; for an interface with none, the proxy that names it.</summary>
        public static object getService(Type serviceType)
        {
            return Resolve(serviceType) ?? (serviceType.IsInterface ? getService() : null);
        }

        /// <summary>Runs the work on a thread of the pool.</summary>
        public static void Async(System.Action work)
        {
            System.Threading.Tasks.Task.Run(work);
        }

        /// <summary>The services for a call with parameters: the object that getService() answers.</summary>
        public static object getService(CallParas paras)
        {
            return getService();
        }

        /// <summary>Runs the work on a thread of its own; the thread started.</summary>
        public static System.Threading.Thread AsyncByThread(System.Action p0)
        {
            var thread = new System.Threading.Thread(() => p0()) { IsBackground = true };
            thread.Start();
            return thread;
        }
    }
}
