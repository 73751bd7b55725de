using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingCycle
    /// <summary>
    /// A reading cycle: a group of routes that are read together, known by its code.
    /// </summary>
    public interface IReadingCycle : IComponent
    {
        /// <summary>Key of the cycle; 0 or 1 means no record.</summary>
        int ReadingCycleKey { get; set; }

        /// <summary>The cycle's code, e.g. C01.</summary>
        string Code { get; set; }

        /// <summary>The cycle's description.</summary>
        string Description { get; set; }

        /// <summary>True once a stored cycle has been loaded.</summary>
        bool IsLoaded { get; }

        /// <summary>Loads the cycle whose code is <see cref="Code"/>.</summary>
        Result Load();

        /// <summary>Loads the cycle whose key is <see cref="ReadingCycleKey"/>.</summary>
        Result LoadByKey();
    }
    #endregion

    #region ReadingCycle
    /// <summary>
    /// A reading cycle, stored in metermanagement_water.readingcycle.
    /// </summary>
    public class ReadingCycle : IReadingCycle
    {
        private const string m_SELECT = "SELECT readingcyclekey, code, description FROM metermanagement_water.readingcycle ";

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the cycle; 0 or 1 means no record.</summary>
        public int ReadingCycleKey { get; set; }

        /// <summary>The cycle's code, e.g. C01.</summary>
        public string Code { get; set; } = NullDefault.StringDefault;

        /// <summary>The cycle's description.</summary>
        public string Description { get; set; } = NullDefault.StringDefault;

        /// <summary>True once a stored cycle has been loaded.</summary>
        public bool IsLoaded { get; private set; }
        #endregion

        #region Load
        /// <summary>Loads the cycle whose code is <see cref="Code"/> (leading and trailing blanks ignored).</summary>
        public Result Load()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@code", (Code ?? NullDefault.StringDefault).Trim());
            return LoadWhere("WHERE code = @code", objParms);
        }

        /// <summary>Loads the cycle whose key is <see cref="ReadingCycleKey"/>.</summary>
        public Result LoadByKey()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingCycleKey);
            return LoadWhere("WHERE readingcyclekey = @key", objParms);
        }

        private Result LoadWhere(string p_sWhere, DBParameterCollection p_objParms)
        {
            Result result = Result.Success;
            DataTable dtCycle;
            IsLoaded = false;
            result += DataServices.ExecSQL(m_SELECT + p_sWhere, p_objParms, out dtCycle);
            if (result.IsSuccess)
            {
                if (dtCycle.Rows.Count > 0)
                {
                    Fill(dtCycle.Rows[0], "readingcyclekey", "code", "description");
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Takes the cycle's values from a row, by the given column names.</summary>
        internal void Fill(DataRow p_drRow, string p_sKeyColumn, string p_sCodeColumn, string p_sDescriptionColumn)
        {
            ReadingCycleKey = DataValues.ReadInt(p_drRow, p_sKeyColumn);
            Code = DataValues.ReadString(p_drRow, p_sCodeColumn);
            Description = DataValues.ReadString(p_drRow, p_sDescriptionColumn);
            IsLoaded = ReadingCycleKey > 1;
        }
        #endregion

        /// <summary>The cycle's code (what a text column shows for the cycle).</summary>
        public override string ToString()
        {
            return Code;
        }
    }
    #endregion
}
