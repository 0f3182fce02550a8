// Stand-in for Lanmeria.T.MiniProgram.Model.ViewModelDisplaySolution, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.T.MiniProgram.Model
{
    public class ViewModelDisplaySolution
    {
        public List<ViewModelDisplayItem> items { get; set; }
    }
}
