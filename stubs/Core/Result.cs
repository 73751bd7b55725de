// Stand-in for the product's Welririx.Core result type: an accumulated list of outcomes.
using System;
using System.Collections.Generic;

namespace Welririx.Core
{
    /// <summary>Severity of one entry of a <see cref="Result"/>.</summary>
    public enum ResultSeverity { Information, Warning, Error, ErrorCritical, Fatal }

    /// <summary>
    /// Outcome of an operation. Results are added with + and stay a success while no entry is an
    /// Error or worse.
    /// </summary>
    [Serializable]
    public class Result
    {
        private readonly List<Entry> m_Entries = new List<Entry>();
        private bool m_bNoDataFound;

        [Serializable]
        private class Entry
        {
            public long Code;
            public ResultSeverity Severity;
            public string Description;
            public Exception Exception;
        }

        public Result() { }

        public Result(object p_objSource, long p_lCode, ResultSeverity p_eSeverity, string p_sDescription)
            : this(p_objSource, p_lCode, p_eSeverity, p_sDescription, null) { }

        public Result(object p_objSource, long p_lCode, ResultSeverity p_eSeverity, string p_sDescription, Exception p_objException)
        {
            m_Entries.Add(new Entry { Code = p_lCode, Severity = p_eSeverity, Description = p_sDescription, Exception = p_objException });
        }

        public Result(long p_lCode, ResultSeverity p_eSeverity, string p_sDescription) : this(null, p_lCode, p_eSeverity, p_sDescription, null) { }

        public Result(long p_lCode, ResultSeverity p_eSeverity, Exception p_objException)
            : this(null, p_lCode, p_eSeverity, p_objException == null ? "" : p_objException.Message, p_objException) { }

        /// <summary>A fresh success, so that += never changes a shared instance.</summary>
        public static Result Success { get { return new Result(); } }

        /// <summary>A success that found no row.</summary>
        public static Result NoDataFound { get { return new Result { m_bNoDataFound = true }; } }

        public bool IsSuccess { get { return m_Entries.TrueForAll(e => e.Severity < ResultSeverity.Error); } }

        public bool IsNoDataFound { get { return m_bNoDataFound && IsSuccess; } }

        private Entry First
        {
            get { return m_Entries.Find(e => e.Severity >= ResultSeverity.Error) ?? (m_Entries.Count > 0 ? m_Entries[0] : null); }
        }

        public long Code { get { return First == null ? 0 : First.Code; } }

        public ResultSeverity Severity { get { return First == null ? ResultSeverity.Information : First.Severity; } }

        public string Description { get { return First == null ? "" : First.Description; } }

        public Exception Exception { get { return First == null ? null : First.Exception; } }

        /// <summary>Every description, one a line, for showing a failure.</summary>
        public string Messages
        {
            get { return string.Join(Environment.NewLine, m_Entries.ConvertAll(e => e.Description + (e.Exception == null ? "" : " (" + e.Exception.Message + ")"))); }
        }

        /// <summary>Throws when the result is a failure.</summary>
        public void Assert()
        {
            if (!IsSuccess)
            {
                throw new InvalidOperationException(Messages, Exception);
            }
        }

        public static Result operator +(Result p_objLeft, Result p_objRight)
        {
            Result objSum = new Result();
            foreach (Result objPart in new[] { p_objLeft, p_objRight })
            {
                if (objPart != null)
                {
                    objSum.m_Entries.AddRange(objPart.m_Entries);
                    objSum.m_bNoDataFound |= objPart.m_bNoDataFound;
                }
            }
            return objSum;
        }

        public override string ToString() { return IsSuccess ? "Success" : Messages; }
    }
}
