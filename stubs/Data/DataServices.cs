// Stand-in for the product's Welririx.Core.Data data access: SQL run against PostgreSQL through
// Npgsql, given SQL as written and new SQL with named parameters.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
    /// <summary>Where the data lives: the connection string named "Welririx" in Web.config, or WRX_DB.</summary>
    public class DataProvider
    {
        public static readonly DataProvider Default = new DataProvider();

        public string ConnectionString
        {
            get { return Environment.GetEnvironmentVariable("WRX_DB") ?? WebConfig.ConnectionString("Welririx"); }
        }
    }

    /// <summary>Named parameters of a statement (":name" or "@name" in the SQL).</summary>
    public class DBParameterCollection : List<KeyValuePair<string, object>>
    {
        public void Add(string p_sName, object p_objValue)
        {
            Add(new KeyValuePair<string, object>(p_sName, p_objValue));
        }
    }

    /// <summary>Runs SQL.</summary>
    public static class DataServices
    {
        /// <summary>Runs the statement and fills the data set with what it returns (one table, empty when nothing).</summary>
        public static Result ExecSQL(DataProvider p_objProvider, string p_sSQL, DBParameterCollection p_objParameters, ref DataSet p_objDataSet)
        {
            Result result = Result.Success;
            try
            {
                using (NpgsqlConnection objConnection = new NpgsqlConnection((p_objProvider ?? DataProvider.Default).ConnectionString))
                using (NpgsqlCommand objCommand = new NpgsqlCommand(p_sSQL, objConnection))
                {
                    if (p_objParameters != null)
                    {
                        foreach (KeyValuePair<string, object> objParameter in p_objParameters)
                        {
                            objCommand.Parameters.AddWithValue(objParameter.Key.TrimStart('@', ':'), objParameter.Value ?? DBNull.Value);
                        }
                    }
                    objConnection.Open();
                    p_objDataSet = new DataSet();
                    new NpgsqlDataAdapter(objCommand).Fill(p_objDataSet);
                    if (p_objDataSet.Tables.Count == 0)
                    {
                        p_objDataSet.Tables.Add(new DataTable());
                    }
                }
            }
            catch (Exception ex)
            {
                result += new Result(null, 9000, ResultSeverity.Error, "SQL failed: " + ex.Message, ex);
            }
            return result;
        }

        /// <summary>Runs a statement with parameters and returns its first table.</summary>
        public static Result ExecSQL(string p_sSQL, DBParameterCollection p_objParameters, out DataTable p_objTable)
        {
            DataSet objDataSet = null;
            Result result = ExecSQL(DataProvider.Default, p_sSQL, p_objParameters, ref objDataSet);
            p_objTable = result.IsSuccess ? objDataSet.Tables[0] : new DataTable();
            return result;
        }
    }
}
