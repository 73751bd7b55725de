// Stand-in for the product's Welririx.Billing accounts (table billing.account).
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    /// <summary>A customer account of billing.</summary>
    public interface IAccount : IComponent
    {
        int AccountKey { get; set; }
        string Number { get; set; }
        string CustomerName { get; }
        string Address { get; }
        bool IsLoaded { get; }
        Result LoadByID();
        Result LoadByKey();
    }

    /// <summary>A customer account: key, number, customer name and address.</summary>
    public class Account : IAccount
    {
        #region Fields

        private const string m_SQLSELECT = "SELECT accountkey, accountnumber, customername, address FROM billing.account ";

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the account; 0 or 1 means no record.</summary>
        public int AccountKey { get; set; }

        /// <summary>The account number.</summary>
        public string Number { get; set; } = NullDefault.StringDefault;

        /// <summary>Name of the customer.</summary>
        public string CustomerName { get; private set; } = NullDefault.StringDefault;

        /// <summary>Service address.</summary>
        public string Address { get; private set; } = NullDefault.StringDefault;

        /// <summary>True once a load found the account.</summary>
        public bool IsLoaded { get; private set; }

        #endregion

        #region Methods

        /// <summary>Loads the account by its <see cref="Number"/>.</summary>
        public Result LoadByID()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@accountnumber", Number);
            return Load(m_SQLSELECT + "WHERE accountnumber = @accountnumber", objParms);
        }

        /// <summary>Loads the account by its <see cref="AccountKey"/>.</summary>
        public Result LoadByKey()
        {
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@accountkey", AccountKey);
            return Load(m_SQLSELECT + "WHERE accountkey = @accountkey", objParms);
        }

        private Result Load(string p_sSQL, DBParameterCollection p_objParms)
        {
            Result result = Result.Success;
            DataTable dtAccount;

            IsLoaded = false;
            result += DataServices.ExecSQL(p_sSQL, p_objParms, out dtAccount);
            if (result.IsSuccess)
            {
                if (dtAccount.Rows.Count > NullDefault.IntDefault)
                {
                    DataRow drAccount = dtAccount.Rows[0];
                    AccountKey = Converter.CastToInt(drAccount["accountkey"]);
                    Number = Converter.CastToString(drAccount["accountnumber"]);
                    CustomerName = Converter.CastToString(drAccount["customername"]);
                    Address = Converter.CastToString(drAccount["address"]);
                    IsLoaded = true;
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        #endregion
    }
}
