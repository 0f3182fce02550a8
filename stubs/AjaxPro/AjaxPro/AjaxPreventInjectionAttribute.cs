// Stand-in for AjaxPro.AjaxPreventInjectionAttribute, which no part holds: written from its callers.

namespace AjaxPro
{
    public class AjaxPreventInjectionAttribute : System.Attribute
    {
        public AjaxPreventInjectionAttribute()
        {
        }

        public AjaxPreventInjectionAttribute(bool preventInjection)
        {
            PreventInjection = preventInjection;
        }

        public bool PreventInjection { get; private set; }
    }
}
