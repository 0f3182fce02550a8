// Stand-in for Ufida.T.EAP.Privilege.UserDTO: a user of the account set.
namespace Ufida.T.EAP.Privilege
{
    public class UserDTO
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string PersonName { get; set; }

        public string IdPerson { get; set; }

        public string Password { get; set; }

        public string Memo { get; set; }

        public bool IsStoped { get; set; }

        public bool IsAdmin { get; set; }
    }
}
