// Stand-in for Lanmeria.EAP.RWS.Base.Results.IControlResult: a result that stands for a control.
namespace Lanmeria.EAP.RWS.Base.Results
{
    public interface IControlResult : IResult
    {
        /// <summary>The id of the element that the result stands for.</summary>
        string Id { get; }
    }
}
