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
    /// The WaterMeterExportInfoviewerExceptionMetersDetailTab forms the Tab that shows the exception meters detail (data)
    /// </summary>
    public partial class WaterMeterExportInfoviewerExceptionMetersDetailTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// On page load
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
            // Page_Load is attached here rather than through AutoEventWireup, so it must be
            // subscribed before base.OnInit raises any further lifecycle work. Without this line,
            // Page_Load would never run.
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
