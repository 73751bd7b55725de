using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core.Business;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    ///  The WaterMeterExportRoutePopup is the popup used to search and select a Route
    /// </summary>
    public partial class WaterMeterExportRoutePopup : System.Web.UI.UserControl
    {
        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Overriden OnInit method to initialize the components
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Page_Load is subscribed here before base.OnInit runs. Without this call the popup's
            // Page_Load is never invoked.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Initializes the OnLoad event
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }

}
