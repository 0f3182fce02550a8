// Stand-in for Ufida.T.BAP.Web.Base.TToolbarUiFunction, a page's toolbar: the buttons of a function code, which the
// platform's function metadata holds. That metadata isn't here, so a function loads with no buttons, and the script
// that the client's toolbar is made from lists none.
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base
{
    public class TToolbarUiFunction : IUiFunction
    {
        private readonly List<Dictionary<string, object>> buttons = new List<Dictionary<string, object>>();

        public string FunctionCode { get; private set; }

        public void LoadFunction(string p0, int p1)
        {
            FunctionCode = p0;
            buttons.Clear();
        }

        /// <summary>The loaded buttons, as the JSON array that the client's toolbar is made from.</summary>
        public string GetScript()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(buttons);
        }
    }
}
