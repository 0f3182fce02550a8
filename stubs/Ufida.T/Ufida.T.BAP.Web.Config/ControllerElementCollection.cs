// Stand-in for the platform's configured controllers of a module, by their Id.
namespace Ufida.T.BAP.Web.Config
{
    public class ControllerElementCollection : System.Collections.ObjectModel.KeyedCollection<string, ControllerElement>
    {
        protected override string GetKeyForItem(ControllerElement item)
        {
            return item.Id;
        }
    }
}
