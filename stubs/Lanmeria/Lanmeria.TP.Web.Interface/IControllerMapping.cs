// Stand-in for Lanmeria.TP.Web.Interface.IControllerMapping: the web API's map from a controller code to its type.
using System;
using System.Collections.Generic;

namespace Lanmeria.TP.Web.Interface
{
    public interface IControllerMapping
    {
        Dictionary<string, Type> GetControllerMapping();

        Type GetTypeByCode(string code);
    }
}
