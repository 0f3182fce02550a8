// Stand-in for Ufida.T.SM.SMWebControls.Diagram.Diagram, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.SMWebControls.Diagram
{
    public class Diagram
    {
        public string ID { get; set; }
        public string ConfigPath { get; set; }
        public string DiagramName { get; set; }
    }
}
