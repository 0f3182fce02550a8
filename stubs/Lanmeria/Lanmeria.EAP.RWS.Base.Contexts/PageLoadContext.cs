// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext: collects the results that a page adds in Page_LoadComplete.
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class PageLoadContext
    {
        private readonly List<IResult> results = new List<IResult>();

        public IList<IResult> Results
        {
            get { return results; }
        }

        public void AddResults(params IResult[] added)
        {
            results.AddRange(added);
        }
    }
}
