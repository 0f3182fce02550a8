// Stand-in for Ufida.T.SA.DTO.MiniProgramAdapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MiniProgramAdapter
    {
        /// <summary>The view model of the voucher: the adapter's own GetData (each voucher's adapter declares one, which
        /// OrderShareTemplate calls through this type).</summary>
        public global::Lanmeria.T.MiniProgram.Model.MiniProgramViewModelDataResponse GetData(SADTO dto)
        {
            System.Reflection.MethodInfo own = null;
            for (Type type = GetType(); own == null && type != typeof(MiniProgramAdapter); type = type.BaseType)
            {
                own = type.GetMethod("GetData", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly, null, new[] { typeof(SADTO) }, null);
            }
            if (own == null) throw new NotImplementedException();
            try
            {
                return (global::Lanmeria.T.MiniProgram.Model.MiniProgramViewModelDataResponse)own.Invoke(this, new object[] { dto });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
