using System;
using System.Data;
using Welririx.Core;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Conversions between the export components' values and their database columns: flags are
    /// stored as 'Y'/'N', a null-default date as NULL.
    /// </summary>
    internal static class DataValues
    {
        #region To the database
        /// <summary>'Y' for true, 'N' for false.</summary>
        public static string YesNo(bool p_bValue)
        {
            return p_bValue ? "Y" : "N";
        }

        /// <summary>The date, or DBNull for the null-default date.</summary>
        public static object DbDate(DateTime p_dtValue)
        {
            if (p_dtValue == NullDefault.DateTimeDefault)
            {
                return DBNull.Value;
            }
            return p_dtValue;
        }

        /// <summary>The text, or DBNull for null.</summary>
        public static object DbString(string p_sValue)
        {
            if (p_sValue == null)
            {
                return DBNull.Value;
            }
            return p_sValue;
        }
        #endregion

        #region From the database
        /// <summary>True when the column holds 'Y'.</summary>
        public static bool ReadFlag(DataRow p_drRow, string p_sColumn)
        {
            return Converter.CastToString(p_drRow[p_sColumn]).Trim().ToUpperInvariant() == "Y";
        }

        /// <summary>The column as int; NULL gives the null default.</summary>
        public static int ReadInt(DataRow p_drRow, string p_sColumn)
        {
            return Converter.CastToInt(p_drRow[p_sColumn]);
        }

        /// <summary>The column as text; NULL gives the null default.</summary>
        public static string ReadString(DataRow p_drRow, string p_sColumn)
        {
            return Converter.CastToString(p_drRow[p_sColumn]);
        }

        /// <summary>The column as a date; NULL gives the null-default date.</summary>
        public static DateTime ReadDate(DataRow p_drRow, string p_sColumn)
        {
            object objValue = p_drRow[p_sColumn];
            if (objValue == null || objValue is DBNull)
            {
                return NullDefault.DateTimeDefault;
            }
            return Convert.ToDateTime(objValue);
        }

        /// <summary>The column as a decimal; NULL gives 0.</summary>
        public static decimal ReadDecimal(DataRow p_drRow, string p_sColumn)
        {
            object objValue = p_drRow[p_sColumn];
            if (objValue == null || objValue is DBNull)
            {
                return 0m;
            }
            return Convert.ToDecimal(objValue);
        }
        #endregion
    }
}
