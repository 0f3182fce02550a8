// Stand-in for Lanmeria.EAP.TSystem.Web.UI.PersistenceMode: how a property is kept in markup, valued as System.Web's.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public enum PersistenceMode
    {
        Attribute = (int)System.Web.UI.PersistenceMode.Attribute,
    }
}
