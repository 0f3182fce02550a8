// Stand-in for the platform's message receivers service (IMessageReceivers): the receivers of the message rules are the
// rows of SM_MessageReceivers (db/schema.sql), which MassModifyReceivers changes through the SQL that it builds.
namespace Ufida.T.EAP.Privilege.Interface
{
    public class MessageReceivers : IMessageReceivers
    {
        /// <summary>Runs the page's update of the receivers; true when it changed a row.</summary>
        public bool Update(string p0)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery(p0) > 0;
        }
    }
}
