// Stand-in for the finance archive of submission tasks (SubmitTaskDTO), which no part holds: the rights page names it in the
// DTO dictionary (IDTODictService.getDtoByName) as an archive whose rows it grants; its code and name are DTO's.
namespace Ufida.T.AA.FI.DTO
{
    public class SubmitTaskDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
