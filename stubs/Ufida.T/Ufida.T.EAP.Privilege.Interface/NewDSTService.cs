// Stand-in for the new e-commerce connector's service (INewDST): what it checks before a user is changed. Its stores and
// the users they work under are the connector's, which isn't here (DSTOpen keeps only which organisations opened a
// product), so no user is bound to one and every change passes.
namespace Ufida.T.EAP.Privilege.Interface
{
    public class NewDSTService : INewDST
    {
        /// <summary>Whether the user may be changed: no connector store holds a user here, so yes, with no message.</summary>
        public bool CheckUserBeforeModifyUser(Ufida.T.EAP.Privilege.UserDTO afterupdateDto, ref string message)
        {
            return true;
        }
    }
}
