// Stand-in for Ufida.T.SM.SMWebControls.UFTong.BusinessDiagram.BusinessDiagram, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.SMWebControls.UFTong.BusinessDiagram
{
    public class BusinessDiagram
    {
        public string ID { get; set; }
        public string ConfigPath { get; set; }
        public bool MustRenderHtml { get; set; }
        public string DiagramName { get; set; }
    }
}
