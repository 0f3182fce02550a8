// Stand-in for AjaxPro.JavaScriptObject, which no part holds: written from its callers.

namespace AjaxPro
{
    public class JavaScriptObject
    {
    }
}
