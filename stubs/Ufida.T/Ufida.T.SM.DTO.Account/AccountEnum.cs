// Stand-in for Ufida.T.SM.DTO.Account.AccountEnum: the keys under which the account set-up wizard keeps each step's values.
namespace Ufida.T.SM.DTO.Account
{
    public enum AccountEnum
    {
        Period,
        Gold,
        Currency,
        DefaultCurrency,
        AccSys,
        AccSetUp,
        IndustryType,
        FIOption,
        FIOptions,
        BizOptions,
        GlobalCommon,
        UpgradeGuide,
        Optionsss,
        Account,
        BusinessProcess,
        BusinessInfo,
        BUSINESS_INFO,
        Function,
        Sys,
        AccountCoding,
        Public,
        FounctionPublic,
        Org,
        MultiOption
    }
}
