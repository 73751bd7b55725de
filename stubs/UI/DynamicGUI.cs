// Stand-in for the product's run-time form builder: adds controls to a group area in code and
// records them, so that the page builds them again on every later request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Builds controls at run time into a group area and its text templates.</summary>
    public class DynamicGUI
    {
        /// <summary>Where a control goes: below the previous one or beside it.</summary>
        public enum ControlAlignment : byte { Left = 0, Vertical = 1 }

        private readonly GroupArea m_objRoot;
        private readonly string m_sRootId;
        private Control m_objParent;
        private string m_sParentId;

        public DynamicGUI(GroupArea p_objRoot)
        {
            m_objRoot = p_objRoot;
            m_sRootId = p_objRoot == null ? null : p_objRoot.ID;
            m_objParent = p_objRoot;
            Page objPage = p_objRoot == null ? null : p_objRoot.Page as Page;
            if (objPage != null && objPage.Applet != null)
            {
                objPage.Applet.Rebuilders.Clear();
            }
        }

        public void SetToDefaultParent()
        {
            m_objParent = m_objRoot;
            m_sParentId = null;
        }

        public void SetParent(string p_sContainerId)
        {
            m_sParentId = p_sContainerId;
            m_objParent = m_objRoot == null ? null : Page.All<Control>(m_objRoot).FirstOrDefault(c => c.ID == p_sContainerId) ?? m_objRoot;
        }

        #region Add
        public Result AddTextTemplate(string p_sId, string p_sTemplate, int p_iWidth, ControlAlignment p_eAlign, bool p_bVisible)
        {
            return Add(() => new GroupArea { ID = p_sId, CssClass = "wrx-template", Visible = p_bVisible }, (byte)p_eAlign);
        }

        /// <summary>Adds a template below the previous control; its flag does not hide it (the route lines pass false and are shown).</summary>
        public Result AddTextTemplate(string p_sId, string p_sTemplate, int p_iWidth, bool p_bFlag)
        {
            return AddTextTemplate(p_sId, p_sTemplate, p_iWidth, ControlAlignment.Vertical, true);
        }

        /// <summary>Adds a text; with a handler name it is a link that raises the handler.</summary>
        public Result AddLabel(string p_sId, string p_sText, string p_sOnClick, bool p_bBold, ControlAlignment p_eAlign, bool p_bWrap, int p_iWidth, string p_sToolTip, bool p_bVisible)
        {
            return Add(() => new Label { ID = p_sId, Text = System.Web.HttpUtility.HtmlEncode(p_sText), Method = p_sOnClick, ToolTip = p_sToolTip, Visible = p_bVisible }, (byte)p_eAlign);
        }

        public Result AddLabel(Label p_objLabel, ControlAlignment p_eAlign, bool p_bVisible)
        {
            return Add(() => Copy(p_objLabel), (byte)p_eAlign);
        }

        public Result AddCheckBox(CheckBox p_objCheckBox, ControlAlignment p_eAlign, bool p_bVisible)
        {
            return Add(() => Copy(p_objCheckBox), (byte)p_eAlign);
        }

        public Result AddEditBox(EditBox p_objEditBox, byte p_bAlign, int p_iTabIndex)
        {
            return Add(() => Copy(p_objEditBox), p_bAlign);
        }
        #endregion

        /// <summary>Adds the control now and records it for the later requests.</summary>
        private Result Add(Func<Control> p_objCreate, byte p_bAlign)
        {
            if (m_objParent == null)
            {
                return new Result(this, 9030, ResultSeverity.Error, "No area to add controls to");
            }
            string sRootId = m_sRootId;
            string sParentId = m_sParentId;
            Action<Page> objBuild = p => Place(p.FindById(sParentId ?? sRootId), p_objCreate(), p_bAlign);
            Control objControl = p_objCreate();
            Place(m_objParent, objControl, p_bAlign);
            Page objPage = m_objRoot.Page as Page;
            if (objPage != null && objPage.Applet != null)
            {
                objPage.Applet.Rebuilders.Add(objBuild);
                // A bound control added with a value puts it in its component, so that it shows it.
                FieldControl objField = objControl as FieldControl;
                if (objField != null && objField.Value != null)
                {
                    objField.WriteBinding(objPage.Applet.CompList);
                }
            }
            return Result.Success;
        }

        private static void Place(Control p_objParent, Control p_objControl, byte p_bAlign)
        {
            if (p_objParent != null)
            {
                if (p_bAlign == (byte)ControlAlignment.Vertical && p_objParent.Controls.Count > 0)
                {
                    p_objParent.Controls.Add(new LiteralControl("<br />"));
                }
                p_objParent.Controls.Add(p_objControl);
            }
        }

        /// <summary>A fresh control with the settings of the given one.</summary>
        private static T Copy<T>(T p_objSource) where T : Control, new()
        {
            T objCopy = new T();
            foreach (PropertyInfo objProperty in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                && (p.PropertyType.IsValueType || p.PropertyType == typeof(string) || p.Name == "Value") && p.DeclaringType != typeof(Control)))
            {
                try { objProperty.SetValue(objCopy, objProperty.GetValue(p_objSource, null), null); }
                catch (Exception) { }
            }
            objCopy.ID = p_objSource.ID;
            return objCopy;
        }
    }
}
