// Stand-in for Lanmeria.T.MiniProgram.Model.ViewModelDisplayItem, which no part holds: an item of a mini program's display solution (written from its callers).
namespace Lanmeria.T.MiniProgram.Model
{
    public class ViewModelDisplayItem
    {
        public string groupCode { get; set; }
        public int position { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public string title { get; set; }
        public bool canDisplay { get; set; }
        public bool display { get; set; }
        public int precision { get; set; }
    }
}
