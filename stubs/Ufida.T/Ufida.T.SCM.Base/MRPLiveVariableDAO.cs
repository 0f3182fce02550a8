// Stand-in for Ufida.T.SCM.Base.MRPLiveVariableDAO, which no part holds: an MRP run's live variables, kept in memory by
// SKU: the quantity still available after the SKU's last demand line, and the next sort number of its lines.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class MRPLiveVariableDAO
    {
        private static readonly Dictionary<string, decimal?> live = new Dictionary<string, decimal?>();
        private static readonly Dictionary<string, int> sortNo = new Dictionary<string, int>();

        private static string Key(Ufida.T.MP.BP.OpeationSku osku)
        {
            return Convert.ToString(osku.Sku != null ? osku.Sku.ID : osku.IdSku);
        }

        /// <summary>Numbers the SKU's lines 1, 2, ... in the order they are set.</summary>
        public void SetOpeationSkuSortNo(Ufida.T.MP.BP.OpeationSku osku)
        {
            lock (sortNo)
            {
                int last;
                sortNo.TryGetValue(Key(osku), out last);
                osku.SortNo = sortNo[Key(osku)] = last + 1;
            }
        }

        public void SetLiveAvailableQuantity(Ufida.T.MP.DTO.Sku sku, decimal? lastLiveAvailableQuantity)
        {
            lock (live) live[Convert.ToString(sku.ID)] = lastLiveAvailableQuantity;
        }

        public void ClearLiveAvailableQuantity()
        {
            lock (live) live.Clear();
        }

        public void ClearSkuLiveSortNo()
        {
            lock (sortNo) sortNo.Clear();
        }

        /// <summary>The line opens with the SKU's live quantity, where one is kept.</summary>
        public void SetOpeationSkuOpeningQuantityByLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku substitute)
        {
            decimal? quantity;
            lock (live)
            {
                if (live.TryGetValue(Key(substitute), out quantity) && quantity.HasValue)
                {
                    substitute.OpeningQuantity = quantity;
                }
            }
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku substitute, int p1)
        {
            SetOpeationSkuLiveAvailableQuantity(substitute, (decimal?)p1);
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku osku, decimal p1)
        {
            SetOpeationSkuLiveAvailableQuantity(osku, (decimal?)p1);
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku osku, decimal? p1)
        {
            lock (live) live[Key(osku)] = p1;
        }
    }
}
