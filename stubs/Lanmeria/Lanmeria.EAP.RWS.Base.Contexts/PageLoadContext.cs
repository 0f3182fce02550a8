// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext: collects the results that a page adds in Page_LoadComplete.
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class PageLoadContext
    {
        private ResultList results = new ResultList();

        /// <summary>The results added; a page may put a list of its own in their place.</summary>
        public ResultList Results
        {
            get { return results; }
            set { results = value ?? new ResultList(); }
        }

        public void AddResults(params IResult[] added)
        {
            results.AddRange(added);
        }

        /// <summary>Text replacements that a page answers beside its results; empty at first.</summary>
        public System.Data.DataTable ReplaceTextResults { get; set; } = new System.Data.DataTable();
        public string Code { get; set; }
        public object Data { get; set; }
        public string Message { get; set; }

        /// <summary>Adds a result that a platform's class made (a grid's, a pager's): one that is an IResult.</summary>
        public void AddResults(object gridView1)
        {
            var result = gridView1 as IResult;
            if (result != null)
            {
                results.Add(result);
            }
        }
    }
}
