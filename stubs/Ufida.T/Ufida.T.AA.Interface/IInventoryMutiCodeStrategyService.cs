// Stand-in for Ufida.T.AA.Interface.IInventoryMutiCodeStrategyService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryMutiCodeStrategyService
    {
        Ufida.T.AA.DTO.InventoryMutiCodeDTO FindById(object idInventoryMutiCode);

        object GetInventoryMutiCodeExist(string idPartner, string p1, string p2);

        void Modify(Ufida.T.AA.DTO.InventoryMutiCodeDTO dtoInventoryMutiCode);

        void Add(Ufida.T.AA.DTO.InventoryMutiCodeDTO dtoInventoryMutiCode);
    }
}
