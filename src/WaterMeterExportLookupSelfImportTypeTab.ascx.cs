using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.MeterManagement.Water
{
    //<summary>
    //  The WaterMeterExportLookupSelfImportTypeTab is used to show SelfImportType in TabPane on Browse
    //</summary>
    public partial class WaterMeterExportLookupSelfImportTypeTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// Events handles on page load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
