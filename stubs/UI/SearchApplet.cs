// Stand-in for the product's search popup applet: search boxes, a result grid, select and cancel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    /// <summary>A popup that searches, lets rows be picked and returns its grid's state.</summary>
    public abstract class SearchApplet : VisualApplet
    {
        private const string m_SVMULTISELECT = "Search.MultiSelect";
        private const string m_SVSEARCHONOPEN = "Search.SearchOnOpen";
        private const string m_FAMILY = "MeterManagement.Water";

        /// <summary>Shows the search view; the first bool lets several rows be picked, the second searches at once.</summary>
        public Result InitView(bool p_bMultiSelect, bool p_bSearchOnOpen, string p_sPageUrl)
        {
            SaveStateValue(m_SVMULTISELECT, p_bMultiSelect);
            SaveStateValue(m_SVSEARCHONOPEN, p_bSearchOnOpen);
            return SetViewPage(p_sPageUrl);
        }

        protected override Result InitialLoad()
        {
            return GetStateValue<bool>(m_SVSEARCHONOPEN) ? PerformSearch() : Result.Success;
        }

        /// <summary>The result grid: the first grid of the view.</summary>
        private Grid ResultGrid
        {
            get { return Page == null ? null : Welririx.UI.Web.Controls.Page.All<Grid>(Page).FirstOrDefault(); }
        }

        /// <summary>Adds the Search, Select and Cancel buttons under the view.</summary>
        internal void PrepareView(Control p_objForm)
        {
            Grid objGrid = ResultGrid;
            if (objGrid != null)
            {
                objGrid.MultiSelect = GetStateValue<bool>(m_SVMULTISELECT);
            }
            NavigationBar objBar = new NavigationBar { ID = "nbSearch" };
            objBar.Controls.Add(new Button { ID = "btnSearch", Text = "Search", Method = "PerformSearch" });
            objBar.Controls.Add(new Button { ID = "btnSelect", Text = "Select", Method = "OnSelect" });
            objBar.Controls.Add(new Button { ID = "btnCancel", Text = "Cancel", Method = "OnCancel" });
            p_objForm.Controls.Add(objBar);
        }

        /// <summary>The search button: the applet adds its own filters.</summary>
        public virtual Result PerformSearch()
        {
            return PerformSearch(new DBOperativeCollection(), false);
        }

        /// <summary>
        /// Loads every object of the grid's moniker and shows those that match the filters and the
        /// filled search boxes (each box's SearchPath contains its text).
        /// </summary>
        public Result PerformSearch(DBOperativeCollection p_objFilters, bool p_bAppend)
        {
            Grid objGrid = ResultGrid;
            ISearchable objSource = objGrid == null ? null : ServerApplication.NewComponent(objGrid.Moniker, CurrentUser) as ISearchable;
            if (objSource == null)
            {
                return new Result(this, 9040, ResultSeverity.Error, "The search view has no grid with a searchable moniker");
            }
            DBOperativeCollection objWhere = new DBOperativeCollection();
            objWhere.Add(new IDOpNestCollection(p_objFilters, Concatinator.And, Concatinator.And));
            foreach (EditBox objBox in Welririx.UI.Web.Controls.Page.All<EditBox>(Page).Where(b => !string.IsNullOrEmpty(b.SearchPath) && b.Text.Trim().Length > 0))
            {
                objWhere.Add(new IDOperativeByCommonID(m_FAMILY, objBox.SearchPath, ComparisonOperator.Like, "%" + objBox.Text.Trim() + "%"));
            }
            IList arFound;
            Result result = objSource.SearchAll(out arFound);
            List<object> arResults = p_bAppend ? (CompList.GetByID(objGrid.Bind) as List<object> ?? new List<object>()) : new List<object>();
            arResults.AddRange(arFound.Cast<object>().Where(o => objWhere.IsMatch(o)));
            CompList.Add(arResults, objGrid.Bind);
            return result + objGrid.State.ClearSelections() + objGrid.State.Refresh(true);
        }

        /// <summary>Returns the grid with the picked rows to the caller.</summary>
        public Result OnSelect()
        {
            return Close(new object[] { ResultGrid.State });
        }

        public Result OnCancel()
        {
            return CloseView();
        }
    }
}
