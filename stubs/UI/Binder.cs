// Stand-in for the product's data binding: reads and writes a component property by a path
// rooted at a CompList id.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web
{
    /// <summary>Property paths such as "ReadingExportSetup.SenderCode" over the applet's components.</summary>
    public static class Binder
    {
        /// <summary>The value at the path below an object, or null when a step is missing.</summary>
        public static object GetPath(object p_objRoot, string p_sPath)
        {
            object objValue = p_objRoot;
            string[] arSteps = p_sPath.Split('.');
            // A path may start with the class name of the object it is read from ("ReadingExportRoute.Route.RouteId").
            if (p_objRoot != null && arSteps.Length > 1 && FindProperty(p_objRoot.GetType(), arSteps[0]) == null
                && (p_objRoot.GetType().Name == arSteps[0] || p_objRoot.GetType().GetInterfaces().Any(i => i.Name == "I" + arSteps[0])))
            {
                arSteps = arSteps.Skip(1).ToArray();
            }
            foreach (string sStep in arSteps)
            {
                if (objValue == null)
                {
                    return null;
                }
                PropertyInfo objProperty = FindProperty(objValue.GetType(), sStep);
                objValue = objProperty == null ? null : objProperty.GetValue(objValue, null);
            }
            return objValue;
        }

        /// <summary>The value bound by "CompListId.Path".</summary>
        public static object Get(ComponentList p_objList, string p_sBind)
        {
            int iDot = p_sBind.IndexOf('.');
            object objRoot = p_objList.GetByID(iDot < 0 ? p_sBind : p_sBind.Substring(0, iDot));
            return iDot < 0 ? objRoot : GetPath(objRoot, p_sBind.Substring(iDot + 1));
        }

        /// <summary>Writes the value, converted to the property's type, at "CompListId.Path".</summary>
        public static void Set(ComponentList p_objList, string p_sBind, object p_objValue)
        {
            int iDot = p_sBind.LastIndexOf('.');
            if (iDot < 0)
            {
                return;
            }
            object objOwner = Get(p_objList, p_sBind.Substring(0, iDot));
            PropertyInfo objProperty = objOwner == null ? null : FindProperty(objOwner.GetType(), p_sBind.Substring(iDot + 1));
            if (objProperty != null && objProperty.CanWrite)
            {
                objProperty.SetValue(objOwner, ConvertTo(p_objValue, objProperty.PropertyType), null);
            }
        }

        private static PropertyInfo FindProperty(Type p_objType, string p_sName)
        {
            PropertyInfo objProperty = p_objType.GetProperty(p_sName, BindingFlags.Public | BindingFlags.Instance);
            if (objProperty == null)
            {
                foreach (Type objInterface in p_objType.GetInterfaces())
                {
                    objProperty = objProperty ?? objInterface.GetProperty(p_sName);
                }
            }
            return objProperty;
        }

        /// <summary>Converts posted text or a value to the type; what cannot be read gives the null default.</summary>
        public static object ConvertTo(object p_objValue, Type p_objType)
        {
            Type objType = Nullable.GetUnderlyingType(p_objType) ?? p_objType;
            if (p_objValue != null && objType.IsInstanceOfType(p_objValue))
            {
                return p_objValue;
            }
            string sText = Converter.CastToString(p_objValue).Trim();
            if (objType == typeof(string)) return sText;
            if (objType == typeof(int)) return Converter.CastToInt(sText);
            if (objType == typeof(bool)) return Converter.StringToBoolean(sText);
            if (objType == typeof(char)) return sText.Length > 0 ? sText[0] : ' ';
            if (objType == typeof(DateTime))
            {
                DateTime dtValue;
                return DateTime.TryParse(sText, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out dtValue) ? dtValue : NullDefault.DateTimeDefault;
            }
            if (objType.IsEnum)
            {
                foreach (object objMember in Enum.GetValues(objType))
                {
                    if (objMember.ToString().Equals(sText, StringComparison.OrdinalIgnoreCase)
                        || sText.Length == 1 && Convert.ToInt64(Convert.ChangeType(objMember, Enum.GetUnderlyingType(objType))) == sText[0]
                        || Converter.CastToInt(objMember).ToString() == sText)
                    {
                        return objMember;
                    }
                }
                return Activator.CreateInstance(objType);
            }
            try { return Convert.ChangeType(sText.Length == 0 ? "0" : sText, objType, CultureInfo.InvariantCulture); }
            catch (Exception) { return objType.IsValueType ? Activator.CreateInstance(objType) : null; }
        }
    }
}
