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
    /// The WaterMeterExportInfoviewerExportedMetersDetailTab forms the Tab that shows the exported meters detail (data)
    /// </summary>
    public partial class WaterMeterExportInfoviewerExportedMetersDetailTab : System.Web.UI.UserControl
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
            // Page_Load is wired by hand here. The subscription has to happen before base.OnInit
            // so the handler is in place for this control's Load event. Removing it silently stops
            // Page_Load from running.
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
