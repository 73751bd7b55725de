// Stand-in for the product's grid control and its posted state (GridState): rows bound to a CompList
// collection or given as a DataTable, selection, add, delete and cell edits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
    /// <summary>The kinds of a grid column's data.</summary>
    public enum DataType { String, Integer, Decimal, Date, Boolean }

    /// <summary>A column of a grid; its id is the name of the cell.</summary>
    public class GridColumn : Control
    {
        public GridColumn() { }

        public GridColumn(string p_sId, string p_sTitle, string p_sBind)
        {
            ID = p_sId;
            Title = p_sTitle;
            Bind = p_sBind;
        }

        public string Title { get; set; }
        /// <summary>Property path of the cell below the row's object (bound grids).</summary>
        public string Bind { get; set; }
        public string InternalColumnID { get; set; }
        public bool HideAlways { get; set; }
        public bool Required { get; set; }
        /// <summary>"Text", "Date" or "DropDown": the cell can be edited and raises the grid's UpdateMethod.</summary>
        public string EditType { get; set; }
        /// <summary>Full name of the enum whose names fill an editable drop-down cell.</summary>
        public string EnumType { get; set; }
        /// <summary>A handler that a click on the cell raises with the cell's value.</summary>
        public string Method { get; set; }
        /// <summary>Path of the value that a click passes to Method, when it is not the shown one.</summary>
        public string MethodArgBind { get; set; }
        public string ToolTip { get; set; }
        public Unit Width { get; set; }
        public EditBox.TextFormats Format { get; set; }
        public DataType DataType { get; set; }

        /// <summary>The column's id for cells: its ID.</summary>
        internal string Key { get { return ID; } }

        protected override void Render(HtmlTextWriter p_objWriter) { }
    }

    /// <summary>Sub-rows under each row: the row object's child collection with its own columns.</summary>
    public class GridSubColumnBind : GridColumn
    {
        public string PrimaryColumn { get; set; }
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
    }

    /// <summary>The columns of a grid in order.</summary>
    public class GridColumnCollection : IEnumerable
    {
        private readonly Grid m_objGrid;

        internal GridColumnCollection(Grid p_objGrid) { m_objGrid = p_objGrid; }

        /// <summary>Adds a column; one added at run time is added again on the later requests.</summary>
        public void Add(GridColumn p_objColumn)
        {
            m_objGrid.Controls.Add(p_objColumn);
            if (!m_objGrid.State.AddedColumns.Contains(p_objColumn))
            {
                m_objGrid.State.AddedColumns.Add(p_objColumn);
            }
        }

        public GridColumn this[string p_sId] { get { return m_objGrid.AllColumns.FirstOrDefault(c => c.ID == p_sId); } }

        public int Count { get { return m_objGrid.AllColumns.Count(); } }

        public IEnumerator GetEnumerator() { return m_objGrid.AllColumns.ToList().GetEnumerator(); }
    }

    /// <summary>A grid of rows; its value is its <see cref="GridState"/>.</summary>
    public class Grid : FieldControl
    {
        /// <summary>Column id whose cell is the row key (default: the first column).</summary>
        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; }
        public string SelectMethod { get; set; }
        public string AddMethod { get; set; }
        public string DeleteMethod { get; set; }
        public string UpdateMethod { get; set; }
        public string Title { get; set; }

        internal IEnumerable<GridColumn> AllColumns { get { return Controls.OfType<GridColumn>().Where(c => !(c is GridSubColumnBind)); } }

        public GridColumnCollection Columns { get { return new GridColumnCollection(this); } }

        /// <summary>The state kept between requests.</summary>
        public GridState State
        {
            get
            {
                GridState objState = Value as GridState;
                if (objState == null)
                {
                    objState = new GridState();
                    Value = objState;
                }
                objState.Grid = this;
                return objState;
            }
        }

        public Result AddData(DataTable p_objTable) { return State.AddData(p_objTable); }

        public Result AddData(DataTable p_objTable, bool p_bKeep) { return State.AddData(p_objTable); }

        public override object CurrentValue { get { return State; } }

        internal override bool Posts { get { return true; } }

        internal override ControlState SaveState() { return new ControlState { Value = State, Enabled = Enabled }; }

        internal override void RestoreState(ControlState p_objState)
        {
            Value = p_objState.Value;
            foreach (GridColumn objColumn in State.AddedColumns.Where(c => !Controls.OfType<GridColumn>().Any(g => g.ID == c.ID)))
            {
                Controls.Add(objColumn);
            }
        }

        internal override void ReadBinding(ComponentList p_objList)
        {
            State.CompList = p_objList;
            State.Fill();
        }

        internal override void WriteBinding(ComponentList p_objList) { State.CompList = p_objList; }

        internal override void LoadPosted(NameValueCollection p_objForm)
        {
            GridState objState = State;
            objState.DeletedKeys.Clear();
            objState.UpdatedRows.Clear();
            if (p_objForm[UniqueID] == null)
            {
                return;
            }
            objState.SelectedKeys = (p_objForm.GetValues(UniqueID + "$sel") ?? new string[0]).ToList();
            if (objState.Data == null)
            {
                return;
            }
            // The edited rows are copies with the posted values; Data keeps the values the grid was given.
            DataTable dtUpdates = objState.Data.Table.Clone();
            foreach (DataRowView objRow in objState.Data)
            {
                DataRow objEdited = dtUpdates.NewRow();
                objEdited.ItemArray = objRow.Row.ItemArray;
                bool bChanged = false;
                foreach (GridColumn objColumn in AllColumns.Where(c => !string.IsNullOrEmpty(c.EditType)))
                {
                    string sPosted = p_objForm[UniqueID + "$cell$" + Converter.CastToString(objRow[objState.KeyName]) + "$" + objColumn.Key];
                    if (sPosted != null && sPosted != Converter.CastToString(objRow[objColumn.Key]))
                    {
                        objEdited[objColumn.Key] = sPosted.Length == 0 ? (object)DBNull.Value : Binder.ConvertTo(sPosted, dtUpdates.Columns[objColumn.Key].DataType);
                        bChanged = true;
                    }
                }
                if (bChanged)
                {
                    dtUpdates.Rows.Add(objEdited);
                    objState.UpdatedRows.Add(objState.RowOf(objEdited));
                }
            }
        }

        /// <summary>Sets what a grid event carries before its handler runs ("delete:KEY", "select:KEY").</summary>
        internal string PrepareEvent(string p_sArg)
        {
            GridState objState = State;
            if (p_sArg.StartsWith("delete:"))
            {
                string sKey = p_sArg.Substring(7);
                objState.DeletedKeys.Add(objState.TypedKey(sKey));
                objState.SelectedKeys.Remove(sKey);
                return "";
            }
            if (p_sArg.StartsWith("select:"))
            {
                objState.SelectedKeys = new List<string> { p_sArg.Substring(7) };
                return "";
            }
            return p_sArg;
        }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            GridState objState = State;
            List<GridColumn> arColumns = AllColumns.Where(c => !objState.IsHidden(c)).ToList();
            GridSubColumnBind objSub = Controls.OfType<GridSubColumnBind>().FirstOrDefault();
            p_objWriter.Write("<div class=\"wrx-grid\" id=\"" + ClientID + "\"><input type=\"hidden\" name=\"" + UniqueID + "\" value=\"1\" />");
            if (!string.IsNullOrEmpty(AddMethod))
            {
                p_objWriter.Write("<button type=\"button\" class=\"wrx-add\" onclick=\"" + Raise(AddMethod, "") + "\"" + DisabledAttribute + ">Add</button>");
            }
            p_objWriter.Write("<table><tr><th></th>");
            foreach (GridColumn objColumn in arColumns)
            {
                p_objWriter.Write("<th title=\"" + Encode(objColumn.ToolTip) + "\">" + Encode(objColumn.Title) + "</th>");
            }
            p_objWriter.Write("<th></th></tr>");
            if (objState.Data != null)
            {
                foreach (DataRowView objRow in objState.Data)
                {
                    string sKey = Converter.CastToString(objRow[objState.KeyName]);
                    bool bSelected = objState.SelectedKeys.Contains(sKey);
                    p_objWriter.Write("<tr class=\"wrx-row" + (bSelected ? " wrx-selected" : "") + "\" data-key=\"" + Encode(sKey) + "\"><td>");
                    p_objWriter.Write("<input type=\"" + (MultiSelect ? "checkbox" : "radio") + "\" name=\"" + UniqueID + "$sel\" value=\"" + Encode(sKey) + "\"" + (bSelected ? " checked=\"checked\"" : "")
                        + (string.IsNullOrEmpty(SelectMethod) ? "" : " onclick=\"" + Raise(SelectMethod, "select:" + sKey) + "\"") + " /></td>");
                    foreach (GridColumn objColumn in arColumns)
                    {
                        p_objWriter.Write("<td data-col=\"" + objColumn.Key + "\">" + RenderCell(objColumn, objRow, sKey) + "</td>");
                    }
                    p_objWriter.Write("<td>" + (string.IsNullOrEmpty(DeleteMethod) ? "" : "<button type=\"button\" class=\"wrx-delete\" onclick=\"" + Raise(DeleteMethod, "delete:" + sKey) + "\"" + DisabledAttribute + ">Delete</button>") + "</td></tr>");
                    if (objSub != null && objState.SubRows.ContainsKey(sKey))
                    {
                        foreach (object[] arCells in objState.SubRows[sKey])
                        {
                            p_objWriter.Write("<tr class=\"wrx-subrow\"><td></td><td colspan=\"" + (arColumns.Count + 1) + "\">"
                                + string.Join(" &middot; ", objSub.Columns.Select((c, i) => c.HideAlways ? null : Encode(c.Title) + ": " + Encode(arCells[i])).Where(t => t != null)) + "</td></tr>");
                        }
                    }
                }
            }
            p_objWriter.Write("</table></div>");
        }

        private string RenderCell(GridColumn p_objColumn, DataRowView p_objRow, string p_sKey)
        {
            string sText = Converter.CastToString(p_objRow[p_objColumn.Key]);
            string sName = UniqueID + "$cell$" + p_sKey + "$" + p_objColumn.Key;
            string sChange = string.IsNullOrEmpty(UpdateMethod) ? "" : " onchange=\"" + Raise(UpdateMethod, "update:" + p_sKey) + "\"";
            if (p_objColumn.EditType == "DropDown")
            {
                Type objEnum = ServerApplication.FindType(p_objColumn.EnumType ?? "");
                IEnumerable<string> arNames = objEnum == null ? new string[0] : Enum.GetNames(objEnum);
                return "<select name=\"" + sName + "\"" + sChange + DisabledAttribute + ">" + (arNames.Contains(sText) ? "" : "<option value=\"\" selected=\"selected\"></option>") + string.Concat(arNames.Select(n => "<option" + (n == sText ? " selected=\"selected\"" : "") + ">" + Encode(n) + "</option>")) + "</select>";
            }
            if (!string.IsNullOrEmpty(p_objColumn.EditType))
            {
                return "<input type=\"text\" name=\"" + sName + "\" value=\"" + Encode(sText) + "\"" + sChange + DisabledAttribute + " />";
            }
            return string.IsNullOrEmpty(p_objColumn.Method) ? Encode(sText)
                : "<a href=\"#\" class=\"wrx-link\" onclick=\"" + Raise(p_objColumn.Method, p_objRow.Row.Table.Columns.Contains(p_objColumn.Key + "$arg")
                    ? Converter.CastToString(p_objRow[p_objColumn.Key + "$arg"]) : sText) + ";return false;\">" + Encode(sText.Length == 0 ? "-" : sText) + "</a>";
        }
    }

    /// <summary>What the applet reads of a grid: its data, selection, deleted keys and edited rows.</summary>
    public class GridState
    {
        internal Grid Grid;
        internal ComponentList CompList;
        private readonly Dictionary<string, GridColumnState> m_Columns = new Dictionary<string, GridColumnState>();
        private bool m_bGiven;

        internal List<string> SelectedKeys = new List<string>();
        internal List<GridColumn> AddedColumns = new List<GridColumn>();
        internal Dictionary<string, List<object[]>> SubRows = new Dictionary<string, List<object[]>>();

        /// <summary>Every column, hidden ones too.</summary>
        public DataView Data { get; private set; }

        /// <summary>The bound collection.</summary>
        public object DataSource { get; private set; }

        public ArrayList DeletedKeys { get; } = new ArrayList();

        public List<GridRow> UpdatedRows { get; } = new List<GridRow>();

        public List<GridRow> SelectedRows
        {
            get { return Data == null ? new List<GridRow>() : Data.Table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && SelectedKeys.Contains(Converter.CastToString(r[KeyName]))).Select(RowOf).ToList(); }
        }

        public object SelectedKey { get { GridRow objRow = SelectedRows.FirstOrDefault(); return objRow == null ? null : objRow.Key; } }

        /// <summary>Settings of a column by id.</summary>
        public Dictionary<string, GridColumnState> Columns
        {
            get
            {
                foreach (GridColumn objColumn in Grid == null ? new GridColumn[0] : Grid.AllColumns.ToArray())
                {
                    if (!m_Columns.ContainsKey(objColumn.ID))
                    {
                        m_Columns[objColumn.ID] = new GridColumnState { HideAlways = objColumn.HideAlways, Required = objColumn.Required };
                    }
                }
                return m_Columns;
            }
        }

        internal bool IsHidden(GridColumn p_objColumn)
        {
            GridColumnState objState;
            return m_Columns.TryGetValue(p_objColumn.ID, out objState) ? objState.HideAlways : p_objColumn.HideAlways;
        }

        internal string KeyName
        {
            get
            {
                string sKey = Grid == null ? null : Grid.KeyColumn ?? Grid.AllColumns.Select(c => c.ID).FirstOrDefault();
                return Data != null && sKey != null && Data.Table.Columns.Contains(sKey) ? sKey : Data == null ? sKey : Data.Table.Columns[0].ColumnName;
            }
        }

        internal object TypedKey(string p_sKey)
        {
            return Data != null && Data.Table.Columns[KeyName].DataType == typeof(int) ? (object)Converter.CastToInt(p_sKey) : p_sKey;
        }

        internal GridRow RowOf(DataRow p_objRow)
        {
            return new GridRow(this, p_objRow);
        }

        /// <summary>Replaces the data with the table.</summary>
        public Result AddData(DataTable p_objTable)
        {
            m_bGiven = true;
            Data = p_objTable == null ? null : p_objTable.DefaultView;
            return Result.Success;
        }

        /// <summary>Reads the bound collection again.</summary>
        public Result Refresh(bool p_bReload)
        {
            Fill();
            return Result.Success;
        }

        public Result ClearSelections()
        {
            SelectedKeys.Clear();
            return Result.Success;
        }

        /// <summary>Builds the rows from the bound collection (grids bound with Bind).</summary>
        internal void Fill()
        {
            if (Grid == null || CompList == null || string.IsNullOrEmpty(Grid.Bind) || m_bGiven)
            {
                return;
            }
            DataSource = Binder.Get(CompList, Grid.Bind);
            DataTable objTable = new DataTable();
            List<GridColumn> arColumns = Grid.AllColumns.ToList();
            foreach (GridColumn objColumn in arColumns)
            {
                objTable.Columns.Add(objColumn.ID, typeof(object));
                if (!string.IsNullOrEmpty(objColumn.MethodArgBind))
                {
                    objTable.Columns.Add(objColumn.ID + "$arg", typeof(object));
                }
            }
            GridSubColumnBind objSub = Grid.Controls.OfType<GridSubColumnBind>().FirstOrDefault();
            SubRows.Clear();
            foreach (object objItem in DataSource as IEnumerable ?? new object[0])
            {
                DataRow objRow = objTable.NewRow();
                foreach (GridColumn objColumn in arColumns)
                {
                    object objValue = string.IsNullOrEmpty(objColumn.Bind) ? null : Binder.GetPath(objItem, objColumn.Bind);
                    objRow[objColumn.ID] = objValue is DateTime && (DateTime)objValue == NullDefault.DateTimeDefault ? null : objValue ?? DBNull.Value;
                    if (!string.IsNullOrEmpty(objColumn.MethodArgBind))
                    {
                        objRow[objColumn.ID + "$arg"] = Binder.GetPath(objItem, objColumn.MethodArgBind) ?? DBNull.Value;
                    }
                }
                objTable.Rows.Add(objRow);
                if (objSub != null)
                {
                    SubRows[Converter.CastToString(objRow[KeyNameOf(objTable)])] = (Binder.GetPath(objItem, objSub.Bind) as IEnumerable ?? new object[0]).Cast<object>()
                        .Select(c => objSub.Columns.Select(sc => Binder.GetPath(c, sc.Bind)).ToArray()).ToList();
                }
            }
            Data = objTable.DefaultView;
        }

        private string KeyNameOf(DataTable p_objTable)
        {
            return Grid.KeyColumn ?? p_objTable.Columns[0].ColumnName;
        }

        /// <summary>A row of the grid.</summary>
        public class GridRow
        {
            private readonly GridState m_objState;
            private readonly DataRow m_objRow;

            internal GridRow(GridState p_objState, DataRow p_objRow)
            {
                m_objState = p_objState;
                m_objRow = p_objRow;
                Cells = new CellCollection(this);
            }

            public object Key { get { return m_objRow[m_objState.KeyName]; } }

            public CellCollection Cells { get; private set; }

            /// <summary>The cells of a row by column id, bind path, internal column id or position.</summary>
            public class CellCollection
            {
                private readonly GridRow m_objRow;

                internal CellCollection(GridRow p_objRow) { m_objRow = p_objRow; }

                private Cell ByColumn(string p_sColumn)
                {
                    DataRow objRow = m_objRow.m_objRow;
                    return new Cell(p_sColumn != null && objRow.Table.Columns.Contains(p_sColumn) ? objRow[p_sColumn] : null);
                }

                public Cell this[string p_sName]
                {
                    get
                    {
                        GridColumn objColumn = m_objRow.m_objState.Grid == null ? null
                            : m_objRow.m_objState.Grid.AllColumns.FirstOrDefault(c => c.ID == p_sName) ?? m_objRow.m_objState.Grid.AllColumns.FirstOrDefault(c => c.Bind == p_sName);
                        return ByColumn(objColumn == null ? p_sName : objColumn.ID);
                    }
                }

                public Cell this[int p_iIndex]
                {
                    get
                    {
                        List<string> arIds = m_objRow.m_objState.Grid == null ? m_objRow.m_objRow.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList()
                            : m_objRow.m_objState.Grid.AllColumns.Select(c => c.ID).ToList();
                        return ByColumn(p_iIndex < arIds.Count ? arIds[p_iIndex] : null);
                    }
                }

                public Cell GetByInternalColumnID(string p_sInternalId)
                {
                    GridColumn objColumn = m_objRow.m_objState.Grid == null ? null : m_objRow.m_objState.Grid.AllColumns.FirstOrDefault(c => c.InternalColumnID == p_sInternalId);
                    return ByColumn(objColumn == null ? p_sInternalId : objColumn.ID);
                }
            }

            /// <summary>A cell's value.</summary>
            public class Cell
            {
                internal Cell(object p_objValue) { Value = p_objValue is DBNull ? null : p_objValue; }

                public object Value { get; set; }
            }
        }
    }

    /// <summary>Settings of a grid column that the applet changes.</summary>
    public class GridColumnState
    {
        public bool HideAlways { get; set; }
        public bool Required { get; set; }
    }
}
