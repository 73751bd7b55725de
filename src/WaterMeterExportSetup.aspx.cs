using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
  /// <summary>
  /// Hosts the export tabs, navigation bar and save and close buttons; fields must match the page
  /// markup IDs.
  /// </summary>
  public class WaterMeterExportSetup : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.TabPane tpExportOption;
    protected Welririx.UI.Web.Controls.Button nbSave;
    protected Welririx.UI.Web.Controls.Button Spacer;
    protected Welririx.UI.Web.Controls.Button nbClose;
    protected Welririx.UI.Web.Controls.TabPage tPageExceptions;
    protected Welririx.UI.Web.Controls.NavigationBar NavBar;
    protected Welririx.UI.Web.Controls.GroupArea GroupArea1;

    /// <summary>
   /// The Page_Load event handler on this Page.
   ///  </summary>
   /// <param name="sender">The Object that triggered the event.</param>
   /// <param name="e">An EventArgs that contains the Page_Load event data.</param>

    private void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// InitializeComponent precedes base.OnInit so the private Page_Load handler is attached in
    /// time.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// Page_Load is private, so this explicit subscription is the only path that reaches it.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load += new EventHandler(Page_Load);
    }
  }
}
