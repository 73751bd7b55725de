// Reads the test database for assertions, through the stand-ins' data access (connection from src/Web.config or WRX_DB).
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>SQL against the site's database.</summary>
    public static class Database
    {
        /// <summary>Runs the SQL with parameters given as name/value pairs ("@key", 5, ...) and returns its rows.</summary>
        public static DataTable Query(string p_sSQL, params object[] p_arParms)
        {
            DBParameterCollection objParms = new DBParameterCollection();
            for (int iIndex = 0; iIndex + 1 < p_arParms.Length; iIndex += 2)
            {
                objParms.Add((string)p_arParms[iIndex], p_arParms[iIndex + 1]);
            }
            DataTable dtResult;
            Result result = DataServices.ExecSQL(p_sSQL, objParms, out dtResult);
            result.Assert();
            return dtResult;
        }

        /// <summary>The first column of the first row, or null when there is no row.</summary>
        public static object Scalar(string p_sSQL, params object[] p_arParms)
        {
            DataTable dtResult = Query(p_sSQL, p_arParms);
            return dtResult.Rows.Count == 0 || dtResult.Rows[0].IsNull(0) ? null : dtResult.Rows[0][0];
        }
    }
}
