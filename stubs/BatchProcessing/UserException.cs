// Stand-in for the product's Welririx.Core.BatchProcessing user exception codes, severity levels
// and the user exceptions that batch processes raise (tables batchprocessing.userexceptioncode
// and batchprocessing.userexception).
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.BatchProcessing
{
    #region UserExceptionSeverityLevel

    /// <summary>
    /// What a batch process does with an item that raised a user exception, stored as its code
    /// letter. None is no level; a person picks one of the others.
    /// </summary>
    public enum UserExceptionSeverityLevel
    {
        None = 'N',
        Query = 'Q',
        Warning = 'W',
        Reject = 'R'
    }

    #endregion

    #region UserExceptionCode

    /// <summary>A user exception code of the product.</summary>
    public interface IUserExceptionCode
    {
        int UserExceptionCodeKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A user exception code: key, code, description and validity dates.</summary>
    public class UserExceptionCode : IUserExceptionCode
    {
        /// <summary>Key of the code; 0 or 1 means no record.</summary>
        public int UserExceptionCodeKey { get; set; }

        /// <summary>The short code.</summary>
        public string Code { get; set; } = NullDefault.StringDefault;

        /// <summary>What the code means.</summary>
        public string Description { get; set; } = NullDefault.StringDefault;

        /// <summary>First day the code is valid.</summary>
        public DateTime EffectiveDate { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>Last day the code is valid; the null default when open-ended.</summary>
        public DateTime ExpireDate { get; set; } = NullDefault.DateTimeDefault;
    }

    #endregion

    #region UserExceptionCollection

    /// <summary>The user exceptions raised through one batch process exception link.</summary>
    public interface IUserExceptionCollection : IComponent
    {
        int BatchProcessException { get; set; }
        int Count { get; }
        Result Load();
    }

    /// <summary>
    /// The user exceptions that use a batch process exception link (filter
    /// <see cref="BatchProcessException"/>), by key.
    /// </summary>
    public class UserExceptionCollection : IUserExceptionCollection
    {
        #region Fields

        private const string m_SQLLOAD =
            "SELECT userexceptionkey FROM batchprocessing.userexception WHERE batchprocessexceptionkey = @batchprocessexceptionkey ORDER BY userexceptionkey";

        private readonly List<int> m_arUserExceptionKeys = new List<int>();

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the batch process exception whose user exceptions are loaded.</summary>
        public int BatchProcessException { get; set; }

        /// <summary>Number of user exceptions loaded.</summary>
        public int Count
        {
            get { return m_arUserExceptionKeys.Count; }
        }

        #endregion

        #region Methods

        /// <summary>Loads the user exceptions of the batch process exception.</summary>
        public Result Load()
        {
            Result result = Result.Success;
            DataTable dtUserExceptions;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@batchprocessexceptionkey", BatchProcessException);

            m_arUserExceptionKeys.Clear();
            result += DataServices.ExecSQL(m_SQLLOAD, objParms, out dtUserExceptions);
            if (result.IsSuccess)
            {
                foreach (DataRow drUserException in dtUserExceptions.Rows)
                {
                    m_arUserExceptionKeys.Add(Converter.CastToInt(drUserException["userexceptionkey"]));
                }
                if (m_arUserExceptionKeys.Count == NullDefault.IntDefault)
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
