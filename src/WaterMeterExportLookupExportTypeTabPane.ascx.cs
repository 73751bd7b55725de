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
    /// The WaterMeterExportLookupExportTypeTabPane holds the export type tabs 
    /// (Cycle, ServiceRequest, WorkOrder and NewMeters)
    /// </summary>
    public partial class WaterMeterExportLookupExportTypeTabPane : System.Web.UI.UserControl
    {
        /// <summary>
        /// on page load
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
            // Page_Load is wired manually before base.OnInit. Dropping this call leaves Page_Load
            // unreachable, because nothing else subscribes it.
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
