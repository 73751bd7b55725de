// Stand-in for the product's Welririx.Core null defaults and value converter.
using System;
using System.Globalization;

namespace Welririx.Core
{
    /// <summary>The values that stand for "nothing" throughout the product.</summary>
    public static class NullDefault
    {
        public const bool BoolDefault = false;
        public const string StringDefault = "";
        public const int IntDefault = 0;
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }

    /// <summary>Conversions that never throw: what cannot be read gives the null default.</summary>
    public static class Converter
    {
        public static string CastToString(object p_objValue)
        {
            if (p_objValue == null || p_objValue is DBNull)
            {
                return NullDefault.StringDefault;
            }
            if (p_objValue is DateTime)
            {
                DateTime dtValue = (DateTime)p_objValue;
                return dtValue == NullDefault.DateTimeDefault ? NullDefault.StringDefault
                    : dtValue.ToString(dtValue.TimeOfDay == TimeSpan.Zero ? "MM/dd/yyyy" : "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object p_objValue)
        {
            if (p_objValue == null || p_objValue is DBNull)
            {
                return NullDefault.IntDefault;
            }
            if (p_objValue is Enum || p_objValue is char)
            {
                return Convert.ToInt32(p_objValue is Enum ? Convert.ChangeType(p_objValue, Enum.GetUnderlyingType(p_objValue.GetType())) : p_objValue);
            }
            if (p_objValue is IConvertible && !(p_objValue is string))
            {
                try { return (int)Math.Truncate(Convert.ToDouble(p_objValue, CultureInfo.InvariantCulture)); }
                catch (Exception) { return NullDefault.IntDefault; }
            }
            double dValue;
            return double.TryParse(CastToString(p_objValue).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue)
                && dValue <= int.MaxValue && dValue >= int.MinValue ? (int)Math.Truncate(dValue) : NullDefault.IntDefault;
        }

        public static bool StringToBoolean(string p_sValue)
        {
            switch ((p_sValue ?? NullDefault.StringDefault).Trim().ToUpperInvariant())
            {
                case "TRUE": case "Y": case "YES": case "ON": case "1": case "CHECKED":
                    return true;
                default:
                    return false;
            }
        }
    }
}
