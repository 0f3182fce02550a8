// Stand-in for the platform's carry-forward service (ICarryForward), which no part holds: whether the database server's
// disk has room for the new account set that a carry-forward copies from the old one's data.
using System;
using System.IO;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.Interface
{
    public class CarryForwardService : ICarryForward
    {
        /// <summary>True where the free space of the disk that holds the database's data folder exceeds the database's size.</summary>
        public bool CheckDiskSpace(AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo)
        {
            DBSession session = DBSessionFactory.getDBSession();
            string folder = Path.GetFullPath(Convert.ToString(session.executeScalar("show data_directory")));
            long size = Convert.ToInt64(session.executeScalar("select pg_database_size(current_database())"));
            DriveInfo drive = DriveInfo.GetDrives().Where(d => folder.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                .OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
            return drive != null && drive.AvailableFreeSpace > size;
        }
    }
}
