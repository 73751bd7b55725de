// Stand-in for the product's Welririx.UI.Web.Events: event delegates and the commands that an
// applet queues on its page, applied when the page renders.
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web.Events
{
    /// <summary>An applet handler that a control, a message box or a closing child calls back.</summary>
    public delegate Result EventDelegate(params object[] args);

    /// <summary>A command queued on the page; it takes effect when the page renders.</summary>
    [Serializable]
    public abstract class Command
    {
        /// <summary>Decorated name (or plain id) of the control the command is for.</summary>
        public string Target { get; protected set; }

        /// <summary>Applies the command to the control; scripts go to the page.</summary>
        public abstract void Apply(Control p_objControl, Welririx.UI.Web.Controls.Page p_objPage);
    }

    /// <summary>Sets "enabled", "Required", "checked" or "Text" of a control.</summary>
    [Serializable]
    public class CmdSetControlAttribute : Command
    {
        private readonly string m_sAttribute;
        private readonly object m_objValue;

        public CmdSetControlAttribute(string p_sControl, string p_sAttribute, object p_objValue)
        {
            Target = p_sControl;
            m_sAttribute = p_sAttribute;
            m_objValue = p_objValue;
        }

        public override void Apply(Control p_objControl, Welririx.UI.Web.Controls.Page p_objPage)
        {
            FieldControl objField = p_objControl as FieldControl;
            if (objField == null)
            {
                return;
            }
            switch (m_sAttribute.ToLowerInvariant())
            {
                case "enabled": objField.Enabled = Converter.StringToBoolean(Converter.CastToString(m_objValue)); break;
                case "required": objField.Required = Converter.StringToBoolean(Converter.CastToString(m_objValue)); break;
                case "checked": objField.Value = Converter.StringToBoolean(Converter.CastToString(m_objValue)); break;
                case "text": objField.Value = Converter.CastToString(m_objValue); break;
            }
        }
    }

    /// <summary>Moves the focus to a control.</summary>
    [Serializable]
    public class CmdSetFocus : Command
    {
        public CmdSetFocus(string p_sControl) { Target = p_sControl; }

        public override void Apply(Control p_objControl, Welririx.UI.Web.Controls.Page p_objPage)
        {
            p_objPage.FocusName = p_objControl.UniqueID;
        }
    }

    /// <summary>Shows a validation text beside a control.</summary>
    [Serializable]
    public class CmdSetValidationMsg : Command
    {
        private readonly string m_sMessage;

        public CmdSetValidationMsg(string p_sControl, string p_sMessage)
        {
            Target = p_sControl;
            m_sMessage = p_sMessage;
        }

        public override void Apply(Control p_objControl, Welririx.UI.Web.Controls.Page p_objPage)
        {
            FieldControl objField = p_objControl as FieldControl;
            if (objField != null)
            {
                objField.ValidationMessage = m_sMessage;
            }
        }
    }

    /// <summary>Enables or disables a button of a navigation bar.</summary>
    [Serializable]
    public class CmdSetInternalButtonDisabled : Command
    {
        private readonly bool m_bDisabled;

        public CmdSetInternalButtonDisabled(string p_sButton, bool p_bDisabled)
        {
            Target = p_sButton;
            m_bDisabled = p_bDisabled;
        }

        public override void Apply(Control p_objControl, Welririx.UI.Web.Controls.Page p_objPage)
        {
            FieldControl objField = p_objControl as FieldControl;
            if (objField != null)
            {
                objField.Enabled = !m_bDisabled;
            }
        }
    }

    /// <summary>The message box kinds and buttons (the box itself is opened through the applet).</summary>
    public class CmdShowMessageBox
    {
        public enum MessageBoxType { OK, YesNo, Question }

        public enum MessageBoxButton { YesNo, No, Option1 }
    }
}
