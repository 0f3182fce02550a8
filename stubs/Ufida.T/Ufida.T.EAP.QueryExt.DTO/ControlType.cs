// Stand-in for Ufida.T.EAP.QueryExt.DTO.ControlType, which no part holds: the kind of control that a search item shows
// (the form-report search names these three).
namespace Ufida.T.EAP.QueryExt.DTO
{
    public enum ControlType
    {
        FreeText,
        Check,
        DropDown
    }
}
