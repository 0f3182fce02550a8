// Stand-in for Smart.Web.UI.WebControls.SortOption, which no part holds: written from its callers.
using System;

namespace Smart.Web.UI.WebControls
{
    public class SortOption
    {
        public static object None { get; set; }

        public static object LocalFullSort { get; set; }
    }
}
