using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportSetupCollection
    /// <summary>
    /// The stored export setups of one export type.
    /// </summary>
    public interface IReadingExportSetupCollection : IComponent, IEnumerable
    {
        /// <summary>Number of loaded setups.</summary>
        int Count { get; }

        /// <summary>The loaded setup at the position.</summary>
        IReadingExportSetup this[int p_iIndex] { get; }

        /// <summary>Loads the setups of the export type, oldest first.</summary>
        Result GetReadingExportSetup(ExportType p_eExportType);
    }
    #endregion

    #region ReadingExportSetupCollection
    /// <summary>
    /// Export setups loaded from metermanagement_water.readingexportsetup.
    /// </summary>
    public class ReadingExportSetupCollection : IReadingExportSetupCollection
    {
        private readonly List<IReadingExportSetup> m_Setups = new List<IReadingExportSetup>();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of loaded setups.</summary>
        public int Count
        {
            get { return m_Setups.Count; }
        }

        /// <summary>The loaded setup at the position.</summary>
        public IReadingExportSetup this[int p_iIndex]
        {
            get { return m_Setups[p_iIndex]; }
        }
        #endregion

        #region Load
        /// <summary>Loads the setups of the export type, oldest first.</summary>
        public Result GetReadingExportSetup(ExportType p_eExportType)
        {
            Result result = Result.Success;
            DataTable dtSetups;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@type", (int)p_eExportType);
            m_Setups.Clear();
            result += DataServices.ExecSQL("SELECT readingexportsetupkey, " + ReadingExportSetup.m_COLUMNS
                + " FROM metermanagement_water.readingexportsetup WHERE exporttype = @type ORDER BY readingexportsetupkey",
                objParms, out dtSetups);
            if (result.IsSuccess)
            {
                foreach (DataRow drSetup in dtSetups.Rows)
                {
                    ReadingExportSetup objSetup = new ReadingExportSetup();
                    objSetup.CurrentUser = CurrentUser;
                    objSetup.Fill(drSetup);
                    m_Setups.Add(objSetup);
                }
            }
            return result;
        }
        #endregion

        /// <summary>Enumerates the loaded setups.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Setups.GetEnumerator();
        }
    }
    #endregion
}
