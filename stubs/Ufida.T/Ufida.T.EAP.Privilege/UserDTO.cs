// Stand-in for Ufida.T.EAP.Privilege.UserDTO: a user of the account set.
namespace Ufida.T.EAP.Privilege
{
    public class UserDTO : Ufida.T.EAP.Privilege.DTO.UserDTO
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string PersonName { get; set; }

        public string IdPerson { get; set; }

        public string Password { get; set; }

        public string Memo { get; set; }

        public bool IsAdmin { get; set; }

        public string Mobile { get; set; }
        public string Email { get; set; }

        public bool IsHeadQuarters { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public bool IsRetail { get; set; }
        public bool IsModify { get; set; }
        public bool IsWeb { get; set; }
        public bool IsMobile { get; set; }
        public bool IsDst { get; set; }
        public bool IsSystem { get; set; }
        public int ActorType { get; set; }
        public dynamic OrderNum { get; set; }
        public int IdUserType { get; set; }
        public string CloudUserId { get; set; }
        public object Idgroup { get; set; }
        public bool EnabledMarketingOrganId { get; set; }
        public string DuduPhone { get; set; }
        public int PersionId { get; set; }
        public bool IsControlLogin { get; set; }
        public bool IsBoard { get; set; }

        /// <summary>Sets the property of the name where the value fits its type; else (the card gives a reference's DTO for
        /// its ID property, or a field that the user doesn't declare) the dynamic field of the name.</summary>
        public new void SetFieldValue(string p0, object marketDto)
        {
            System.Reflection.PropertyInfo property = System.Linq.Enumerable.FirstOrDefault(GetType().GetProperties(),
                p => string.Equals(p.Name, p0, System.StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
            if (property != null && property.CanWrite && (marketDto == null ? !property.PropertyType.IsValueType : property.PropertyType.IsInstanceOfType(marketDto)))
            {
                property.SetValue(this, marketDto, null);
            }
            else
            {
                SetDynamicFieldValue(p0, marketDto);
            }
        }

        public Ufida.T.AA.DTO.PersonDTO Person { get; set; }
    }
}
