// Stand-in for Ufida.T.GL.DTO.AccountPeriodBegin.IAccountPeriodBeginService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.GL.DTO.AccountPeriodBegin
{
    public interface IAccountPeriodBeginService
    {
        Dictionary<object, Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO> GetAllPeriodBegin();

        Dictionary<object, System.Collections.IList> GetAllPeriodBeginAux();

        Dictionary<object, System.Collections.IList> GetAllPeriodBeginAuxDetail();

        bool PeriodBeginAndBanlaceChecking(Dictionary<object, Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAux);

        bool AccountPeriodBeginAndAuxAccPeriodBeginChecking(Dictionary<object, Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAux);

        bool AuxAccPeriodBeginAndAuxAccPeriodBeginDetailChecking(Dictionary<object, Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAux, Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAuxDetail);

        /// <summary>Sets an account's opening balance (AccountCode, Amount).</summary>
        void SavePeriodBegin(Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO balance);
    }
}
