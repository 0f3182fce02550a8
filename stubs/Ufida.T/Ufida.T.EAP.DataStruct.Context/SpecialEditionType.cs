// Stand-in for Ufida.T.EAP.DataStruct.Context.SpecialEditionType: the special editions of the product (None: the general one).
namespace Ufida.T.EAP.DataStruct.Context
{
    public enum SpecialEditionType
    {
        None,
        USE660,
        Cyvaria,
        ShangSe,
        CloudBeta,
        CloudExperience,
        Mobile_Retail,
        BoardFinance,
        CloudProfessional
    }
}
