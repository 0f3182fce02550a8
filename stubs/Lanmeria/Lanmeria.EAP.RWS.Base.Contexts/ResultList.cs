// Stand-in for the RWS host's list of a page's results (PageLoadContext.Results): the results in order; enumerated, each
// as the control result it is, so that a page may keep some of them in a list of its own and put that list in their place.
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class ResultList : List<IResult>
    {
        public ResultList()
        {
        }

        public ResultList(IEnumerable<IResult> results) : base(results)
        {
        }

        public new IEnumerator<IControlResult> GetEnumerator()
        {
            foreach (IResult result in (List<IResult>)this)
            {
                yield return (IControlResult)result;
            }
        }

        public static implicit operator ResultList(List<IControlResult> results)
        {
            return results == null ? null : new ResultList(results);
        }
    }
}
