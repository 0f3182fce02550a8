/*
 * Records timing entries through data access objects. MpCommonStopWatch adds and clears entries
 * for common MP work, and MrpPraStopWatch does the same for an MRP or PRA run.
 * MrpPraStopWatchConst holds the step codes and names used to label these entries.
 */
using Ufida.T.MP.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.SystemObject;
using Ufida.T.MP.BE;
using Ufida.T.EAP.Domains;

namespace Ufida.T.MP.BP
{
    public class MpCommonStopWatch
    {
        CommonDAO dao = new CommonDAO();
        public void AddStopWatch(MpCommonStopWatchDTO entity)
        {
            dao.AddStopWatch(entity);
        }

        public void ClearStopWatch(MpCommonStopWatchDTO entity)
        {
            dao.ClearStopWatchData(entity);
        }
    }


    public class MrpPraStopWatch
    {
        private MrpPraDistibuteDAO dao;
        /// <summary>
        /// The DAO is created from the same option that is kept in the field.
        /// </summary>
        public MrpPraStopWatch(ITimeAqOption option)
        {
            this.option = option;
            dao = new MrpPraDistibuteDAO(this.option);
        }

        protected ITimeAqOption option;

        public void AddStopWatch(StopWatchDTO entity)
        {
            dao.AddStopWatch(entity);
        }

        /// <summary>
        /// Clears earlier timing data; AddStopWatch does not clear, so this must be called before
        /// entries for a new run are added.
        /// </summary>
        public void Init()
        {
            dao.ClearStopWatchData();
        }

    }

    /// <summary>
    /// Codes are hierarchical: each six-digit code starts with its three-digit parent, e.g. 004002
    /// (Merge Results) sits under 004 (Generate Results). Each CODE_ value pairs with the NAME_
    /// value that has the same suffix.
    /// </summary>
    public class MrpPraStopWatchConst
    {
        public static string CODE_001 = "001";

        public static string CODE_001001 = "001001";
        public static string CODE_001002 = "001002";
        public static string CODE_001003 = "001003";

        public static string CODE_002 = "002";
        public static string CODE_003 = "003";

        public static string CODE_004 = "004";
        public static string CODE_004001 = "004001";
        public static string CODE_004002 = "004002";
        public static string CODE_004003 = "004003";
        public static string CODE_004004 = "004004";

        public static string CODE_005 = "005";

        public static string CODE_005001 = "005001";
        public static string CODE_005002 = "005002";
        public static string CODE_005003 = "005003";


        public static string NAME_001 = "Generate LLC";

        public static string NAME_001001 = "Generate SKU";
        public static string NAME_001002 = "Generate OSKU";
        public static string NAME_001003 = "Generate InventoryLine";

        public static string NAME_002 = "AQ Search";
        public static string NAME_003 = "Distribute";

        public static string NAME_004 = "Generate Results";
        /// <summary>
        /// Step 004 and its first child 004001 share the name "Generate Results", so only the code
        /// tells them apart.
        /// </summary>
        public static string NAME_004001 = "Generate Results";
        public static string NAME_004002 = "Merge Results";
        public static string NAME_004003 = "Generate Trace";
        public static string NAME_004004 = "Generate SourceRelation";

        public static string NAME_005 = "Generate Suggestion";
        public static string NAME_005001 = "Generate ManuSuggestion";
        public static string NAME_005002 = "Generate ConsignSuggestion";
        public static string NAME_005003 = "Generate PurchaseSuggestion";
    }
}
