// Stand-in for Lanmeria.EAP.RWS.Base.Results.MapperInstance: the RWS host's map from control types to the results they become.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public static class MapperInstance
    {
        private static readonly Dictionary<Type, Type> maps = new Dictionary<Type, Type>();

        /// <summary>Registers the result that a control of the type becomes.</summary>
        public static void AddMap<TControl, TResult>() where TControl : Control where TResult : ControlResult, new()
        {
            lock (maps)
            {
                maps[typeof(TControl)] = typeof(TResult);
            }
        }

        /// <summary>The result registered for the control's type (or its nearest base), holding the control; null when none is.</summary>
        public static IControlResult ConvertToResult(Control control)
        {
            lock (maps)
            {
                for (Type type = control.GetType(); type != null; type = type.BaseType)
                {
                    Type resultType;
                    if (maps.TryGetValue(type, out resultType))
                    {
                        var result = (ControlResult)Activator.CreateInstance(resultType);
                        result.Control = control;
                        return result;
                    }
                }
            }
            return null;
        }
    }
}
