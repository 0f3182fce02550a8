// Stand-in for Ufida.T.SA.DTO.Credit.CreditOccupancyFactory, which no part holds: makes the credit occupancy of a
// voucher's type, the class among the loaded assemblies that derives from AbstractCreditOccupancy of that DTO type.
using System;
using System.Linq;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditOccupancyFactory
    {
        public static CreditOccupancyFactory Instance { get; } = new CreditOccupancyFactory();

        /// <summary>The occupancy of the old and new voucher for the operation; null for a voucher type that occupies no credit.</summary>
        public ICreditOccupancyOperate Create(Ufida.T.EAP.Domains.DTO oldDTO, Ufida.T.EAP.Domains.DTO newDTO, Ufida.T.EAP.Domains.EnumItem operationType)
        {
            Type dtoType = (newDTO ?? oldDTO).GetType();
            Type baseType = typeof(AbstractCreditOccupancy<>).MakeGenericType(dtoType);
            Type occupancy = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().FirstOrDefault(t => !t.IsAbstract && baseType.IsAssignableFrom(t) && t.GetConstructor(new[] { dtoType, dtoType, typeof(Ufida.T.EAP.Domains.EnumItem) }) != null);
            return occupancy == null ? null : (ICreditOccupancyOperate)Activator.CreateInstance(occupancy, oldDTO, newDTO, operationType);
        }
    }
}
