// Stand-in for the product's user exception code search popup: lists the codes, leaves out the
// keys it is given, lets several be picked and returns its grid state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.BatchProcessing
{
    /// <summary>A row of the popup's grid: one code.</summary>
    public class UserExceptionCodeRow
    {
        public IUserExceptionCode UserExceptionCode { get; set; }
    }

    /// <summary>Searches the user exception codes by code or description.</summary>
    public class UserExceptionCodeSearchPopUpApplet : VisualApplet, ICodeView
    {
        private const string m_SVEXCLUDED = "ExcludedKeys";
        private const string m_CODES = "UserExceptionCodes";
        private const string m_GRID = "grdUserExceptionCodes";

        /// <summary>Opens with the keys of the codes to leave out.</summary>
        public override Result InitView(object p_objExcluded)
        {
            SaveStateValue(m_SVEXCLUDED, (p_objExcluded as ArrayList ?? new ArrayList()).Cast<object>().Select(Converter.CastToInt).ToList());
            CompList.Add(new List<UserExceptionCodeRow>(), m_CODES);
            SetViewTabTitle("User Exception Code Search");
            return SetViewPage("UserExceptionCodeSearch") + OnSearchCodes();
        }

        public void BuildView(Control p_objContainer)
        {
            Grid objGrid = new Grid { ID = m_GRID, Bind = m_CODES, MultiSelect = true, KeyColumn = "gcUserExceptionCodeKey" };
            objGrid.Columns.Add(new GridColumn("gcUserExceptionCodeKey", "Key", "UserExceptionCode.UserExceptionCodeKey") { HideAlways = true });
            objGrid.Columns.Add(new GridColumn("gcCode", "Code", "UserExceptionCode.Code"));
            objGrid.Columns.Add(new GridColumn("gcDescription", "Description", "UserExceptionCode.Description"));
            p_objContainer.Controls.Add(new EditBox { ID = "ebSearchCode", LabelText = "Code or description" });
            p_objContainer.Controls.Add(new Button { ID = "btnSearch", Text = "Search", Method = "OnSearchCodes" });
            p_objContainer.Controls.Add(objGrid);
            p_objContainer.Controls.Add(new Button { ID = "btnSelect", Text = "Select", Method = "OnSelectCodes" });
            p_objContainer.Controls.Add(new Button { ID = "btnCancel", Text = "Cancel", Method = "OnCancelCodes" });
        }

        /// <summary>Lists the codes whose code or description contains the search text, less the excluded ones.</summary>
        public Result OnSearchCodes()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@text", "%" + Converter.CastToString(GetControlValueContaining("ebSearchCode")).Trim() + "%");
            DataTable dtCodes;
            Result result = DataServices.ExecSQL("SELECT userexceptioncodekey, code, description FROM batchprocessing.userexceptioncode "
                + "WHERE code ILIKE @text OR description ILIKE @text ORDER BY code", objParms, out dtCodes);
            List<int> arExcluded = GetStateValue(m_SVEXCLUDED) as List<int> ?? new List<int>();
            List<UserExceptionCodeRow> arRows = (List<UserExceptionCodeRow>)CompList.GetByID(m_CODES);
            arRows.Clear();
            arRows.AddRange(dtCodes.Rows.Cast<DataRow>().Where(r => !arExcluded.Contains(Converter.CastToInt(r[0])))
                .Select(r => new UserExceptionCodeRow { UserExceptionCode = new UserExceptionCode { UserExceptionCodeKey = Converter.CastToInt(r[0]), Code = Converter.CastToString(r[1]), Description = Converter.CastToString(r[2]) } }));
            return result;
        }

        /// <summary>Returns the grid with the picked rows.</summary>
        public Result OnSelectCodes()
        {
            return Close(new object[] { GetControlValueContaining(m_GRID) });
        }

        public Result OnCancelCodes()
        {
            return CloseView();
        }
    }
}
