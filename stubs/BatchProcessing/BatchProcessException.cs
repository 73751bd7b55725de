// Stand-in for the product's Welririx.Core.BatchProcessing batch process exceptions: the links
// between a process (e.g. an export setup) and the user exception codes it raises, each with a
// severity level (table batchprocessing.batchprocessexception).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.BatchProcessing
{
    #region Interfaces

    /// <summary>A user exception code linked to a process with a severity level.</summary>
    public interface IBatchProcessException : IComponent
    {
        int BatchProcessExceptionKey { get; set; }
        IUserExceptionCode UserExceptionCode { get; set; }
        UserExceptionSeverityLevel SeverityLevel { get; set; }
        int Process { get; set; }
        Result LoadByKey();
        Result UpdateBatchProcessException();
        Result DeleteBatchProcessException();
    }

    /// <summary>The batch process exceptions of one process, or of all.</summary>
    public interface IBatchProcessExceptionCollection : IComponent, IEnumerable<IBatchProcessException>
    {
        int Count { get; }
        Result Load();
        Result LoadBillTypeExceptions(int p_iProcessKey);
        Result Add(IBatchProcessException p_objBatchProcessException);
        Result AddBatchProcessExceptions();
    }

    #endregion

    #region BatchProcessException

    /// <summary>One link of a user exception code to a process, with its severity level.</summary>
    public class BatchProcessException : IBatchProcessException
    {
        #region Fields

        internal const string m_SQLSELECT =
            "SELECT b.batchprocessexceptionkey, b.processkey, b.severitylevel, c.userexceptioncodekey, c.code, c.description, c.effectivedate, c.expiredate " +
            "FROM batchprocessing.batchprocessexception b JOIN batchprocessing.userexceptioncode c ON c.userexceptioncodekey = b.userexceptioncodekey ";
        private const string m_SQLINSERT =
            "INSERT INTO batchprocessing.batchprocessexception (processkey, userexceptioncodekey, severitylevel) " +
            "VALUES (@processkey, @userexceptioncodekey, @severitylevel) RETURNING batchprocessexceptionkey";
        private const string m_SQLUPDATE =
            "UPDATE batchprocessing.batchprocessexception SET processkey = @processkey, userexceptioncodekey = @userexceptioncodekey, " +
            "severitylevel = @severitylevel WHERE batchprocessexceptionkey = @batchprocessexceptionkey RETURNING batchprocessexceptionkey";
        private const string m_SQLDELETE =
            "DELETE FROM batchprocessing.batchprocessexception WHERE batchprocessexceptionkey = @batchprocessexceptionkey RETURNING batchprocessexceptionkey";

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the link; 0 or 1 means no record.</summary>
        public int BatchProcessExceptionKey { get; set; }

        /// <summary>The linked user exception code; a new link has an empty one.</summary>
        public IUserExceptionCode UserExceptionCode { get; set; } = new UserExceptionCode();

        /// <summary>What the process does with an item that raised the code.</summary>
        public UserExceptionSeverityLevel SeverityLevel { get; set; } = UserExceptionSeverityLevel.None;

        /// <summary>Key of the owning process (e.g. the export setup).</summary>
        public int Process { get; set; }

        #endregion

        #region Methods

        /// <summary>Loads the link and its code by <see cref="BatchProcessExceptionKey"/>.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtBatchProcessException;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@batchprocessexceptionkey", BatchProcessExceptionKey);

            result += DataServices.ExecSQL(m_SQLSELECT + "WHERE b.batchprocessexceptionkey = @batchprocessexceptionkey", objParms, out dtBatchProcessException);
            if (result.IsSuccess)
            {
                if (dtBatchProcessException.Rows.Count > NullDefault.IntDefault)
                {
                    Fill(dtBatchProcessException.Rows[0]);
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Stores the process, code and severity level of the loaded link.</summary>
        public Result UpdateBatchProcessException()
        {
            Result result = Result.Success;
            DataTable dtUpdated;
            DBParameterCollection objParms = ValueParameters();
            objParms.Add("@batchprocessexceptionkey", BatchProcessExceptionKey);

            result += DataServices.ExecSQL(m_SQLUPDATE, objParms, out dtUpdated);
            if (result.IsSuccess && dtUpdated.Rows.Count == NullDefault.IntDefault)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Batch process exception " + BatchProcessExceptionKey + " not found in UpdateBatchProcessException().");
            }
            return result;
        }

        /// <summary>Deletes the link; the database refuses while user exceptions use it.</summary>
        public Result DeleteBatchProcessException()
        {
            Result result = Result.Success;
            DataTable dtDeleted;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@batchprocessexceptionkey", BatchProcessExceptionKey);

            result += DataServices.ExecSQL(m_SQLDELETE, objParms, out dtDeleted);
            if (result.IsSuccess && dtDeleted.Rows.Count == NullDefault.IntDefault)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Batch process exception " + BatchProcessExceptionKey + " not found in DeleteBatchProcessException().");
            }
            return result;
        }

        /// <summary>Inserts the link and takes its new key.</summary>
        internal Result Insert()
        {
            Result result = Result.Success;
            DataTable dtInserted;

            result += DataServices.ExecSQL(m_SQLINSERT, ValueParameters(), out dtInserted);
            if (result.IsSuccess)
            {
                BatchProcessExceptionKey = Converter.CastToInt(dtInserted.Rows[0]["batchprocessexceptionkey"]);
            }
            return result;
        }

        /// <summary>Takes the values of a row of <see cref="m_SQLSELECT"/>.</summary>
        internal void Fill(DataRow p_drRow)
        {
            BatchProcessExceptionKey = Converter.CastToInt(p_drRow["batchprocessexceptionkey"]);
            Process = Converter.CastToInt(p_drRow["processkey"]);
            SeverityLevel = (UserExceptionSeverityLevel)Converter.CastToString(p_drRow["severitylevel"])[0];
            UserExceptionCode = new UserExceptionCode
            {
                UserExceptionCodeKey = Converter.CastToInt(p_drRow["userexceptioncodekey"]),
                Code = Converter.CastToString(p_drRow["code"]),
                Description = Converter.CastToString(p_drRow["description"]),
                EffectiveDate = p_drRow["effectivedate"] is DateTime ? (DateTime)p_drRow["effectivedate"] : NullDefault.DateTimeDefault,
                ExpireDate = p_drRow["expiredate"] is DateTime ? (DateTime)p_drRow["expiredate"] : NullDefault.DateTimeDefault
            };
        }

        private DBParameterCollection ValueParameters()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@processkey", Process);
            objParms.Add("@userexceptioncodekey", UserExceptionCode.UserExceptionCodeKey);
            objParms.Add("@severitylevel", ((char)SeverityLevel).ToString());
            return objParms;
        }

        #endregion
    }

    #endregion

    #region BatchProcessExceptionCollection

    /// <summary>Batch process exceptions, loaded all or by process, and new ones added in bulk.</summary>
    public class BatchProcessExceptionCollection : IBatchProcessExceptionCollection
    {
        #region Fields

        private readonly List<IBatchProcessException> m_arBatchProcessExceptions = new List<IBatchProcessException>();

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of links held.</summary>
        public int Count
        {
            get { return m_arBatchProcessExceptions.Count; }
        }

        #endregion

        #region Methods

        /// <summary>Loads every batch process exception.</summary>
        public Result Load()
        {
            return LoadRows("ORDER BY b.batchprocessexceptionkey", new DBParameterCollection());
        }

        /// <summary>Loads the batch process exceptions of one process.</summary>
        public Result LoadBillTypeExceptions(int p_iProcessKey)
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@processkey", p_iProcessKey);
            return LoadRows("WHERE b.processkey = @processkey ORDER BY b.batchprocessexceptionkey", objParms);
        }

        /// <summary>Adds a link to the collection; <see cref="AddBatchProcessExceptions"/> stores it.</summary>
        public Result Add(IBatchProcessException p_objBatchProcessException)
        {
            Result result = Result.Success;
            m_arBatchProcessExceptions.Add(p_objBatchProcessException);
            return result;
        }

        /// <summary>Inserts every link of the collection that has no record yet.</summary>
        public Result AddBatchProcessExceptions()
        {
            Result result = Result.Success;
            foreach (IBatchProcessException objBatchProcessException in m_arBatchProcessExceptions)
            {
                BatchProcessException objNew = objBatchProcessException as BatchProcessException;
                if (objNew != null && objNew.BatchProcessExceptionKey <= 1)
                {
                    result += objNew.Insert();
                    if (!result.IsSuccess)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        public IEnumerator<IBatchProcessException> GetEnumerator()
        {
            return m_arBatchProcessExceptions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Result LoadRows(string p_sCondition, DBParameterCollection p_objParms)
        {
            Result result = Result.Success;
            DataTable dtBatchProcessExceptions;

            m_arBatchProcessExceptions.Clear();
            result += DataServices.ExecSQL(BatchProcessException.m_SQLSELECT + p_sCondition, p_objParms, out dtBatchProcessExceptions);
            if (result.IsSuccess)
            {
                foreach (DataRow drBatchProcessException in dtBatchProcessExceptions.Rows)
                {
                    BatchProcessException objBatchProcessException = new BatchProcessException { CurrentUser = CurrentUser };
                    objBatchProcessException.Fill(drBatchProcessException);
                    m_arBatchProcessExceptions.Add(objBatchProcessException);
                }
                if (m_arBatchProcessExceptions.Count == NullDefault.IntDefault)
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        #endregion
    }

    #endregion
}
