// Stand-in for Lanmeria.EAP.RWS.Base.Results.IControlResult: a result that stands for a control.
namespace Lanmeria.EAP.RWS.Base.Results
{
    public interface IControlResult : IResult
    {
    }
}
