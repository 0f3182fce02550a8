// Stand-in for the B2B mall's message recipient settings (the mall is an outside cloud server, not rebuilt): which users
// are told of the mall's sale orders, payments and customer registrations to audit. Keeps the lists given to it in
// memory; the grid's rows are the account set's users (and any other user named in them), with their names from the user
// service and their saved choices.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.B2BMall.Service
{
    public class B2BMessageRecipientConfigService : IB2BMessageRecipientConfig
    {
        private List<string> saleOrder = new List<string>();
        private List<string> paymentOrder = new List<string>();
        private List<string> registryOrder = new List<string>();

        /// <summary>A row a user: its id, person name, account name and contact, and the three flags.</summary>
        public DataTable GetDataSource()
        {
            var table = new DataTable();
            foreach (string column in new[] { "UserId", "PersonName", "Name", "Contact" })
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (string column in new[] { "AuidtPaymentOrder", "AuditSaleOrder", "AuditRegistry" })
            {
                table.Columns.Add(column, typeof(bool));
            }
            lock (this)
            {
                var users = ServiceFactory.getService<IUserService>();
                var listed = users.FindList("ActorType=0");
                foreach (string id in listed.Select(u => u.ID).Concat(saleOrder).Concat(paymentOrder).Concat(registryOrder).Distinct())
                {
                    var user = listed.FirstOrDefault(u => u.ID == id) ?? users.FindById(id);
                    table.Rows.Add(id, user == null ? null : user.PersonName, user == null ? null : user.Name,
                        user == null ? null : (string.IsNullOrEmpty(user.Mobile) ? user.Email : user.Mobile),
                        paymentOrder.Contains(id), saleOrder.Contains(id), registryOrder.Contains(id));
                }
            }
            return table;
        }

        public void SaveMsgRecipient(List<string> auditSaleOrderUserIds, List<string> auditPaymentOrderUserIds, List<string> auditRegistryOrderUserIds)
        {
            lock (this)
            {
                saleOrder = new List<string>(auditSaleOrderUserIds);
                paymentOrder = new List<string>(auditPaymentOrderUserIds);
                registryOrder = new List<string>(auditRegistryOrderUserIds);
            }
        }
    }
}
