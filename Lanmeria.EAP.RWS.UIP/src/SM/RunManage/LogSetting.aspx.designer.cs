namespace Lanmeria.EAP.RWS.UIP.SM.RunManage {
    
    
    /// <summary>
    /// LogSetting 的类。
    /// </summary>
    public partial class LogSetting : Ufida.T.EAP.UIP.Base.BasePage {
        
        /// <summary>
        /// Head1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlHead Head1 = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlHead { ID = "Head1" };
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm { ID = "form1" };
        
        /// <summary>
        /// ProcessMethodCtrl 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl ProcessMethodCtrl = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "ProcessMethodCtrl" };
        
        /// <summary>
        /// lab1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lab1 = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lab1" };
        
        /// <summary>
        /// RequiredFieldValidator1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1 = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator { ID = "RequiredFieldValidator1" };
        
        /// <summary>
        /// txtKeepDays 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtKeepDays = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox
        {
            Text = _DefaultKeepDays,
            Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("50"),
            ID = "txtKeepDays",
            CssClass = "textbox_normal",
            MaxLength = 4,
            ToolTip = "整数4位"
        };
        
        /// <summary>
        /// lab2 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lab2 = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lab2", CssClass = "Label_Default" };
        
        /// <summary>
        /// radioProcessMethod 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList radioProcessMethod = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList
        {
            ID = "radioProcessMethod",
            AutoPostBack = true,
            MustRenderHtml = true
        };
        
        /// <summary>
        /// lab4 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lab4 = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lab4" };
        
        /// <summary>
        /// RequiredFieldValidator2 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2 = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator { ID = "RequiredFieldValidator2" };
        
        /// <summary>
        /// txtBakPath 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtBakPath = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox
        {
            ID = "txtBakPath",
            Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("180"),
            ReadOnly = false
        };
        
        /// <summary>
        /// btnSelectPath 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSelectPath = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnSelectPath",
            Width = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("30"),
            Text = "...",
            CssClass = "btn_normal",
            OnClientClick = "OpenServerPath();return false;",
            UseSubmitBehavior = false
        };
        
        /// <summary>
        /// cbTakeEffectAfterSave 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox cbTakeEffectAfterSave = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox { ID = "cbTakeEffectAfterSave" };
        
        /// <summary>
        /// HiddenChanged 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden HiddenChanged = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden
        {
            ID = "HiddenChanged",
            Value = "false"
        };
        
        /// <summary>
        /// btnCancel 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnCancel",
            CssClass = "btn_normal big",
            OnClientClick = "Cancel();return false;",
            AccessKey = "c"
        };
    }
}
