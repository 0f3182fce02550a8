// Stand-in for Ufida.T.BAP.Web.Config.WebConfig, which no part holds: the platform's configuration of its subsystems, their
// modules and each module's controllers (by Id, with the view each serves), read from Appserver/config/Subsystems.xml.
using System.Xml.Linq;

namespace Ufida.T.BAP.Web.Config
{
    public class WebConfig
    {
        /// <summary>The section as the account set holds it for the subsystem's module and view: the one configuration
        /// here serves every account set, so the whole section.</summary>
        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSectionByDB(string sysId, string mid, string viewName)
        {
            return GetSubsystemSection();
        }

        /// <summary>The subsystems, their modules and controllers, as the configuration file gives them.</summary>
        public static Ufida.T.BAP.Web.Base.SubsystemsSection GetSubsystemSection()
        {
            var section = new Ufida.T.BAP.Web.Base.SubsystemsSection();
            foreach (XElement subsystem in XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("Subsystems.xml")).Root.Elements("Subsystem"))
            {
                var element = new SubsystemElement();
                foreach (XElement module in subsystem.Elements("Module"))
                {
                    var moduleElement = new ModuleElement();
                    foreach (XElement controller in module.Elements("Controller"))
                    {
                        moduleElement.Controllers.Add(new ControllerElement { Id = (string)controller.Attribute("Id"), ViewName = (string)controller.Attribute("ViewName") });
                    }
                    element.Modules[(string)module.Attribute("Id")] = moduleElement;
                }
                section.Subsystems[(string)subsystem.Attribute("Id")] = element;
            }
            return section;
        }
    }
}
