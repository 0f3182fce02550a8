// Stand-in for Ufida.T.EAP.Aop.AyncListener, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public interface AyncListener
    {
        /// <summary>Told when a call through the asynchronous service ends: whether it succeeded, its result or its
        /// exception, and the method's name.</summary>
        void notify(bool sucess, object returnObj, string methodName);
    }
}
