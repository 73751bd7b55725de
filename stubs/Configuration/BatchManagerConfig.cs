// Stand-in for the product's Welririx.Core.ConfigurationNew.Derived.BatchManager configuration:
// the default batch server (the row of batchprocessing.server flagged isdefault = 'Y').
using System.Data;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.ConfigurationNew.Derived.BatchManager
{
    /// <summary>Configuration of the batch manager.</summary>
    public class BatchManagerConfig
    {
        #region Fields

        private const string m_SQLDEFAULTSERVER =
            "SELECT serverkey FROM batchprocessing.server WHERE isdefault = @isdefault ORDER BY serverkey LIMIT 1";

        #endregion

        #region Methods

        /// <summary>The default batch server, or null when none is flagged or the lookup fails.</summary>
        public static IServer GetDefaultServer(User p_objUser)
        {
            Result result = Result.Success;
            IServer objServer = null;
            DataTable dtServer;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@isdefault", "Y");

            result += DataServices.ExecSQL(m_SQLDEFAULTSERVER, objParms, out dtServer);
            if (result.IsSuccess && dtServer.Rows.Count > NullDefault.IntDefault)
            {
                objServer = new Server { ServerKey = Converter.CastToInt(dtServer.Rows[0]["serverkey"]) };
            }
            return objServer;
        }

        #endregion
    }
}
