/*
 * Renders the whole formula picker by hand, in four parts: a style block, a script block holding
 * the client logic, the table layout with each child control written in place, and a trailing
 * script that shows the selected definition once the page has loaded. Server fields set in
 * Page_Load (funcListJson, the caption strings, visibleSet and the lbl detail text) are spliced
 * into the output along with the children's ClientIDs, so all of them must be final before
 * rendering. The script talks to the server through GetCallbackResult using 'FuncType:', 'Search:'
 * and 'Verify:' requests, and keeps the current definition list in funcJson and funcList.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public partial class Control
    {
        /// <summary>
        /// Replaces the default rendering; the children appear only where RenderControl(writer) is
        /// called below, in the order written, so moving a write moves that part of the page.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            // Defines the classes assigned to the children (selectType, selectFun, search and
            // inputFormula) and Border_F9, which the markup uses; the inline size that AddStyle
            // puts on the textarea takes precedence over inputFormula.
            writer.Write(@"
<style type=""text/css""> 
    body {
                margin - top: 0px;
                margin - left: 0px;
                margin - right: 0px;
                font - size: 12px;
                background - color: #F9F9F9;
    }
    .selectType {
            height: 300px;
            width: 168px;
                background - color: #F9F9F9;
        border - top: 1px solid #EEEEEE;
        border - right: 1px solid #EEEEEE;
        border - bottom: 1px solid #EEEEEE;
        border - left: 1px solid #EEEEEE;
    }

    .selectFun {
            height: 300px;
            width: 190px;
            margin: -2px;
                background - color: #F9F9F9;
    }

    .search {
            width: 300px;
                background - color: #F9F9F9;
    }

    .inputFormula {
            width: 460px;
            height: 50px;
                background - color: #F9F9F9;
    }

    .Border_F9 {
                border - top: 1px solid #EEEEEE;
        border - right: 1px solid #EEEEEE;
        border - bottom: 1px solid #EEEEEE;
        border - left: 1px solid #EEEEEE;
    }

            td {
                margin - bottom: 0px;
                margin - left: 0px;
                margin - right: 0px;
                margin - top: 0px;
            }
</style> ");
            // Client logic shared by the markup below. funcJson holds the definition JSON, empty
            // when funcListJson is null, and funcList holds its parsed object, which Show searches
            // by option value. CallServer, CallBack and Call each post {eventArgument:
            // 'Type:payload'} synchronously to the form action, with '{0}' replaced by
            // GetCallbackResult. They pass value.value to ReceiveServerData,
            // ReceiveServerDataSecond or ReceiveValidate. TraceCursorPosition keeps cursPos
            // through $CursorPosition, which uses selectionStart/End or, failing that, IE text
            // ranges with a newline correction; SetSymbol splices text at that position.
            writer.Write(@"
<script language=""javascript"" type=""text/javascript"" defer=""defer"">
    function CallType()
    {
        this._FuncType = 'FuncType';
        /// <summary>
        /// 查找
        /// </summary>
        this._Search = 'Search';
        /// <summary>
        /// 函数校验
        /// </summary>
        this._Verify = 'Verify';
    }

    var objCallType = new CallType();

    var funcJson = '" + System.Web.HttpUtility.JavaScriptStringEncode(funcListJson) + @"';
    function getFuncList()
    {
        if (funcJson == '')
        {
            return null;
        }
        else
        {
            return eval('(' + funcJson + ')');
        }
    }
    var funcList = getFuncList();
    var Url = '', curFormulaName = '';
    //回调函数
    function ReceiveServerData(rValue)
    {
        var res = rValue;
        var ddl = document.getElementById('" + funcDefinitionList.ClientID + @"');
        ddl.length = 0;

        if (res.length < 1)
            return;

        document.getElementById('temp').value = res;
        res = '';
        res = document.getElementById('temp').value
        
        res = htmlEncode(res);
        res = htmlDecode(res);
        var obj = eval('(' + res + ')');

        funcJson = res;
        
        try
        {
            funcList = getFuncList();
        }
        catch (ex)
        {
            ///
        }

        try
        {
            var obj = eval('(' + res + ')');
            var item = '';
            if (obj)
            {
                //res是服务器返回的一个Json对象
                for (var i = 0; i < obj.formula.length; i++)
                {
                    //从上面可以直接调用List<string>集合中的元素和它们的属性
                    //javascript: new Option(text, value)
                    item = obj.formula[i].title + '[' + obj.formula[i].name + ']';
                    ddl.options.add(new Option(item, obj.formula[i].id));
                }

            }
            var val = ddl.options[0].value;
            ddl.options[0].selected = true;

            //Show(val);
            Show(ddl);
        }
        catch (ex)
        {
            //alert(rValue);
        }
    }

            //响应公式分类列表点击事件
    function CallServer(id)
    {
        var str = objCallType._FuncType + ':' + id;
        //ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveServerData',null);
         var dest = $('#form1').attr('action');
         dest = dest.replace(/\{0\}/, 'GetCallbackResult');
         //debugger;
         $.ajax({
             url: dest,
             async: false,
             cache: false,
             method: 'post',
             dataType: 'json',
             data: JSON.stringify({'eventArgument':str}),
             headers: {
                 'X-AjaxPro-Method': 'GetCallbackResult'
             }
         }).then(function (value) {
             //debugger;
             ReceiveServerData(value.value);
         });
    }

    //响应公式点击事件
    function Show(obj, flag)
    {
        var id = '';

        if (obj != null)
        {
            if (obj.selectedIndex > -1)
            {
                id = obj.options[obj.selectedIndex].value
            }
            else
            {
                if (obj.options.length > 0)
                    id = obj.options[0].value
            }
        }

        if (flag == undefined || flag == null)
            flag = 'click';

        var ret = funcList;
        if (ret == null)
        {
            return;
        }

        var objCurrent = [];
        for (var i = 0; i < ret.formula.length; i++)
        {
            if (ret.formula[i].id == id)
            {
                objCurrent = ret.formula[i];
                break;
            }
        }
        if (objCurrent != null || objCurrent != '' || objCurrent != undefined)
        {
            var lblFunc = document.getElementById('lblFunc');
            if (objCurrent.func == undefined)
                lblFunc.innerText = '';
            else
                lblFunc.innerText = htmlDecode(objCurrent.func);

            var lblFuncFormat = document.getElementById('lblFuncFormat');
            if (objCurrent.format == undefined)
                lblFuncFormat.innerText = '';
            else
                lblFuncFormat.innerText = htmlDecode(HtmlDecode(objCurrent.format));

            var lblDes = document.getElementById('lblDes');
            if (objCurrent.description == undefined)
                lblDes.innerText = '';
            else
                lblDes.innerText = htmlDecode(objCurrent.description);

            var example = document.getElementById('Example');
            if ((objCurrent.Example == undefined) && (objCurrent.format == undefined))
                example.innerText = '';
            else if ((objCurrent.Example == undefined || objCurrent.Example == '') && (objCurrent.format != ''))
                example.innerText = htmlDecode(HtmlDecode(objCurrent.format));
            else
                example.innerText = htmlDecode(HtmlDecode(objCurrent.Example));
        }
        if (objCurrent.referenceurl != '')
        {

            document.getElementById('btnInput').style.display = 'block';

            document.getElementById('trBtnInput').style.display = 'block';
            Url = objCurrent.referenceurl + '&FormulaName=' + objCurrent.name;
        }
        else
        {

            document.getElementById('btnInput').style.display = 'none';

            document.getElementById('trBtnInput').style.display = 'none';
        }

        var formulaText = '', symbol = '';
        if (objCurrent.name == '+' || objCurrent.name == '-' || objCurrent.name == '*' || objCurrent.name == '/')
        {
            symbol = objCurrent.name;
        }

        formulaText = document.getElementById('" + formulaBox.ClientID + @"').value;
        curFormulaName = objCurrent.name;

        /********根据最新的人机要求，点击不显示公式************/
        if (flag.toLowerCase() == 'dbclick')
        {
            if (formulaText.length == 0)
            {
                if (symbol == '')
                {
                    document.getElementById('" + formulaBox.ClientID + @"').value = objCurrent.name + '()';
                }
                else
                {
                    document.getElementById('" + formulaBox.ClientID + @"').value = objCurrent.name;
                }
            }
            else
            {
                if (formulaText.charAt(formulaText.length - 1) == '+' || formulaText.charAt(formulaText.length - 1) == '-' || formulaText.charAt(formulaText.length - 1) == '*' || formulaText.charAt(formulaText.length - 1) == '/' || formulaText.charAt(formulaText.length - 1) == '(')
                {
                    if (symbol == '')
                        document.getElementById('" + formulaBox.ClientID + @"').value = formulaText + objCurrent.name + '()';
                }
                else
                {
                    document.getElementById('" + formulaBox.ClientID + @"').value = formulaText + symbol;
                }
            }
        }
    }


    function HtmlDecode(text)
    {
        return text.replace(/amp;/g, '');
    }

    window.showModalDialog = function(url, obj, opt, fn, ctx)
    {
        if (top && top.showModal)
        {
            var width = opt.match(/dialogWidth:(\d+)px/)[1];
            var height = opt.match(/dialogHeight:(\d+)px/)[1];
            top.showModal(url, { width: width, height: height, cb: fn, ctx: ctx });
        }
    }

    function Jump()
    {

        var ddl = document.getElementById('" + funcDefinitionList.ClientID + @"');
        if (ddl.length < 1)
        {
            Talert('请选择公式!', 5);
            return;
        }
        var beforeDecodeUrl = HtmlDecode(unescape(decodeURI(Url)));
        //var ret = window.showModalDialog(beforeDecodeUrl,'',  'dialogHeight:520px;dialogWidth:500px;center:yes;resizable:yes;');
        var args = 'dialogHeight:520px;dialogWidth:500px;center:yes;resizable:yes;';
        window.showModalDialog(beforeDecodeUrl, null, args, function(ret){
            if (ret == '' || ret == undefined || ret == null)
            {
                return;
            }

            var curFormulaBox = document.getElementById('" + formulaBox.ClientID + @"').value;

            var val = '', orientFormula = curFormulaName + '()';
            if (curFormulaBox.length > 0)
            {
                if (curFormulaBox.indexOf(orientFormula) > -1)
                {
                    curFormulaBox = curFormulaBox.replace(orientFormula, ret);
                    val = curFormulaBox;
                }
                else
                {
                    val = curFormulaBox + ret;
                }
            }
            else
            {
                val = ret;
            }
            document.getElementById('" + formulaBox.ClientID + @"').value = val;
            document.getElementById('" + formulaBox.ClientID + @"').focus();
        });
    }

    function ReceiveServerDataSecond(rValue)
    {
        var res = rValue;
        funcJson = res;
        try
        {
            funcList = getFuncList();
        }
        catch (ex)
        {
            ///
        }
        ///得到公式列表
        var ddl = document.getElementById('" + funcDefinitionList.ClientID + @"');
        ddl.length = 0;

        if (res.length < 1)
        {
            ClearAll();
        }
        var funcTitle = '';
        try
        {
            var obj = eval('(' + res + ')');
            if (obj)
            {
                if (obj.formula.length > 0)
                {
                    for (var i = 0; i < obj.formula.length; i++)
                    {
                        funcTitle = obj.formula[i].title + '[' + obj.formula[i].name + ']';

                        ddl.options.add(new Option(funcTitle, obj.formula[i].id));
                        //如果select有值 显示高亮(选中)
                        if (obj.formula[i].select != '')
                        {
                            ddl.options[i].selected = true;
                            var lblFunc = document.getElementById('lblFunc');
                            if (obj.formula[i].func == undefined)
                                lblFunc.innerText = '';
                            else
                                lblFunc.innerText = htmlDecode(obj.formula[i].func);

                            var lblFuncFormat = document.getElementById('lblFuncFormat');
                            if (obj.formula[i].format == undefined)
                                lblFuncFormat.innerText = '';
                            else
                                lblFuncFormat.innerText = htmlDecode(HtmlDecode(obj.formula[i].format));

                            var lblDes = document.getElementById('lblDes');
                            if (obj.formula[i].description == undefined)
                                obj.formula[i].description = '';
                            else
                                lblDes.innerText = htmlDecode(obj.formula[i].description);

                            var example = document.getElementById('Example');
                            if ((obj.Example == undefined) && (obj.format == undefined))
                                example.innerText = '';
                            else if ((obj.Example == '') && (obj.format != ''))
                                example.innerText = htmlDecode(HtmlDecode(obj.format));
                            else
                                example.innerText = htmlDecode(HtmlDecode(obj.Example));
                        }
                    }
                }
                else
                {
                    document.getElementById('btnInput').style.display = 'none';
                    document.getElementById('trBtnInpu').style.display = 'none';
                }
            }
            //设置默认选中项      
            DefaultSelect();
        }
        catch (ex)
        {
            ///
        }
    }

    function ClearAll()
    {
        document.getElementById('btnInput').style.display = 'none';
        document.getElementById('trBtnInput').style.display = 'none';

        var lblFunc = document.getElementById('lblFunc');
        lblFunc.innerText = '';

        var lblFuncFormat = document.getElementById('lblFuncFormat');
        lblFuncFormat.innerText = '';

        lblDes.innerText = '';

        var example = document.getElementById('Example');
        example.innerText = '';
    }
    ///查找
    function CallBack()
    {
        var str = objCallType._Search + ':' + document.getElementById('" + txtInputOrSelectCode.ClientID + @"').value;

        //ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveServerDataSecond',null);
         var dest = $('#form1').attr('action');
         dest = dest.replace(/\{0\}/, 'GetCallbackResult');
         //debugger;
         $.ajax({
             url: dest,
             async: false,
             cache: false,
             method: 'post',
             dataType: 'json',
             data: JSON.stringify({'eventArgument':str}),
             headers: {
                 'X-AjaxPro-Method': 'GetCallbackResult'
             }
         }).then(function (value) {
             //debugger;
             ReceiveServerDataSecond(value.value);
         });
    }

    var ToAlert = 1;
    function ReceiveValidate(rValue)
    {
        if (rValue == 'true')
        {
            if (ToAlert == 1)
            {
                Talert(UIPGetResouce('FormReport', 'FP0112'), 5);
                clickok = function(){ document.getElementById('" + formulaBox.ClientID + @"').focus(); };
                ToAlert = 1;
            }
            document.getElementById('" + formulaBox.ClientID + @"').focus();
            return true;
        }
        else
        {
            if (ToAlert == 1)
            {
                Talert(UIPGetResouce('FormReport', 'FP0113'), 5);
                clickok = function(){ document.getElementById('" + formulaBox.ClientID + @"').focus(); };
                ToAlert = 1;
            }
            document.getElementById('" + formulaBox.ClientID + @"').focus();
            return false;
        }
    }

    ///公式校验
    function Call()
    {
        var temp = document.getElementById('" + formulaBox.ClientID + @"').value;
        if (temp.length < 1)
        {
            Talert(UIPGetResouce('FormReport', 'FP0151'), 5);
            clickok = function(){ document.getElementById('" + formulaBox.ClientID + @"').focus(); };
            return false;
        }
        else
        {
            var str = objCallType._Verify + ':' + document.getElementById('" + formulaBox.ClientID + @"').value;
            if (str.length < 1)
            {
                Talert(UIPGetResouce('FormReport', 'FP0151'), 5);
                clickok = function(){ document.getElementById('" + formulaBox.ClientID + @"').focus(); };
                return false;
            }
            else
            {
                //ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveValidate',null);
                 var dest = $('#form1').attr('action');
                 dest = dest.replace(/\{0\}/, 'GetCallbackResult');
                 //debugger;
                 $.ajax({
                     url: dest,
                     async: false,
                     cache: false,
                     method: 'post',
                     dataType: 'json',
                     data: JSON.stringify({'eventArgument':str}),
                     headers: {
                         'X-AjaxPro-Method': 'GetCallbackResult'
                     }
                 }).then(function (value) {
                     //debugger;
                     ReceiveValidate(value.value);
                 });
            }
        }

        document.getElementById('" + formulaBox.ClientID + @"').focus();
    }

    function SetSymbol(symbol)
    {
        var formulaObj = '" + formulaBox.ClientID + @"';
        var formulaText = document.getElementById(formulaObj).value;
        try
        {
            if (!cursPos) TraceCursorPosition(formulaObj); // 获取光标位置        
            formulaText = formulaText.slice(0, cursPos.start) +
                symbol + formulaText.slice(cursPos.end)
        
            //formulaText=formulaText+symbol;
            document.getElementById(formulaObj).value = formulaText;
        }
        catch (ex)
        {

        }
    }

    function htmlEncode(str)
    {
        var div = document.createElement('div');
        var text = document.createTextNode(str);
        div.appendChild(text);
        return div.innerHTML;
    }

    function htmlDecode(str)
    {
        var div = document.createElement('div');
        div.innerHTML = str;
        return div.innerHTML;
    }

    var cursPos; // 窗口全局变量，保存目标 TextBox 的最后一次活动光标位置

    // 跟踪光标位置
    function TraceCursorPosition(obj)
    {
        //debugger;
        cursPos = $CursorPosition(obj);
    }

    // 返回光标所在位置
    function $CursorPosition(textBox)
    {
        var start = 0, end = 0;
        //如果是Firefox(1.5)的话，方法很简单
        if (typeof(textBox.selectionStart) == 'number')
        {
            start = textBox.selectionStart;
            end = textBox.selectionEnd;
        }
        //下面是IE(6.0)的方法，麻烦得很，还要计算上'\n'
        else if (document.selection)
        {
            var range = document.selection.createRange();
            if (range.parentElement().id == textBox.id)
            {
                // create a selection of the whole textarea
                var range_all = document.body.createTextRange();
                range_all.moveToElementText(textBox);
                //两个range，一个是已经选择的text(range)，一个是整个textarea(range_all)
                //range_all.compareEndPoints()比较两个端点，如果range_all比range更往左(further to the left)，则                
                //返回小于0的值，则range_all往右移一点，直到两个range的start相同。
                // calculate selection start point by moving beginning of range_all to beginning of range
                for (start = 0; range_all.compareEndPoints('StartToStart', range) < 0; start++)
                    range_all.moveStart('character', 1);
                // get number of line breaks from textarea start to selection start and add them to start
                // 计算一下\n
                for (var i = 0; i <= start; i++)
                {
                    if (textBox.value.charAt(i) == '\n')
                        start++;
                }
                // create a selection of the whole textarea
                var range_all = document.body.createTextRange();
                range_all.moveToElementText(textBox);
                // calculate selection end point by moving beginning of range_all to end of range
                for (end = 0; range_all.compareEndPoints('StartToEnd', range) < 0; end++)
                {
                    range_all.moveStart('character', 1);
                }
                // get number of line breaks from textarea start to selection end and add them to end
                for (var i = 0; i <= end; i++)
                {
                    if (textBox.value.charAt(i) == '\n')
                        end++;
                }
            }
        }
        return { 'start': start, 'end': end, 'item': [start, end]};
    }
</script>
");
            // Search row: the title97 caption, the search box, and a title1004 button that calls
            // CallBack, which posts 'Search:' plus the box text and hands the returned JSON to
            // ReceiveServerDataSecond.
            writer.Write(@"
<table style='width:500px;' class='Border_F9'>
    <tr>
        <td colspan='3' >
            &nbsp;&nbsp;" + title97 + @": &nbsp;");
            // Written here so that its ClientID, already embedded in CallBack, matches the
            // rendered element.
            txtInputOrSelectCode.RenderControl(writer);
            // ReceiveServerDataSecond replaces funcJson and funcList and rebuilds the definition
            // options. It selects and describes every row whose select is non-empty, and clears
            // the detail cells through ClearAll when the response is empty. It hides the reference
            // button when no formula is found, and ends with DefaultSelect so Show refreshes the
            // cells for the selected or first option.
            writer.Write(@"
            &nbsp;&nbsp;&nbsp;
            <input type='button' class='btn_normal' onmouseover=""this.className='btn_hover'""
                onmouseout=""this.className='btn_normal'"" onmousedown=""this.className='btn_normal'""
                value='" + title1004 + @"' onclick='CallBack()' />
        </td>
    </tr>
    <tr style='height: 300px'>
        <td align='left' valign='top'
            " + visibleSet + @">
            <span style='border: 1px solid #F9F9F9;margin-left: 0px; float: left; margin-top: 5px'>");
            // Type list, inside a cell carrying visibleSet; with CanFuncTypeVisible false it is
            // sized to zero and holds no items.
            funcTypeList.RenderControl(writer);
            // Changing or double-clicking a type calls CallServer, which posts 'FuncType:' plus
            // the id. ReceiveServerData empties the definition list, passes the reply through the
            // hidden 'temp' input and htmlEncode/htmlDecode, evaluates it and stores it as
            // funcJson. It then adds one 'title[name]' option per formula, selects the first and
            // calls Show for it. An empty reply leaves the list empty.
            writer.Write(@"
            </span>
        </td>
        <td align='left' valign='top'  " + visibleSet + @">
            <span style='border: 0px solid #F9F9F9; position: inherit; margin-top: 5px; float: left;'>");
            // Definition list; option values are ids that Show matches against the
            // funcList.formula entries.
            funcDefinitionList.RenderControl(writer);
            // Show takes the selected option, or the first when none is selected, finds the
            // formula with that id in funcList and writes its func, format, description and
            // example into the detail cells below. A non-empty referenceurl reveals btnInput and
            // sets Url to referenceurl plus '&FormulaName=' and the name; otherwise the button is
            // hidden. With flag 'dbclick' the formula box is also changed, as traced at the
            // formula box.
            writer.Write(@"
            </span>
        </td>
        <td align='left' valign='top' bgcolor='#F9F9F9' style='height: 300px; overflow: hidden'
            " + visibleSet + @">
            <table style='width: 350px; height: 300px;' align='left'>
                <tr style='height: 70px;' valign='top'>
                    <td>
                        <table style='width: 350px;' class='Border_F9'>
                            <tr>
                                <td width='70' align='right'>");
            // Caption cell; the neighbouring value cell's id, lblFunc, is what Show and
            // ReceiveServerDataSecond write to.
            txtFunc.RenderControl(writer);
            // lblFunc starts with the server's text from the selected row; afterwards the script
            // sets its innerText from htmlDecode of the func field.
            writer.Write(@"
                                </td>
                                <td id='lblFunc'>
                                    " + lblFunc + @"
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr style='height: 70px;' valign='top'>
                    <td>
                        <table  style='width: 350px;' class='Border_F9'>
                            <tr>
                                <td width='70' align='right'>");
            // Caption for the format row, whose value cell has id lblFuncFormat.
            txtFuncFormat.RenderControl(writer);
            // Format text passes through HtmlDecode, which removes every 'amp;' substring so
            // '&amp;lt;' becomes '&lt;', and then through htmlDecode before display.
            writer.Write(@"
                                </td>
                                <td id='lblFuncFormat'>
                                    " + lblFuncFormat + @"
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr style='height: 70px;' valign='top'>
                    <td>
                        <table style='width: 350px;' class='Border_F9'>
                            <tr>
                                <td width='70' align='right'>");
            // Caption for the description row, whose value cell has id lblDes.
            txtDes.RenderControl(writer);
            // In the Example cell, Show writes the Example field, or the format when Example is
            // missing or empty, and clears the cell when both are missing; for example, a formula
            // with format 'SUM(a,b)' and no Example shows 'SUM(a,b)'. The operator buttons call
            // SetSymbol, and the hidden trBtnInput block holds the reference button that Jump
            // handles.
            writer.Write(@"
                                </td>
                                <td id='lblDes'>
                                    " + lblDes + @"
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr style='height: 70px;' valign='top'>
                    <td>                       
                            <fieldset style='border-color: #EEEEEE'>
                                <legend style='font-weight: normal'>示例</legend>
                                <li id='Example' style='float: left; padding-left: 5px;height: 50px;'>
                                    " + lblExample + @"
                                </li>
                            </fieldset>                        
                    </td>
                </tr>
            </table>
        </td>
    </tr>
    <tr>
        <td colspan='4'>
            <table height= '200px'>
                <tr>
                    <td valign='top' style='width: 190px'>
                        <legend style='font-weight: normal; margin-top: 5px'>输入公式</legend>
                    </td>
                    <td align='left' valign='top'></td>
                </tr>
                <tr>
                    <td colspan='2' align='left' valign='middle' class='Border_F9'>
                        <div style='float: left; width: 350px;'>
                            请选择运算符号：<a style='cursor: hand' onclick=""SetSymbol('\+')""><input type='button' value='+'
                                style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand' onclick=""SetSymbol('\-')""><input
                                    type='button' value='-' style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand'
                                        onclick=""SetSymbol('\*')""><input type='button' value='*' style='width: 25px' class='btn_normal' /></a>&nbsp;<a
                                            style='cursor: hand' onclick=""SetSymbol('/')""><input type='button' value='/' style='width: 25px'
                                                class='btn_normal' /></a>&nbsp;<a style='cursor: hand' onclick=""SetSymbol('(')""><input
                                                    type='button' value='(' style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand'
                                                        onclick=""SetSymbol(')')""><input type='button' value=')' style='width: 25px' class='btn_normal' /></a>
                        </div>
                        <div id='trBtnInput' style='float: right; display: none;'>
                            <input type='button' id='btnInput' name='btnInput' value='参照输入' class='btn_normal'
                                onmouseover=""this.className='btn_hover'"" onmouseout=""this.className='btn_normal'""
                                onmousedown=""this.className='btn_normal'"" style='width: 70px; margin-right: 46PX'
                                onclick='Jump()' />
                        </div>
                    </td>
                </tr>
                <tr>
                    <td colspan='2' align='left' class='Border_F9'>
                        <div>");
            // Double-clicking a definition changes this box. When it is empty, it becomes the name
            // plus '()' (SUM gives 'SUM()') or the bare operator for +, -, * and /. When the text
            // ends in +, -, *, / or '(', a function name plus '()' is appended ('A+' gives
            // 'A+SUM()') while an operator adds nothing. Otherwise only an operator is appended
            // ('SUM()' gives 'SUM()+'). A single click never edits the formula.
            formulaBox.RenderControl(writer);
            // SetSymbol splices an operator over the remembered selection, so 'AB' with the caret
            // at 1 gives 'A+B'. Jump opens Url via top.showModal when that exists; its callback
            // replaces the first 'name()' in the box with the returned text ('A+SUM()' and
            // 'SUM(x)' give 'A+SUM(x)'), or appends it when absent. The title102 button calls
            // Call, which alerts on an empty box and otherwise posts 'Verify:' plus the formula.
            // ReceiveValidate shows one of two resource messages, for 'true' or anything else,
            // then focuses the box.
            writer.Write(@"
                        </div>
                    </td>
                </tr>
                <tr>
                    <td colspan='2' align='right' class='Border_F9'>
                        <input style='width: 70px; margin-right: 46PX' type='button' value='" + title102 + @"'
                            class='btn_normal' onmouseover=""this.className='btn_hover'"" onmouseout=""this.className='btn_normal'""
                            onmousedown=""this.className='btn_normal'"" onclick='Call()' />
                    </td>
                </tr>
            </table>
        </td>
    </tr>
    <input type='hidden' id='temp' />
</table>");
            // Written after the markup so DefaultSelect can find the definition list. It runs at
            // once if the document is already complete, otherwise from onreadystatechange, and
            // calls Show with 'click' so the detail cells describe the selected or first
            // definition without editing the formula. validate, called from the textarea's onblur,
            // alerts when the formula passes 10000 characters but leaves it unchanged.
            writer.Write(@"
<script language='javascript' type='text/javascript'>
    if (document.readyState=='complete')
    {
        DefaultSelect();
    }
    else
    {
        document.onreadystatechange = function()
        {
            if (document.readyState == 'complete')
            {
                DefaultSelect();
            }
        }
    }

    function DefaultSelect()
    {
        var ddl = document.getElementById('" + funcDefinitionList.ClientID + @"'); 
     
        Show(ddl,'click');
    }

    function validate(formulas)
    {
        if(formulas.length>10000)
        {
            Talert(UIPGetResouce('FormReport','FP0180'),5);
            return;
        }
    }
</script>");
        }
    }
}
