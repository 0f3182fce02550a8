// Stand-in for the platform's data-right control (IDataAuthControl), which no part holds: whether the user sees every
// row of an archive (by its id), so that a page adds no row condition for it: where the user's row condition on it
// (IHoldRowAuthService) lets every row through.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class DataAuthControl : IDataAuthControl
    {
        public bool IsControlArchivesAuth(string userID, string archivesId)
        {
            string condition = Ufida.T.EAP.Aop.ServiceFactory.getService<IHoldRowAuthService>().GetRowAuth(userID, archivesId);
            return string.IsNullOrEmpty(condition) || System.Text.RegularExpressions.Regex.IsMatch(condition, @"^\s*1\s*=\s*1\s*$");
        }
    }
}
