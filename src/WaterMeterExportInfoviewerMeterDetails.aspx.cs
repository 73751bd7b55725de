using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The WaterMeterExportInfoViewerMeterDetails is used to load Exported Meters and Exception Meters for 
    /// the Meter Export Activity.
    /// This page only can be accessed through the InfoViewerApplet WaterMeterExportInfoviewerMeterDetailsApplet
    /// </summary>
    public partial class WaterMeterExportInfoViewerMeterDetails : Welririx.UI.Web.Controls.InfoViewerPage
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
            // Page_Load is subscribed by hand ahead of base.OnInit. The InfoViewerPage base then
            // proceeds with the handler already attached, so Page_Load fires on this page's Load
            // event.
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
