// Stand-in for the platform's unit service (IUnitService): keeps the units it is given in memory, by their ID; the
// other members are not reached by a job here.
using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class UnitService : IUnitService
    {
        private static int lastId = (int)(DateTime.UtcNow.Ticks / 10000000 % 100000) * 1000;

        private readonly Dictionary<string, UnitDTO> units = new Dictionary<string, UnitDTO>();

        /// <summary>Keeps the unit, with a new ID where it has none.</summary>
        public void Create(UnitDTO unit)
        {
            if (unit.ID == null)
            {
                unit.ID = System.Threading.Interlocked.Increment(ref lastId);
            }
            lock (units)
            {
                units[Convert.ToString(unit.ID)] = unit;
            }
        }

        /// <summary>The kept unit of the ID, or null.</summary>
        public dynamic FindByIdNoAuth(object idunit)
        {
            lock (units)
            {
                UnitDTO unit;
                return idunit != null && units.TryGetValue(Convert.ToString(idunit), out unit) ? unit : null;
            }
        }

        /// <summary>The kept unit of the ID, or null (no rights are kept on units).</summary>
        public UnitDTO FindById(object idUnit) { return FindByIdNoAuth(idUnit); }

        public List<dynamic> FindList(string p0, object p1) { throw new NotImplementedException(); }

        public System.Collections.IList FindList(string p0) { throw new NotImplementedException(); }

        public List<dynamic> FindListWithLevel(string p0, object p1, int p2)
        {
            throw new NotImplementedException();
        }
    }
}
