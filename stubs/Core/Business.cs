// Stand-in for the product's Welririx.Core.Business: components, the component list and the
// signed-in user (sign-in itself is not rebuilt: one configured user).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    /// <summary>A business component created by moniker.</summary>
    public interface IComponent
    {
        User CurrentUser { get; set; }
    }

    /// <summary>The components of an applet, by id.</summary>
    [Serializable]
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        public void Add(object p_objComponent, string p_sId)
        {
            m_Components[p_sId] = p_objComponent;
        }

        public object GetByID(string p_sId)
        {
            object objComponent;
            return p_sId != null && m_Components.TryGetValue(p_sId, out objComponent) ? objComponent : null;
        }
    }

    /// <summary>The one configured user: name and granted function ids from Web.config.</summary>
    [Serializable]
    public class User
    {
        private static User m_objCurrent;
        private readonly HashSet<int> m_Functions = new HashSet<int>();

        public string Name { get; private set; }

        /// <summary>The user named in Web.config (appSettings WrxUserName, WrxGrantedFunctions).</summary>
        public static User Current
        {
            get
            {
                if (m_objCurrent == null)
                {
                    User objUser = new User { Name = WebConfig.AppSetting("WrxUserName") ?? "admin" };
                    foreach (string sId in (WebConfig.AppSetting("WrxGrantedFunctions") ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        objUser.m_Functions.Add(Converter.CastToInt(sId));
                    }
                    m_objCurrent = objUser;
                }
                return m_objCurrent;
            }
        }

        public bool HasAccess(int p_iFunctionId)
        {
            return m_Functions.Contains(p_iFunctionId);
        }

        public DataProvider GetProvider()
        {
            return DataProvider.Default;
        }
    }

    /// <summary>Reads the web root's Web.config, in the site and in tests alike.</summary>
    public static class WebConfig
    {
        private static XmlDocument m_objDocument;

        private static XmlDocument Document
        {
            get
            {
                if (m_objDocument == null)
                {
                    XmlDocument objDocument = new XmlDocument();
                    objDocument.Load(System.IO.Path.Combine(ServerApplication.RootPath, "Web.config"));
                    m_objDocument = objDocument;
                }
                return m_objDocument;
            }
        }

        public static string AppSetting(string p_sKey)
        {
            XmlElement objNode = Document.SelectSingleNode("/configuration/appSettings/add[@key='" + p_sKey + "']") as XmlElement;
            return objNode == null ? null : objNode.GetAttribute("value");
        }

        public static string ConnectionString(string p_sName)
        {
            XmlElement objNode = Document.SelectSingleNode("/configuration/connectionStrings/add[@name='" + p_sName + "']") as XmlElement;
            return objNode == null ? null : objNode.GetAttribute("connectionString");
        }
    }
}
