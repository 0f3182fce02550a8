// Stand-in for Ufida.T.EAP.Print.Controller.PrintProperty, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Print.Controller
{
    public class PrintProperty
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string TableItem { get; set; }
        public string Notitle { get; set; }
        public string ImageUrl { get; set; }
        public string BodyVar { get; set; }
        public IList<PrintProperty> Items { get; set; }
        public bool IsLeaf { get; set; }
    }
}
