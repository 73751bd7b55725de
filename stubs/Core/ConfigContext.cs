// Stand-in for the product's configuration context: hands out the derived configuration sections.
using System;

namespace Welririx.Core
{
    /// <summary>Gives the configuration section of a product family by name.</summary>
    public class ConfigContextProvider
    {
        /// <summary>The section class Welririx.Core.ConfigurationNew.Derived.NAME.NAMEConfig, or null.</summary>
        public object GetConfig(string p_sName)
        {
            Type objType = ServerApplication.FindType("Welririx.Core.ConfigurationNew.Derived." + p_sName + "." + p_sName + "Config");
            return objType == null ? null : Activator.CreateInstance(objType);
        }
    }
}
