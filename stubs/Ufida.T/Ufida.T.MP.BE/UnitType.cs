// Stand-in for the unit type of an inventory's unit (Ufida.T.MP.BE.UnitType), which no part holds: written from its
// callers, which compare AAInforHelper.GetInventoryUnitType's answer with it.
namespace Ufida.T.MP.BE
{
    public enum UnitType
    {
        RepresentUnit,
    }
}
