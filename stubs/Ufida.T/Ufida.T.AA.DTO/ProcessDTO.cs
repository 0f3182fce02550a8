// Stand-in for Ufida.T.AA.DTO.ProcessDTO, which no part holds: a working process (operation) of the archives, as the
// report lines name it.
namespace Ufida.T.AA.DTO
{
    public class ProcessDTO : Ufida.T.EAP.Domains.DTO
    {
        public new string Code { get; set; }
        public new string Name { get; set; }
        public bool IsUseProcessSubunit { get; set; }
    }
}
