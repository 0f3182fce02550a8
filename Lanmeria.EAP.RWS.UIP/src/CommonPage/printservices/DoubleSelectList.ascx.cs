/*
 * Provides a two-list picker: a left list of available items, a right list of chosen ones, and
 * four buttons between them. Control_PreLoad adds the child controls, and Page_Load calls it as
 * well. The buttons only run the client function CheckSelectNode and return false, so moving items
 * does not post back to this class. On the server, callers fill Items (the left list), move
 * preselected entries with SetSelectItems and read the result with GetSelectItems. RenderControl
 * writes its own fixed table layout rather than calling the base rendering.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Domains;
using Panel=Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices {
    public class DoubleSelectList : PageAscx
    {
        readonly Panel maincontainer = new Panel { ID = "maincontainer", GroupingText = "", Height = new Unit("139px"), Width = new Unit("607px") };
        /// <summary>
        /// Both labels start hidden, and only the LeftTitle or RightTitle setter makes them visible
        /// with their text.
        /// </summary>
        readonly Label LabelItem = new Label { ID = "LabelItem", Text = "Items", Visible=false };
        readonly Label LabelSelect = new Label { ID = "LabelSelect", Text = "SelectedItems", Visible=false };
        /// <summary>
        /// Single selection lets the &gt; and &lt; buttons move one entry at a time.
        /// </summary>
        readonly ListBox leftList = new ListBox { ID = "leftList", SelectionMode = ListSelectionMode.Single, Height = new Unit("280px"), Width = new Unit("200px") };
        /// <summary>
        /// Each button passes its direction ('right', 'left', 'rightAll' or 'leftAll') to
        /// CheckSelectNode. Returning false stops the browser from submitting the form.
        /// </summary>
        readonly Button toRight = new Button { ID = "toRight", OnClientClick = "CheckSelectNode('right');return false;", Text = " >" };
        readonly Button toLeft = new Button { ID = "toLeft", OnClientClick = "CheckSelectNode('left');return false;", Text = " <" };
        readonly Button toRightAll = new Button { ID = "toRightAll", OnClientClick = "CheckSelectNode('rightAll');return false;", Text = ">>" };
        readonly Button toLeftAll = new Button { ID = "toLeftAll", OnClientClick = "CheckSelectNode('leftAll');return false;", Text = "<<" };
        readonly ListBox rightList = new ListBox { ID = "rightList", Height = new Unit("280px"), SelectionMode = ListSelectionMode.Single, Width = new Unit("200px") };

        public override AscxStyle Style { get { return AscxStyle.Unknown; } }

        protected override void Control_PreLoad()
        {
            AddControls(maincontainer);
            
            AddControls(LabelItem);
            AddControls(LabelSelect);
            AddControls(leftList);
            AddControls(toRight);
            AddControls(toLeft);
            AddControls(toRightAll);
            AddControls(toLeftAll);
            AddControls(rightList);
        }

        protected override void Control_LoadComplete(PageLoadContext context)
        {
            base.Control_LoadComplete(context);
        }

        /// <summary>
        /// The left list is the source list, and callers add the available entries here.
        /// </summary>
        public ListItemCollection Items
        {
            get { return leftList.Items; }
        }

        /// <summary>
        /// Write-only: setting a title also makes its label visible.
        /// </summary>
        public string LeftTitle
        {
            set
            {
                LabelItem.Visible = true;
                LabelItem.Text = value;
            }
        }

        public string RightTitle
        {
            set
            {
                LabelSelect.Visible = true;
                LabelSelect.Text = value;
            }
        }

        /// <summary>
        /// Stored as the panel's GroupingText.
        /// </summary>
        public string Title
        {
            get { return maincontainer.GroupingText; }
            set { maincontainer.GroupingText = value; }
        }

        public void ClearAll()
        {
            leftList.Items.Clear();
            rightList.Items.Clear();
        }
        /// <summary>
        /// The right list holds the chosen entries; the live collection is returned.
        /// </summary>
        public ListItemCollection GetSelectItems()
        {
            return rightList.Items;
        }
        /// <summary>
        /// Each entry that the left list reports through Contains is removed from it and appended
        /// to the right list. Entries not in the left list are skipped, so a second call with the
        /// same items adds nothing.
        /// </summary>
        public void SetSelectItems(ListItemCollection items)
        {
            foreach (ListItem item in items)
            {
                if (Items.Contains(item))
                {
                    Items.Remove(item);
                    rightList.Items.Add(item);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Control_PreLoad();
        }

        /// <summary>
        /// Writes a two-row table. The first row holds the two labels in the first and third cells.
        /// The second row holds the left list, a column of the four buttons, and the right list.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {

                writer.Write("    <table style=\"width: 400px\">");
                writer.Write("        <tr>");
                writer.Write("            <td style=\"vertical-align: top;\" class=\"style1\">");
                LabelItem.RenderControl(writer);
                writer.Write("            </td>");
                writer.Write("            <td style=\"vertical-align: top; text-align:center\" class=\"style2\">");
                writer.Write("            </td>");
                writer.Write("            <td style=\"vertical-align: top;\" class=\"style3\">");
                LabelSelect.RenderControl(writer);
                writer.Write("            </td>");
                writer.Write("            <td style=\"vertical-align: top; text-align: left\" class=\"style4\">");
                writer.Write("            </td>");
                writer.Write("        </tr>");
                writer.Write("        <tr>");
                writer.Write("            <td style=\"vertical-align: top; width: 184px; height: 280px\">");
                leftList.RenderControl(writer);
                writer.Write("            </td>");
                writer.Write("            <td style=\"vertical-align: top; width: 258px; height: 280px; text-align: center\">");
                writer.Write("                <br />");
                toRight.RenderControl(writer);
                writer.Write("                <br />");
                toLeft.RenderControl(writer);
                writer.Write("                <br />");
                writer.Write("                <br />");
                toRightAll.RenderControl(writer);
                writer.Write("                <br />");
                toLeftAll.RenderControl(writer);
                writer.Write("            </td>");
                writer.Write("            <td style=\"vertical-align: top; width: 136px; height: 280px\">");
                rightList.RenderControl(writer);
                writer.Write("            </td>");
                writer.Write("        </tr>");
                writer.Write("    </table>");
            
        }
    }
}
