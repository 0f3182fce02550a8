// Stand-in for the general ledger's opening balance service (IAccountPeriodBeginService), which no part holds: the opening
// balances are the table GL_AccountPeriodBegin (db/schema.sql), by account: an account's own (Kind 0), its auxiliary
// items' (Kind 1) and the details of those (Kind 2), as the opening balance entry or import saves them here. The checks
// compute from the balances they are given.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.GL.DTO.AccountPeriodBegin
{
    public class AccountPeriodBeginService : IAccountPeriodBeginService
    {
        /// <summary>Each account's opening balance, by account code.</summary>
        public Dictionary<object, AccountPeriodBeginDTO> GetAllPeriodBegin()
        {
            return Read(0).ToDictionary(b => (object)b.AccountCode, b => b);
        }

        /// <summary>The balances of each account's auxiliary items, by account code.</summary>
        public Dictionary<object, IList> GetAllPeriodBeginAux()
        {
            return Read(1).GroupBy(b => b.AccountCode).ToDictionary(g => (object)g.Key, g => (IList)g.ToList());
        }

        /// <summary>The details of each account's auxiliary balances, by account code.</summary>
        public Dictionary<object, IList> GetAllPeriodBeginAuxDetail()
        {
            return Read(2).GroupBy(b => b.AccountCode).ToDictionary(g => (object)g.Key, g => (IList)g.ToList());
        }

        public void SavePeriodBegin(AccountPeriodBeginDTO balance)
        {
            Save(0, balance);
        }

        public void SavePeriodBeginAux(AccountPeriodBeginDTO balance)
        {
            Save(1, balance);
        }

        public void SavePeriodBeginAuxDetail(AccountPeriodBeginDTO balance)
        {
            Save(2, balance);
        }

        /// <summary>Sets the balance of the kind for its account (and auxiliary item and detail), replacing the one kept.</summary>
        private static void Save(int kind, AccountPeriodBeginDTO balance)
        {
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "insert into GL_AccountPeriodBegin (Kind, AccountCode, AuxItem, Detail, Amount) values (@kind, @account, @aux, @detail, @amount) "
                + "on conflict (Kind, AccountCode, AuxItem, Detail) do update set Amount = excluded.Amount returning id",
                new Dictionary<string, object>
                {
                    { "@kind", kind }, { "@account", balance.AccountCode }, { "@aux", balance.AuxItem ?? string.Empty },
                    { "@detail", balance.Detail ?? string.Empty }, { "@amount", balance.Amount }
                });
        }

        private static List<AccountPeriodBeginDTO> Read(int kind)
        {
            DataTable rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select AccountCode, AuxItem, Detail, Amount from GL_AccountPeriodBegin where Kind = @kind order by AccountCode, AuxItem, Detail",
                new Dictionary<string, object> { { "@kind", kind } }).DataTable;
            return rows.Rows.Cast<DataRow>().Select(r => new AccountPeriodBeginDTO
            {
                AccountCode = (string)r["AccountCode"],
                AuxItem = (string)r["AuxItem"],
                Detail = (string)r["Detail"],
                Amount = (decimal)r["Amount"]
            }).ToList();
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

        /// <summary>Each auxiliary balance that has details equals the sum of its details (by account and auxiliary item).</summary>
        public bool AuxAccPeriodBeginAndAuxAccPeriodBeginDetailChecking(Dictionary<object, AccountPeriodBeginDTO> dicAccountPeriodBegin, Dictionary<object, IList> dicAccountPeriodBeginAux, Dictionary<object, IList> dicAccountPeriodBeginAuxDetail)
        {
            return dicAccountPeriodBeginAuxDetail.All(details =>
            {
                IList aux;
                var balances = (dicAccountPeriodBeginAux.TryGetValue(details.Key, out aux) ? aux : new List<AccountPeriodBeginDTO>()).OfType<AccountPeriodBeginDTO>();
                return details.Value.OfType<AccountPeriodBeginDTO>().GroupBy(d => d.AuxItem)
                    .All(item => item.Sum(d => d.Amount) == balances.Where(b => b.AuxItem == item.Key).Sum(b => b.Amount));
            });
        }

        private static decimal Sum(IList balances)
        {
            return balances == null ? 0 : balances.OfType<AccountPeriodBeginDTO>().Sum(b => b.Amount);
        }
    }
}
