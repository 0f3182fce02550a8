// Stand-in for the platform's inventory multi-code service (IInventoryMutiCodeStrategyService): keeps each customer's
// own code and name of an inventory in a unit in memory, one mapping per customer, inventory and unit.
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class InventoryMutiCodeStrategyService : IInventoryMutiCodeStrategyService
    {
        private readonly Dictionary<string, InventoryMutiCodeDTO> codes = new Dictionary<string, InventoryMutiCodeDTO>();

        /// <summary>The mapping of the id, or null.</summary>
        public InventoryMutiCodeDTO FindById(object idInventoryMutiCode)
        {
            lock (codes)
            {
                InventoryMutiCodeDTO found;
                return codes.TryGetValue(System.Convert.ToString(idInventoryMutiCode), out found) ? found : null;
            }
        }

        /// <summary>The id of the customer's mapping of the inventory in the unit, or null where there is none.</summary>
        public object GetInventoryMutiCodeExist(string idPartner, string p1, string p2)
        {
            lock (codes)
            {
                return codes.Where(c => c.Value.Idcustomer == idPartner && c.Value.Idinventory == p1 && c.Value.Idunit == p2)
                    .Select(c => c.Key).FirstOrDefault();
            }
        }

        /// <summary>Saves a mapping that was read by its id (it stays under the id of its customer, inventory and unit).</summary>
        public void Modify(InventoryMutiCodeDTO dtoInventoryMutiCode)
        {
            lock (codes)
            {
                string id = (string)GetInventoryMutiCodeExist(dtoInventoryMutiCode.Idcustomer, dtoInventoryMutiCode.Idinventory, dtoInventoryMutiCode.Idunit);
                if (id == null)
                    throw new System.InvalidOperationException("No such inventory code mapping.");
                codes[id] = dtoInventoryMutiCode;
            }
        }

        /// <summary>Adds a mapping under a new id.</summary>
        public void Add(InventoryMutiCodeDTO dtoInventoryMutiCode)
        {
            lock (codes)
            {
                codes[System.Guid.NewGuid().ToString("N")] = dtoInventoryMutiCode;
            }
        }
    }
}
