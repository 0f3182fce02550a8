// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBoxList: System.Web's CheckBoxList, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class CheckBoxList : System.Web.UI.WebControls.CheckBoxList
    {
        public new RepeatDirection RepeatDirection
        {
            get { return (RepeatDirection)base.RepeatDirection; }
            set { base.RepeatDirection = (System.Web.UI.WebControls.RepeatDirection)value; }
        }

        /// <summary>The list's items as the platform's: each a platform ListItem (as a page's foreach takes them).</summary>
        public new ListItemCollection Items
        {
            get { return base.Items; }
        }
    }
}
