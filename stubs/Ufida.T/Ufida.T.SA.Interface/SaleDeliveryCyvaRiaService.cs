// Stand-in for the platform's ISaleDeliveryCyvaRiaService: hands each call on to part 006's SaleDeliveryForCyvaRia,
// which does the work (the stand-ins reference no part, so the class is named by type and assembly).
using System;
using System.Reflection;

namespace Ufida.T.SA.Interface
{
    public class SaleDeliveryCyvaRiaService : ISaleDeliveryCyvaRiaService
    {
        private const string PartClass = "Ufida.T.SA.BP.SaleDeliveryForCyvaRia, Ufida.T.SA.BP";

        public string GetCyvariaSearchPlanId()
        {
            return (string)Call("GetCyvariaSearchPlanId");
        }

        public string GetNormalSearchPlanId()
        {
            return (string)Call("GetNormalSearchPlanId");
        }

        private static object Call(string method)
        {
            Type type = Type.GetType(PartClass, true);
            try
            {
                return type.GetMethod(method, Type.EmptyTypes).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
