// Stand-in for AjaxPro.HttpSessionStateRequirement: the session access that an [AjaxMethod] asks for.
namespace AjaxPro
{
    public enum HttpSessionStateRequirement
    {
        None,
        Read,
        ReadWrite
    }
}
