<%@ Application Language="C#" Inherits="Lanmeria.EAP.RWS.UIP.Global" %>
