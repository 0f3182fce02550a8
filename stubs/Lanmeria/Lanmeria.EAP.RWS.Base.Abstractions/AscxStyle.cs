// Stand-in for Lanmeria.EAP.RWS.Base.Abstractions.AscxStyle: the size of an RWS user control, which a control declares.
namespace Lanmeria.EAP.RWS.Base.Abstractions
{
    public enum AscxStyle
    {
        Unknown,
        Control,
        Large
    }
}
