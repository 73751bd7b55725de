// Stand-in for the product's Welririx.Core.ConfigurationNew.Derived.MeterManagement configuration:
// the module settings file App_Data/MeterManagementSettings.xml, read as named lists of values.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Welririx.Core.ConfigurationNew.Derived.MeterManagement
{
    #region MeterManagementConfig

    /// <summary>The meter management configuration section, read from the module settings file.</summary>
    public class MeterManagementConfig
    {
        private const string m_SETTINGSFILE = "MeterManagementSettings.xml";

        private readonly MeterManagementConfigElement m_objConfig;

        /// <summary>Reads the settings file; a missing file gives an empty configuration.</summary>
        public MeterManagementConfig()
        {
            XmlDocument objDocument = new XmlDocument();
            string sFile = ServerApplication.DataFile(m_SETTINGSFILE);
            if (File.Exists(sFile))
            {
                objDocument.Load(sFile);
            }
            m_objConfig = new MeterManagementConfigElement(objDocument);
        }

        /// <summary>The root element of the settings.</summary>
        public MeterManagementConfigElement Config
        {
            get { return m_objConfig; }
        }
    }

    #endregion

    #region MeterManagementConfigElement

    /// <summary>The root of the settings: the ENUM lists by id.</summary>
    public class MeterManagementConfigElement
    {
        private readonly Dictionary<string, EnumConfigElement> m_EnumElements = new Dictionary<string, EnumConfigElement>();

        /// <summary>Takes every /MeterManagement/ENUM element of the document.</summary>
        public MeterManagementConfigElement(XmlDocument p_objDocument)
        {
            foreach (XmlElement objEnum in p_objDocument.SelectNodes("/MeterManagement/ENUM"))
            {
                EnumConfigElement objEnumElement = new EnumConfigElement(objEnum.GetAttribute("id"));
                foreach (XmlElement objValue in objEnum.SelectNodes("VALUE"))
                {
                    objEnumElement.Enums.Add(new ValueConfigElement(objValue.GetAttribute("id"), objValue.InnerText.Trim()));
                }
                m_EnumElements[objEnumElement.ID] = objEnumElement;
            }
        }

        /// <summary>The ENUM list with the id, or null when there is none.</summary>
        public EnumConfigElement GetEnumElement(string p_sId)
        {
            EnumConfigElement objEnumElement;
            return p_sId != null && m_EnumElements.TryGetValue(p_sId, out objEnumElement) ? objEnumElement : null;
        }
    }

    #endregion

    #region EnumConfigElement

    /// <summary>A named list of values (an ENUM element).</summary>
    public class EnumConfigElement
    {
        private readonly List<ValueConfigElement> m_Enums = new List<ValueConfigElement>();

        public EnumConfigElement(string p_sId)
        {
            ID = p_sId;
        }

        /// <summary>Id of the list.</summary>
        public string ID { get; private set; }

        /// <summary>The values of the list, in file order.</summary>
        public List<ValueConfigElement> Enums
        {
            get { return m_Enums; }
        }
    }

    #endregion

    #region ValueConfigElement

    /// <summary>One value of a list (a VALUE element): its id and its text.</summary>
    public class ValueConfigElement
    {
        public ValueConfigElement(string p_sId, object p_objValue)
        {
            ID = p_sId;
            Value = p_objValue;
        }

        /// <summary>Id of the value (the text shown for it).</summary>
        public string ID { get; private set; }

        /// <summary>The value.</summary>
        public object Value { get; private set; }
    }

    #endregion
}
