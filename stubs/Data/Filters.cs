// Stand-in for the product's Welririx.Core.Data search filters: select and where operatives by
// common id, nested groups, and their evaluation over loaded objects by property path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Welririx.Core.Data
{
    #region Enums

    /// <summary>How a where operative compares the value at its path with its operand.</summary>
    public enum ComparisonOperator
    {
        Equal,
        Equals,
        NotEquals,
        Like,
        IN,
        NotContains,
        DoesNotContain,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual
    }

    /// <summary>How an operative is joined to the ones before it.</summary>
    public enum Concatinator
    {
        And,
        Or
    }

    /// <summary>Sort direction of a collection load.</summary>
    public enum OrderByDirection
    {
        Ascending,
        Descending
    }

    #endregion

    /// <summary>One member of a <see cref="DBOperativeCollection"/>.</summary>
    public abstract class DBOperative
    {
        /// <summary>How this operative is joined to the ones before it.</summary>
        public abstract Concatinator JoinConcatinator { get; }

        /// <summary>True when the loaded object satisfies the operative.</summary>
        internal abstract bool Evaluate(object p_objRoot);
    }

    /// <summary>
    /// An operative named by common id: with a family and an id only, a select operative naming
    /// the root object; with a path, operator and value, a where operative.
    /// </summary>
    public class IDOperativeByCommonID : DBOperative
    {
        #region Fields

        private readonly string m_sProductFamily;
        private readonly string m_sCommonID;
        private readonly ComparisonOperator m_eOperator;
        private readonly object m_objValue;
        private readonly bool m_bIsSelect;

        #endregion

        #region Constructors

        /// <summary>A select operative naming the root object of the search.</summary>
        public IDOperativeByCommonID(string p_sProductFamily, string p_sCommonID)
        {
            m_sProductFamily = p_sProductFamily;
            m_sCommonID = p_sCommonID;
            m_bIsSelect = true;
        }

        /// <summary>A where operative: the value at the path (root class name first) compared with the operand.</summary>
        public IDOperativeByCommonID(string p_sProductFamily, string p_sCommonID, ComparisonOperator p_eOperator, object p_objValue)
        {
            m_sProductFamily = p_sProductFamily;
            m_sCommonID = p_sCommonID;
            m_eOperator = p_eOperator;
            m_objValue = p_objValue;
        }

        #endregion

        #region Properties

        /// <summary>The product family the common id belongs to.</summary>
        public string ProductFamily { get { return m_sProductFamily; } }

        /// <summary>The root name (select) or the property path (where).</summary>
        public string CommonID { get { return m_sCommonID; } }

        /// <summary>The comparison of a where operative.</summary>
        public ComparisonOperator Operator { get { return m_eOperator; } }

        /// <summary>The operand of a where operative.</summary>
        public object Value { get { return m_objValue; } }

        /// <summary>True for a select operative (family and id only).</summary>
        public bool IsSelect { get { return m_bIsSelect; } }

        /// <summary>Plain operatives are joined with And.</summary>
        public override Concatinator JoinConcatinator { get { return Concatinator.And; } }

        #endregion

        #region Evaluation

        internal override bool Evaluate(object p_objRoot)
        {
            string[] arSegments = m_sCommonID.Split('.');
            List<object> arValues = new List<object>();
            // The first segment names the root class itself.
            CollectValues(p_objRoot, arSegments, 1, arValues);
            foreach (object objValue in arValues)
            {
                if (Compare(objValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Walks the public properties of the path; a collection on the way yields each element.</summary>
        private void CollectValues(object p_objCurrent, string[] p_arSegments, int p_iIndex, List<object> p_arValues)
        {
            if (p_objCurrent == null || p_objCurrent is DBNull)
            {
                return;
            }
            if (p_iIndex >= p_arSegments.Length)
            {
                p_arValues.Add(p_objCurrent);
                return;
            }
            string sSegment = p_arSegments[p_iIndex];
            Type objType = p_objCurrent.GetType();
            PropertyInfo objProperty = objType.GetProperty(sSegment, BindingFlags.Public | BindingFlags.Instance)
                ?? objType.GetProperty(sSegment, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (objProperty != null && objProperty.GetIndexParameters().Length == 0)
            {
                CollectValues(objProperty.GetValue(p_objCurrent, null), p_arSegments, p_iIndex + 1, p_arValues);
            }
            else if (p_objCurrent is IEnumerable && !(p_objCurrent is string))
            {
                foreach (object objElement in (IEnumerable)p_objCurrent)
                {
                    CollectValues(objElement, p_arSegments, p_iIndex, p_arValues);
                }
            }
            else
            {
                throw new ArgumentException("No public property " + sSegment + " on " + objType.FullName + " for the filter path " + m_sCommonID + ".");
            }
        }

        /// <summary>Compares one value found at the path with the operand.</summary>
        private bool Compare(object p_objValue)
        {
            switch (m_eOperator)
            {
                case ComparisonOperator.Equal:
                case ComparisonOperator.Equals:
                    return AreEqual(p_objValue, m_objValue);
                case ComparisonOperator.NotEquals:
                    return !AreEqual(p_objValue, m_objValue);
                case ComparisonOperator.Like:
                    return IsLike(Converter.CastToString(p_objValue), Converter.CastToString(m_objValue));
                case ComparisonOperator.IN:
                    return IsInList(p_objValue);
                case ComparisonOperator.NotContains:
                case ComparisonOperator.DoesNotContain:
                    return !IsInList(p_objValue);
                case ComparisonOperator.GreaterThanOrEqual:
                    return Order(p_objValue, m_objValue) >= 0;
                case ComparisonOperator.LessThan:
                    return Order(p_objValue, m_objValue) < 0;
                case ComparisonOperator.LessThanOrEqual:
                    return Order(p_objValue, m_objValue) <= 0;
                default:
                    return false;
            }
        }

        private bool IsInList(object p_objValue)
        {
            IEnumerable arList = m_objValue as IEnumerable;
            if (arList == null || m_objValue is string)
            {
                return AreEqual(p_objValue, m_objValue);
            }
            foreach (object objItem in arList)
            {
                if (AreEqual(p_objValue, objItem))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Value comparison

        /// <summary>
        /// Equality as the database would see it: a char-coded enum equals its code letter (and its
        /// name), a bool equals Y/N/true/false, dates and numbers compare by value.
        /// </summary>
        private static bool AreEqual(object p_objLeft, object p_objRight)
        {
            bool bLeftNull = p_objLeft == null || p_objLeft is DBNull;
            bool bRightNull = p_objRight == null || p_objRight is DBNull;
            if (bLeftNull || bRightNull)
            {
                return bLeftNull && bRightNull;
            }
            if (p_objLeft is Enum || p_objRight is Enum)
            {
                return EnumEquals(p_objLeft is Enum ? (Enum)p_objLeft : (Enum)p_objRight, p_objLeft is Enum ? p_objRight : p_objLeft);
            }
            if (p_objLeft is bool || p_objRight is bool)
            {
                return Converter.StringToBoolean(Converter.CastToString(p_objLeft)) == Converter.StringToBoolean(Converter.CastToString(p_objRight));
            }
            if (p_objLeft is DateTime || p_objRight is DateTime)
            {
                DateTime dtLeft, dtRight;
                return ToDate(p_objLeft, out dtLeft) && ToDate(p_objRight, out dtRight) && dtLeft == dtRight;
            }
            decimal dLeft, dRight;
            if (IsNumber(p_objLeft) || IsNumber(p_objRight))
            {
                if (ToNumber(p_objLeft, out dLeft) && ToNumber(p_objRight, out dRight))
                {
                    return dLeft == dRight;
                }
            }
            return string.Equals(Converter.CastToString(p_objLeft), Converter.CastToString(p_objRight), StringComparison.Ordinal);
        }

        private static bool EnumEquals(Enum p_eValue, object p_objOther)
        {
            if (p_objOther is Enum)
            {
                return Converter.CastToInt(p_eValue) == Converter.CastToInt(p_objOther);
            }
            int iCode = Converter.CastToInt(p_eValue);
            string sOther = Converter.CastToString(p_objOther);
            if (sOther.Length == 1 && iCode > 0 && iCode <= char.MaxValue && (char)iCode == sOther[0])
            {
                return true;
            }
            decimal dOther;
            if (IsNumber(p_objOther) && ToNumber(p_objOther, out dOther))
            {
                return dOther == iCode;
            }
            return string.Equals(p_eValue.ToString(), sOther, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Order of two values: dates as dates, numbers as numbers, else as text.</summary>
        private static int Order(object p_objLeft, object p_objRight)
        {
            if (p_objLeft is DateTime || p_objRight is DateTime)
            {
                DateTime dtLeft, dtRight;
                if (ToDate(p_objLeft, out dtLeft) && ToDate(p_objRight, out dtRight))
                {
                    return dtLeft.CompareTo(dtRight);
                }
            }
            decimal dLeft, dRight;
            if (ToNumber(p_objLeft, out dLeft) && ToNumber(p_objRight, out dRight))
            {
                return dLeft.CompareTo(dRight);
            }
            return string.CompareOrdinal(Converter.CastToString(p_objLeft), Converter.CastToString(p_objRight));
        }

        private static bool IsNumber(object p_objValue)
        {
            return p_objValue is int || p_objValue is long || p_objValue is short || p_objValue is decimal
                || p_objValue is double || p_objValue is float || p_objValue is byte;
        }

        private static bool ToNumber(object p_objValue, out decimal p_dNumber)
        {
            if (p_objValue is Enum)
            {
                p_dNumber = Converter.CastToInt(p_objValue);
                return true;
            }
            if (IsNumber(p_objValue))
            {
                p_dNumber = Convert.ToDecimal(p_objValue, CultureInfo.InvariantCulture);
                return true;
            }
            return decimal.TryParse(Converter.CastToString(p_objValue).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out p_dNumber);
        }

        private static bool ToDate(object p_objValue, out DateTime p_dtDate)
        {
            if (p_objValue is DateTime)
            {
                p_dtDate = (DateTime)p_objValue;
                return true;
            }
            string sValue = Converter.CastToString(p_objValue).Trim();
            return DateTime.TryParse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out p_dtDate)
                || DateTime.TryParse(sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out p_dtDate);
        }

        /// <summary>SQL LIKE: % any run, _ one character, case-insensitive.</summary>
        private static bool IsLike(string p_sValue, string p_sPattern)
        {
            StringBuilder sbRegex = new StringBuilder("^");
            foreach (char cPattern in p_sPattern)
            {
                if (cPattern == '%')
                {
                    sbRegex.Append(".*");
                }
                else if (cPattern == '_')
                {
                    sbRegex.Append('.');
                }
                else
                {
                    sbRegex.Append(Regex.Escape(cPattern.ToString()));
                }
            }
            sbRegex.Append('$');
            return Regex.IsMatch(p_sValue, sbRegex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }

        #endregion
    }

    /// <summary>
    /// A nested group of operatives: joined with each other by one concatinator, and joined to
    /// the operatives before the group by another.
    /// </summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_objOperatives;
        private readonly Concatinator m_eInner;
        private readonly Concatinator m_eOuter;

        /// <summary>The group, its inner join and the join to its siblings.</summary>
        public IDOpNestCollection(DBOperativeCollection p_objOperatives, Concatinator p_eInner, Concatinator p_eOuter)
        {
            m_objOperatives = p_objOperatives ?? new DBOperativeCollection();
            m_eInner = p_eInner;
            m_eOuter = p_eOuter;
        }

        /// <summary>The group is joined to the operatives before it with its outer concatinator.</summary>
        public override Concatinator JoinConcatinator { get { return m_eOuter; } }

        internal override bool Evaluate(object p_objRoot)
        {
            return m_objOperatives.Evaluate(p_objRoot, m_eInner);
        }
    }

    /// <summary>A list of select and where operatives for a search.</summary>
    public class DBOperativeCollection : IEnumerable<DBOperative>
    {
        private readonly List<DBOperative> m_arOperatives = new List<DBOperative>();

        /// <summary>Adds an operative or a nested group.</summary>
        public void Add(DBOperative p_objOperative)
        {
            m_arOperatives.Add(p_objOperative);
        }

        /// <summary>
        /// True when the loaded object satisfies the where operatives, taken in order, each joined
        /// to the ones before it with And (a nested group with its own outer concatinator). Select
        /// operatives are ignored; no where operative means a match.
        /// </summary>
        public bool IsMatch(object p_objRoot)
        {
            return Evaluate(p_objRoot, Concatinator.And);
        }

        /// <summary>Evaluates the operatives; plain ones are joined with the given concatinator.</summary>
        internal bool Evaluate(object p_objRoot, Concatinator p_ePlainJoin)
        {
            bool bHasTerm = false;
            bool bMatch = true;
            foreach (DBOperative objOperative in m_arOperatives)
            {
                IDOperativeByCommonID objById = objOperative as IDOperativeByCommonID;
                if (objById != null && objById.IsSelect)
                {
                    continue;
                }
                bool bTerm = objOperative.Evaluate(p_objRoot);
                if (!bHasTerm)
                {
                    bMatch = bTerm;
                    bHasTerm = true;
                }
                else
                {
                    Concatinator eJoin = objById != null ? p_ePlainJoin : objOperative.JoinConcatinator;
                    bMatch = eJoin == Concatinator.Or ? bMatch || bTerm : bMatch && bTerm;
                }
            }
            return bMatch;
        }

        public IEnumerator<DBOperative> GetEnumerator()
        {
            return m_arOperatives.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A component whose objects a search popup can load, to filter them.</summary>
    public interface ISearchable
    {
        /// <summary>Loads every object of the kind.</summary>
        Result SearchAll(out IList p_arFound);
    }
}
