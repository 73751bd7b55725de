// Stand-in for the product's Welririx.UI.Web.Controls: the server controls that views are made of.
// Each control keeps its value and attributes in the applet between requests and renders plain HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
    #region Base
    /// <summary>A control with a value that can be bound, posted, required, enabled and marked.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public abstract class FieldControl : WebControl
    {
        protected FieldControl() : base(HtmlTextWriterTag.Span) { }

        /// <summary>"CompListId.Property.Path" of the value.</summary>
        public string Bind { get; set; }

        /// <summary>The applet handler raised by this control.</summary>
        public string Method { get; set; }

        public bool Required { get; set; }

        public string ValidationMessage { get; set; }

        public string LabelText { get; set; }

        public string LabelTip { get; set; }

        public int LabelOffset { get; set; }

        public string Moniker { get; set; }

        /// <summary>Property path, rooted at the searched class, that a search box filters on.</summary>
        public string SearchPath { get; set; }

        /// <summary>The control's value: text, bool, selected value or grid state.</summary>
        public virtual object Value { get; set; }

        /// <summary>What the applet reads as the posted value.</summary>
        public virtual object CurrentValue { get { return Value; } }

        /// <summary>Whether the control posts a value of its own.</summary>
        internal virtual bool Posts { get { return false; } }

        /// <summary>Reads the value that the browser posted.</summary>
        internal virtual void LoadPosted(NameValueCollection p_objForm) { }

        internal virtual ControlState SaveState()
        {
            return new ControlState { Value = Value, Enabled = Enabled, Required = Required, Visible = Visible, LabelText = LabelText };
        }

        internal virtual void RestoreState(ControlState p_objState)
        {
            Value = p_objState.Value;
            Enabled = p_objState.Enabled ?? Enabled;
            Required = p_objState.Required ?? Required;
            Visible = p_objState.Visible ?? Visible;
            LabelText = p_objState.LabelText ?? LabelText;
        }

        internal virtual void ReadBinding(ComponentList p_objList)
        {
            if (!string.IsNullOrEmpty(Bind))
            {
                Value = FromBound(Binder.Get(p_objList, Bind));
            }
        }

        internal virtual void WriteBinding(ComponentList p_objList)
        {
            if (!string.IsNullOrEmpty(Bind))
            {
                Binder.Set(p_objList, Bind, Value);
            }
        }

        protected virtual object FromBound(object p_objValue)
        {
            return Converter.CastToString(p_objValue);
        }

        /// <summary>Whether a required control lacks its value.</summary>
        internal virtual bool IsMissing { get { return false; } }

        /// <summary>Script that raises the handler with this control as the source.</summary>
        protected string Raise(string p_sMethod, string p_sArg)
        {
            return "wrxRaise('" + UniqueID + "','" + p_sMethod + "','" + HttpUtility.JavaScriptStringEncode(p_sArg ?? "") + "')";
        }

        protected static string Encode(object p_objText)
        {
            return HttpUtility.HtmlEncode(Converter.CastToString(p_objText));
        }

        protected string DisabledAttribute { get { return Enabled ? "" : " disabled=\"disabled\""; } }

        protected void RenderLabel(HtmlTextWriter p_objWriter)
        {
            if (!string.IsNullOrEmpty(LabelText))
            {
                p_objWriter.Write("<label class=\"wrx-label\" for=\"" + ClientID + "\" title=\"" + Encode(LabelTip) + "\">" + Encode(LabelText) + (Required ? " *" : "") + "</label>");
            }
        }

        protected void RenderValidation(HtmlTextWriter p_objWriter)
        {
            if (!string.IsNullOrEmpty(ValidationMessage))
            {
                p_objWriter.Write("<span class=\"wrx-validation\" data-for=\"" + UniqueID + "\">" + Encode(ValidationMessage) + "</span>");
            }
        }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            if (Visible)
            {
                p_objWriter.Write("<span class=\"wrx-field\">");
                RenderLabel(p_objWriter);
                RenderField(p_objWriter);
                RenderValidation(p_objWriter);
                p_objWriter.Write("</span>");
            }
        }

        protected virtual void RenderField(HtmlTextWriter p_objWriter)
        {
            RenderChildren(p_objWriter);
        }
    }
    #endregion

    #region Inputs
    /// <summary>A text box; a date box posts a DateTime or null.</summary>
    public class EditBox : FieldControl
    {
        public enum TextFormats { Standard, Numeric, Date }

        public string Text { get { return Converter.CastToString(Value); } set { Value = value; } }

        public int MaxLength { get; set; }

        public bool HasPopupButton { get; set; }

        /// <summary>The handler raised by the popup button beside the box.</summary>
        public string PopupMethod { get; set; }

        public TextFormats Format { get; set; }

        internal override bool Posts { get { return Enabled; } }

        public override object CurrentValue
        {
            get
            {
                if (Format != TextFormats.Date)
                {
                    return Text;
                }
                return Text.Trim().Length == 0 ? null : Binder.ConvertTo(Text, typeof(DateTime));
            }
        }

        internal override bool IsMissing { get { return Required && Enabled && Text.Trim().Length == 0; } }

        internal override void LoadPosted(NameValueCollection p_objForm)
        {
            if (p_objForm[UniqueID] != null)
            {
                Value = p_objForm[UniqueID];
            }
        }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            p_objWriter.Write("<input type=\"text\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Encode(Text) + "\""
                + (MaxLength > 0 ? " maxlength=\"" + MaxLength + "\"" : "") + (Width.IsEmpty ? "" : " style=\"width:" + Width + "\"")
                + (string.IsNullOrEmpty(Method) ? "" : " onchange=\"" + Raise(Method, "") + "\"") + DisabledAttribute + " />");
            if (HasPopupButton && !string.IsNullOrEmpty(PopupMethod))
            {
                p_objWriter.Write("<button type=\"button\" class=\"wrx-popup\" name=\"" + UniqueID + "$popup\" onclick=\"" + Raise(PopupMethod, "") + "\"" + DisabledAttribute + ">...</button>");
            }
        }
    }

    /// <summary>A check box; its value is a bool.</summary>
    public class CheckBox : FieldControl
    {
        public bool Checked { get { return Value is bool && (bool)Value; } set { Value = value; } }

        public string Text { get; set; }

        internal override bool Posts { get { return Enabled; } }

        public override object CurrentValue { get { return Checked; } }

        protected override object FromBound(object p_objValue)
        {
            return p_objValue is bool ? p_objValue : Converter.StringToBoolean(Converter.CastToString(p_objValue));
        }

        internal override void LoadPosted(NameValueCollection p_objForm)
        {
            if (p_objForm[UniqueID + "$shown"] != null)
            {
                Value = p_objForm[UniqueID] != null;
            }
        }

        internal override void RestoreState(ControlState p_objState)
        {
            base.RestoreState(p_objState);
            Value = Checked;
        }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            if (Enabled)
            {
                p_objWriter.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
            }
            p_objWriter.Write("<label class=\"wrx-check\" title=\"" + Encode(ToolTip) + "\"><input type=\"checkbox\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\""
                + (Checked ? " checked=\"checked\"" : "") + (string.IsNullOrEmpty(Method) ? "" : " onclick=\"" + Raise(Method, "") + "\"") + DisabledAttribute + " />" + Encode(Text) + "</label>");
        }
    }

    /// <summary>A radio button of a group; its value is a bool.</summary>
    public class RadioButton : CheckBox
    {
        public string GroupName { get; set; }

        internal override void LoadPosted(NameValueCollection p_objForm)
        {
            if (p_objForm[UniqueID + "$shown"] != null)
            {
                Value = p_objForm[GroupKey] == ID;
            }
        }

        private string GroupKey { get { return (NamingContainer == null || NamingContainer is System.Web.UI.Page ? "" : NamingContainer.UniqueID + "$") + (GroupName ?? ID); } }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            if (Enabled)
            {
                p_objWriter.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
            }
            p_objWriter.Write("<label class=\"wrx-check\"><input type=\"radio\" id=\"" + ClientID + "\" name=\"" + GroupKey + "\" value=\"" + ID + "\""
                + (Checked ? " checked=\"checked\"" : "") + (string.IsNullOrEmpty(Method) ? "" : " onclick=\"" + Raise(Method, "") + "\"") + DisabledAttribute + " />" + Encode(Text) + "</label>");
        }
    }

    /// <summary>An item of a drop-down box.</summary>
    [Serializable]
    public class DropDownItem
    {
        public DropDownItem() { }

        public DropDownItem(string p_sText, string p_sValue, string p_sToolTip)
        {
            Text = p_sText;
            Value = p_sValue;
            ToolTip = p_sToolTip;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ToolTip { get; set; }
    }

    /// <summary>The items of a drop-down box; an item whose value is there already is not added twice.</summary>
    [Serializable]
    public class DropDownItemCollection : List<DropDownItem>
    {
        public new void Add(DropDownItem p_objItem)
        {
            if (!this.Any(i => i.Value == p_objItem.Value))
            {
                base.Add(p_objItem);
            }
        }
    }

    /// <summary>A drop-down box; its value is the selected item's value.</summary>
    [ParseChildren(true, "Items")]
    public class DropDownBox : FieldControl
    {
        private DropDownItemCollection m_Items = new DropDownItemCollection();

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public DropDownItemCollection Items { get { return m_Items; } }

        public Result AddItem(DropDownItem p_objItem)
        {
            m_Items.Add(p_objItem);
            return Result.Success;
        }

        public string SelectedValue { get { return Converter.CastToString(Value); } set { Value = value; } }

        internal override bool Posts { get { return Enabled; } }

        internal override bool IsMissing { get { return Required && Enabled && SelectedValue.Length == 0; } }

        internal override void LoadPosted(NameValueCollection p_objForm)
        {
            if (p_objForm[UniqueID] != null)
            {
                Value = p_objForm[UniqueID];
            }
        }

        internal override ControlState SaveState()
        {
            ControlState objState = base.SaveState();
            objState.Items = new List<DropDownItem>(m_Items);
            return objState;
        }

        internal override void RestoreState(ControlState p_objState)
        {
            base.RestoreState(p_objState);
            if (p_objState.Items != null)
            {
                m_Items = new DropDownItemCollection();
                m_Items.AddRange(p_objState.Items);
            }
        }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            p_objWriter.Write("<select id=\"" + ClientID + "\" name=\"" + UniqueID + "\"" + (string.IsNullOrEmpty(Method) ? "" : " onchange=\"" + Raise(Method, "") + "\"") + DisabledAttribute + ">");
            if (!m_Items.Any(i => i.Value == SelectedValue))
            {
                p_objWriter.Write("<option value=\"\"></option>");
            }
            foreach (DropDownItem objItem in m_Items)
            {
                p_objWriter.Write("<option value=\"" + Encode(objItem.Value) + "\"" + (objItem.Value == SelectedValue ? " selected=\"selected\"" : "") + ">" + Encode(objItem.Text) + "</option>");
            }
            p_objWriter.Write("</select>");
        }
    }

    /// <summary>A text; with a Method it is a link that raises the handler.</summary>
    public class Label : FieldControl
    {
        public string Text { get { return Converter.CastToString(Value); } set { Value = value; } }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            string sText = Text.Length == 0 ? "&nbsp;" : Text;
            p_objWriter.Write(string.IsNullOrEmpty(Method)
                ? "<span id=\"" + ClientID + "\" class=\"wrx-text\" title=\"" + Encode(ToolTip) + "\">" + sText + "</span>"
                : "<a href=\"#\" id=\"" + ClientID + "\" class=\"wrx-link\" onclick=\"" + Raise(Method, "") + ";return false;\">" + sText + "</a>");
        }
    }

    /// <summary>A button; Action "Save" runs DefaultSaveRule, "Close" closes the view, else it raises Method.</summary>
    public class Button : FieldControl
    {
        public string Text { get; set; }

        public string Action { get; set; }

        protected override void RenderField(HtmlTextWriter p_objWriter)
        {
            string sMethod = Action == "Save" ? "__Save" : Action == "Close" ? "__Close" : Method;
            p_objWriter.Write(string.IsNullOrEmpty(sMethod) && string.IsNullOrEmpty(Text) ? "<span class=\"wrx-spacer\"></span>"
                : "<button type=\"button\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" onclick=\"" + Raise(sMethod, "") + "\"" + DisabledAttribute + ">" + Encode(Text) + "</button>");
        }
    }
    #endregion

    #region Containers
    /// <summary>A framed group of controls.</summary>
    public class GroupArea : FieldControl
    {
        public string Title { get; set; }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            if (Visible)
            {
                p_objWriter.Write("<fieldset class=\"wrx-group\" id=\"" + ClientID + "\">" + (string.IsNullOrEmpty(Title) ? "" : "<legend>" + Encode(Title) + "</legend>"));
                RenderChildren(p_objWriter);
                p_objWriter.Write("</fieldset>");
            }
        }
    }

    /// <summary>The place a view (user control) is swapped into.</summary>
    public class UserControlContainer : GroupArea { }

    /// <summary>The layout of a search popup: criteria above, results below.</summary>
    public class SearchGridLayout : GroupArea { }

    /// <summary>A bar of buttons.</summary>
    public class NavigationBar : GroupArea
    {
        /// <summary>The buttons of the bar.</summary>
        public IEnumerable Items { get { return Controls.OfType<Button>().ToList(); } }
    }

    /// <summary>A page of a tab pane.</summary>
    public class TabPage : GroupArea
    {
        /// <summary>The handler raised when the tab is clicked; it gets the tab page id.</summary>
        public new string Method { get { return base.Method; } set { base.Method = value; } }
    }

    /// <summary>The tab pages of a tab pane, in order.</summary>
    public class TabPageCollection : IEnumerable
    {
        private readonly TabPane m_objPane;

        internal TabPageCollection(TabPane p_objPane) { m_objPane = p_objPane; }

        public int Count { get { return m_objPane.Controls.OfType<TabPage>().Count(); } }

        public TabPage this[int p_iIndex] { get { return m_objPane.Controls.OfType<TabPage>().ElementAt(p_iIndex); } }

        /// <summary>Adds a tab page; the page adds it again on every later request.</summary>
        public void Add(TabPage p_objPage)
        {
            if (m_objPane.Controls.OfType<TabPage>().Any(p => p.ID == p_objPage.ID))
            {
                return;
            }
            m_objPane.Controls.Add(p_objPage);
            Page objPage = m_objPane.Page as Page;
            if (objPage != null && objPage.Applet != null)
            {
                objPage.Applet.RecordTabPage(m_objPane.ID, p_objPage);
            }
        }

        public IEnumerator GetEnumerator() { return m_objPane.Controls.OfType<TabPage>().ToList().GetEnumerator(); }
    }

    /// <summary>Tabs; only the current page is shown. Its value is the current page's id.</summary>
    public class TabPane : FieldControl
    {
        public TabPageCollection Pages { get { return new TabPageCollection(this); } }

        public TabPage Current
        {
            get
            {
                TabPage objCurrent = Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == Converter.CastToString(Value));
                return objCurrent ?? Controls.OfType<TabPage>().FirstOrDefault();
            }
            set { Value = value == null ? null : value.ID; }
        }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            TabPage objCurrent = Current;
            p_objWriter.Write("<div class=\"wrx-tabpane\" id=\"" + ClientID + "\"><input type=\"hidden\" name=\"" + UniqueID + "\" value=\"" + (objCurrent == null ? "" : objCurrent.ID) + "\" /><div class=\"wrx-tabs\">");
            foreach (TabPage objPage in Controls.OfType<TabPage>())
            {
                p_objWriter.Write("<a href=\"#\" class=\"wrx-tab" + (objPage == objCurrent ? " wrx-current" : "") + "\" data-tab=\"" + objPage.ID + "\" onclick=\"" + Raise("__Tab", objPage.ID) + ";return false;\">" + Encode(objPage.Title) + "</a>");
            }
            p_objWriter.Write("</div>");
            if (objCurrent != null)
            {
                objCurrent.RenderControl(p_objWriter);
            }
            p_objWriter.Write("</div>");
        }
    }

    /// <summary>A from/to pair of edit boxes; Items[0] is From and Items[1] is To.</summary>
    public class SearchRange : GroupArea
    {
        /// <summary>The From and To boxes, read as text boxes holding their texts.</summary>
        public IList Items { get { return Controls.OfType<EditBox>().Select(b => new TextBox { ID = b.ID, Text = b.Text }).ToList(); } }

        /// <summary>A search range's value is the range itself (its boxes hold the texts).</summary>
        public override object CurrentValue { get { return this; } }
    }
    #endregion
}
