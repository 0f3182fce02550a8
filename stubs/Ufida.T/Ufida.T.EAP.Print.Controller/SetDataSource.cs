// Stand-in for Ufida.T.EAP.Print.Controller.SetDataSource, which no part holds: the print designer's data source of a
// voucher, as a tree: the voucher's head, whose items are the fields of its layout (as the voucher service holds it, else
// from Appserver/config/Voucher; an error where none is shipped). A field that the designer hid
// (IPrintService.UpdateDesignField) is left out, except in the system's print settings (isSys).
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Print.Controller
{
    public class SetDataSource
    {
        public static List<PrintProperty> GetRootNode1(string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID, bool p5)
        {
            var voucher = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherService>().getVoucherInfo(voucherName);
            var print = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Print.Interface.IPrintService>() as Ufida.T.EAP.Print.Interface.PrintService;
            var head = new PrintProperty { Text = voucher.Title ?? voucher.Name, Value = voucher.Name + ".Head", Category = "table", TableItem = voucher.DtoName, IsLeaf = false, Items = new List<PrintProperty>() };
            foreach (var field in voucher.LabelControls)
            {
                if (isSys || print == null || print.IsDesignFieldShown(voucherName, field.Name) != false)
                {
                    head.Items.Add(new PrintProperty { Text = field.Title ?? field.Name, Value = field.Name, Category = "field", IsLeaf = true });
                }
            }
            return new List<PrintProperty> { head };
        }

        /// <summary>The items of the node of the value: a table's fields; none for a field or a value of no node.</summary>
        public static IList<PrintProperty> GetNodeItems1(string nodeValue, string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID)
        {
            var node = GetRootNode1(voucherName, templetaID, printDirType, isSys, taskSessionID, true).Find(n => n.Value == nodeValue);
            return node == null ? new List<PrintProperty>() : node.Items;
        }
    }
}
