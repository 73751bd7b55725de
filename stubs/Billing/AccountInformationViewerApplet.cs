// Stand-in for the product's account information viewer: shows the account it is opened with.
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>Shows an account's number, customer and address.</summary>
    public class AccountInformationViewerApplet : VisualApplet, ICodeView
    {
        private const string m_ACCOUNT = "Account";

        /// <summary>Opens on the account with that key.</summary>
        public override Result InitView(object p_objAccountKey)
        {
            Account objAccount = new Account { CurrentUser = CurrentUser, AccountKey = Converter.CastToInt(p_objAccountKey) };
            Result result = objAccount.LoadByKey();
            CompList.Add(objAccount, m_ACCOUNT);
            SetViewTabTitle("Account Information");
            return result + SetViewPage("AccountInformationViewer");
        }

        public void BuildView(Control p_objContainer)
        {
            p_objContainer.Controls.Add(new CodeViewControl(() =>
            {
                Account objAccount = (Account)CompList.GetByID(m_ACCOUNT);
                return "<dl class=\"wrx-account\"><dt>Account</dt><dd id=\"wrxAccountNumber\">" + HttpUtility.HtmlEncode(objAccount.Number) + "</dd><dt>Customer</dt><dd>"
                    + HttpUtility.HtmlEncode(objAccount.CustomerName) + "</dd><dt>Address</dt><dd>" + HttpUtility.HtmlEncode(objAccount.Address) + "</dd></dl>";
            }));
            p_objContainer.Controls.Add(new Button { ID = "btnClose", Text = "Close", Action = "Close" });
        }
    }
}
