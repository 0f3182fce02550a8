// Stand-in for Ufida.T.GL.DTO.AccountPeriodBegin.IAccountPeriodBeginService, which no part holds: written from its callers
// (the opening balance check reads the balances; the opening balance entry and import write them).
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

        /// <summary>Sets the opening balance of an account's auxiliary item (AccountCode, AuxItem, Amount).</summary>
        void SavePeriodBeginAux(Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO balance);

        /// <summary>Sets a detail of an auxiliary item's opening balance (AccountCode, AuxItem, Detail, Amount).</summary>
        void SavePeriodBeginAuxDetail(Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO balance);
    }
}
