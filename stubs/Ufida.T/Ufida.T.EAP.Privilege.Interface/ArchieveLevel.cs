// Stand-in for Ufida.T.EAP.Privilege.Interface.ArchieveLevel, which no part holds: the archives whose trees the rights
// page walks (Main.GetAllLevel, IRowAuthService.GetSubLevelId), written from its callers.
namespace Ufida.T.EAP.Privilege.Interface
{
    public enum ArchieveLevel
    {
        Department,
        Project,
        Client,
        Supplier
    }
}
