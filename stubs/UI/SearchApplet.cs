// Stand-in for the product's search popup applet: search boxes, a result grid, select and cancel.
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    /// <summary>A popup that searches, lets rows be picked and returns its grid's state.</summary>
    public abstract class SearchApplet : VisualApplet
    {
        private const string m_SVMULTISELECT = "Search.MultiSelect";

        /// <summary>Shows the search view; the first bool lets several rows be picked.</summary>
        public Result InitView(bool p_bMultiSelect, bool p_bSearchOnOpen, string p_sPageUrl)
        {
            SaveStateValue(m_SVMULTISELECT, p_bMultiSelect);
            return SetViewPage(p_sPageUrl);
        }

        /// <summary>The search button: the applet adds its own filters.</summary>
        public virtual Result PerformSearch()
        {
            return PerformSearch(new DBOperativeCollection(), false);
        }

        /// <summary>Joins the search boxes to the filters and shows the matching objects in the grid.</summary>
        public Result PerformSearch(DBOperativeCollection p_objFilters, bool p_bAppend)
        {
            // TODO(search): filled in with the route popup's issue.
            return new Result(this, 9040, ResultSeverity.Error, "Search is not available yet");
        }
    }
}
