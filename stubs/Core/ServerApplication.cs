// Stand-in for the product's Welririx.Core server application: component factory, message texts,
// configuration and the server clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml;
using Welririx.Core.Business;

namespace Welririx.Core
{
    /// <summary>Process-wide services of the product.</summary>
    public static class ServerApplication
    {
        private static readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();
        private static StringTable m_Strings;
        private static ConfigContextProvider m_ConfigContext;
        private static string m_sRoot;

        /// <summary>The web root (src/): the folder that holds Web.config and App_Data.</summary>
        public static string RootPath
        {
            get
            {
                if (m_sRoot == null)
                {
                    string sRoot = HttpRuntime.AppDomainAppPath;
                    if (string.IsNullOrEmpty(sRoot))
                    {
                        sRoot = Environment.GetEnvironmentVariable("WRX_WEBROOT");
                    }
                    for (DirectoryInfo objDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); string.IsNullOrEmpty(sRoot) && objDir != null; objDir = objDir.Parent)
                    {
                        if (File.Exists(Path.Combine(objDir.FullName, "src", "Web.config")))
                        {
                            sRoot = Path.Combine(objDir.FullName, "src");
                        }
                    }
                    m_sRoot = sRoot;
                }
                return m_sRoot;
            }
        }

        /// <summary>Path of a file under the web root's App_Data folder.</summary>
        public static string DataFile(string p_sName)
        {
            return Path.Combine(RootPath, "App_Data", p_sName);
        }

        /// <summary>Finds a type by its full name in every loaded assembly.</summary>
        public static Type FindType(string p_sFullName)
        {
            lock (m_Types)
            {
                Type objType;
                if (!m_Types.TryGetValue(p_sFullName, out objType))
                {
                    objType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p_sFullName, false)).FirstOrDefault(t => t != null);
                    if (objType != null)
                    {
                        m_Types[p_sFullName] = objType;
                    }
                }
                return objType;
            }
        }

        /// <summary>Creates the component or applet whose full class name is the moniker; null when none.</summary>
        public static object NewComponent(string p_sMoniker, User p_objUser)
        {
            Type objType = FindType(p_sMoniker);
            if (objType == null || objType.IsAbstract)
            {
                return null;
            }
            object objComponent = Activator.CreateInstance(objType);
            IComponent objBusiness = objComponent as IComponent;
            if (objBusiness != null)
            {
                objBusiness.CurrentUser = p_objUser ?? User.Current;
            }
            return objComponent;
        }

        /// <summary>Creates the one class that implements the interface.</summary>
        public static T NewComponent<T>() where T : class
        {
            Type objType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            return objType == null ? null : NewComponent(objType.FullName, User.Current) as T;
        }

        /// <summary>The module's message texts.</summary>
        public static StringTable Strings
        {
            get { return m_Strings ?? (m_Strings = new StringTable(DataFile("Messages.xml"))); }
        }

        /// <summary>The product's configuration sections.</summary>
        public static ConfigContextProvider ConfigContext
        {
            get { return m_ConfigContext ?? (m_ConfigContext = new ConfigContextProvider()); }
        }

        /// <summary>The server clock.</summary>
        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }
    }

    /// <summary>Message texts keyed by applet class name and message id (App_Data/Messages.xml).</summary>
    public class StringTable
    {
        private readonly XmlDocument m_objDocument = new XmlDocument();

        public StringTable(string p_sFile)
        {
            if (File.Exists(p_sFile))
            {
                m_objDocument.Load(p_sFile);
            }
        }

        private string Find(string p_sId, object p_objOwner)
        {
            string sOwner = p_objOwner == null ? "" : p_objOwner.GetType().Name;
            XmlNode objNode = m_objDocument.SelectSingleNode("/Messages/Applet[@Name='" + sOwner + "']/Message[@Id='" + p_sId + "']")
                ?? m_objDocument.SelectSingleNode("/Messages/Applet/Message[@Id='" + p_sId + "']");
            return objNode == null ? null : objNode.InnerText.Trim();
        }

        /// <summary>Replaces the text with the message; leaves it and fails when there is none.</summary>
        public Result LoadLocalString(ref string p_sText, object p_objOwner, string p_sId)
        {
            string sFound = Find(p_sId, p_objOwner);
            if (sFound == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "Message " + p_sId + " not found");
            }
            p_sText = sFound;
            return Result.Success;
        }

        public string LoadLocalString(string p_sId, object p_objOwner)
        {
            return Find(p_sId, p_objOwner) ?? p_sId;
        }
    }
}
