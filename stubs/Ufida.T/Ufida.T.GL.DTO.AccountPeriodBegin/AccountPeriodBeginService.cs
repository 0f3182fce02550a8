// Stand-in for the general ledger's opening balance service (IAccountPeriodBeginService), which no part holds: the
// opening balances by account (and their auxiliary balances and details, by account) are kept in memory; no opening
// balance entry is here, so they start empty. The checks compute from the balances they are given.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.GL.DTO.AccountPeriodBegin
{
    public class AccountPeriodBeginService : IAccountPeriodBeginService
    {
        private readonly Dictionary<object, AccountPeriodBeginDTO> periodBegin = new Dictionary<object, AccountPeriodBeginDTO>();
        private readonly Dictionary<object, IList> periodBeginAux = new Dictionary<object, IList>();
        private readonly Dictionary<object, IList> periodBeginAuxDetail = new Dictionary<object, IList>();

        public Dictionary<object, AccountPeriodBeginDTO> GetAllPeriodBegin()
        {
            lock (periodBegin)
            {
                return new Dictionary<object, AccountPeriodBeginDTO>(periodBegin);
            }
        }

        public Dictionary<object, IList> GetAllPeriodBeginAux()
        {
            lock (periodBegin)
            {
                return new Dictionary<object, IList>(periodBeginAux);
            }
        }

        public Dictionary<object, IList> GetAllPeriodBeginAuxDetail()
        {
            lock (periodBegin)
            {
                return new Dictionary<object, IList>(periodBeginAuxDetail);
            }
        }

        /// <summary>Sets an account's opening balance (AccountCode, Amount), replacing the one kept.</summary>
        public void SavePeriodBegin(AccountPeriodBeginDTO balance)
        {
            lock (periodBegin)
            {
                periodBegin[balance.AccountCode] = balance;
            }
        }

        /// <summary>The trial balance of the opening balances: the debits equal the credits.</summary>
        public bool PeriodBeginAndBanlaceChecking(Dictionary<object, AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, IList> dicAccountPeriodBeginAux)
        {
            return dicAccountPeriodBegin.Values.Sum(b => b.Amount) == 0;
        }

        /// <summary>Each account's opening balance equals the sum of its auxiliary balances.</summary>
        public bool AccountPeriodBeginAndAuxAccPeriodBeginChecking(Dictionary<object, AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, IList> dicAccountPeriodBeginAux)
        {
            return dicAccountPeriodBeginAux.All(aux =>
            {
                AccountPeriodBeginDTO begin;
                return Sum(aux.Value) == (dicAccountPeriodBegin.TryGetValue(aux.Key, out begin) ? begin.Amount : 0);
            });
        }

        /// <summary>Each account's auxiliary balances sum to the sum of their details.</summary>
        public bool AuxAccPeriodBeginAndAuxAccPeriodBeginDetailChecking(Dictionary<object, AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, IList> dicAccountPeriodBeginAux, Dictionary<object, IList> dicAccountPeriodBeginAuxDetail)
        {
            return dicAccountPeriodBeginAux.Keys.Concat(dicAccountPeriodBeginAuxDetail.Keys).Distinct().All(key =>
            {
                IList aux, details;
                return Sum(dicAccountPeriodBeginAux.TryGetValue(key, out aux) ? aux : null) == Sum(dicAccountPeriodBeginAuxDetail.TryGetValue(key, out details) ? details : null);
            });
        }

        private static decimal Sum(IList balances)
        {
            return balances == null ? 0 : balances.OfType<AccountPeriodBeginDTO>().Sum(b => b.Amount);
        }
    }
}
