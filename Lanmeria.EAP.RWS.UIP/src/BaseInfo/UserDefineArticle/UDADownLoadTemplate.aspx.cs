using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Extensions;
using Ufida.T.EAP.UIP.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.BAP.Web.ExceptionHandler.UI;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.CodingRuleInterface;
using Ufida.T.Core;
using Ufida.T.UserDefineArticle.Util;
using Ufida.T.Pattern.Lib.Base.Exceptions;
using Ufida.T.DI.Pattern.DTO.Serialization;
using Ufida.T.EAP.AccessControl.Const;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.UserDefineArticle
{
    public partial class UDADownLoadTemplate:Lanmeria.EAP.RWS.UIP.App_Code.DialogPageBase
    {
    }
}
