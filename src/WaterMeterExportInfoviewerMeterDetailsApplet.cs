using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Summary description for WaterMeterExportInfoviewerMeterDetailsApplet.
    /// 
    /// This applet is used to display a tab pane containig Meter Details (Exported Meters and Exception Meters) 
    /// for the Meter Export Activity or for a single Route of it
    /// </summary>
    public class WaterMeterExportInfoviewerMeterDetailsApplet : Welririx.UI.Web.InfoViewerApplet
    {

        #region "Monikers"
        private const string m_READINGEXPORTROUTEDETAILMoniker = "Welririx.MeterManagement.Water.ReadingExportRouteDetail";
        private const string m_READINGEXPORTROUTEDETAILCOLLECTIONMoniker = "Welririx.MeterManagement.Water.ReadingExportRouteDetailCollection";
        private const string m_READINGEXPORTMETERDETAILCOLLECTIONMoniker = "Welririx.MeterManagement.Water.ReadingExportMeterDetailCollection";
        private const string m_READINGEXPORTACTIVITYMoniker = "Welririx.MeterManagement.Water.ReadingExportActivity";
        private const string m_ROUTEADDRESSESMoniker = "Welririx.MeterManagement.Water.RouteAddresses";
        private const string m_ACCOUNTMoniker = "Welririx.Billing.Account";
        #endregion

        #region Keys

        /// <summary>
        /// These keys name the entries added to CompList in SetDefaultValues and fetched again with
        /// CompList.GetByID. Both sides must use the same string. Exported and exception meters
        /// share one collection moniker, so these keys are the only thing telling the two
        /// collections apart.
        /// </summary>
        private const string m_EXCEPTIONMETERDETAILS = "ExceptionMeters";
        private const string m_EXPORTEDMETERDETAILS = "ExportedMeters";
        private const string m_READINGEXPORTROUTEDETAIL = "ReadingExportRouteDetail";
        private const string m_READINGEXPORTACTIVITY = "ReadingExportActivity";

        #endregion

        #region "Page references"
        private const string m_WATERMETEREXPORTMETERDETAILSPage = "WaterMeterExportInfoviewerMeterDetails.aspx";
        private const string m_EXCEPTIONMETERSDETAILPage = "WaterMeterExportInfoviewerExceptionMetersDetailTab.ascx";
        private const string m_EXPORTEDMETERSDETAILPage = "WaterMeterExportInfoviewerExportedMetersDetailTab.ascx";
        #endregion 


        #region "State Values"
        /// <summary>
        /// This state value holds the object[] passed to InitView. Index 0 is the activity or route
        /// detail key, index 1 is the MeterStatus of the selected tab, and index 2 is the
        /// MeterDetailFor (Activity or Route). Other methods read these slots by position.
        /// </summary>
        private const string m_SVREADINGEXPORTMETERSDETAIL = "ReadingExportMetersDetail";
        #endregion

        #region "Constants"
        private const int m_WIDTH = 817;
        private const int m_HEIGHT = 478;
        /// <summary>
        /// These IDs must match the control IDs declared on the details page and tab controls,
        /// because FillTab and FindControl look them up by string.
        /// </summary>
        private const string m_EXPORTEDMETERSTabPage = "tbpExportedMeters";
        private const string m_EXCEPTIONMETERSTabPage = "tbpExceptionMeters";
        private const string m_METERDETAILSTabPane = "tpMeterDetails";
        private const string m_EXPORTEDMETERSGrid = "gdExportedMeters";
        private const string m_EXCEPTIONMETERSGrid = "gdExceptionMeters";
        /// <summary>
        /// All possible results for this applet
        /// </summary>
        public struct AppletResultCodes
        {
            //<summary>NULL Component found in the Applet</summary>
            public static long NULLComponent = 0;
            //<summary>Operation failed</summary>
            public static long FAILEDOperation = 1;
            //<summary>Control with Specified ID is NOT FOUND</summary>
            public static long NOTFOUNDControl = 2;
            //<summary>Loading of the data failed</summary>
            public static long FAILEDLoad = 3;
            // <summary>Unique Key is invalid</summary>
            public static long INVALIDKey = 4;
        }

        /// <summary>
        /// This defaults to the activity component. InitView switches it to the route component
        /// only when index 2 of the arguments is Route. The value is then passed to InitInfoViewer
        /// as the component name.
        /// </summary>
        private string m_COMPONENTNAME = m_READINGEXPORTACTIVITY;
        #endregion

        #region "Page URL"
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_WATERMETEREXPORTMETERDETAILSPage;
            }
        }
        #endregion

        #region "SetDefaultValues"
        /// <summary>
        ///  This functions sets the defaults for the applet
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result objResult = Result.Success;
            objResult += base.SetDefaultValues();
            if (objResult.IsSuccess)
            {
                // LOE specified for Reading Export Route 
                IReadingExportRouteDetail objReadingExportRouteDetail = NewComponent(m_READINGEXPORTROUTEDETAILMoniker, 
                    base.CurrentUser) as IReadingExportRouteDetail;
                if(null != objReadingExportRouteDetail)
                {
                    CompList.Add(objReadingExportRouteDetail, m_READINGEXPORTROUTEDETAIL);
                }

                // LOE specified for Reading Export Activity 
                IReadingExportActivity objReadingExportActivity = NewComponent(m_READINGEXPORTACTIVITYMoniker, 
                    base.CurrentUser) as IReadingExportActivity;
                if (null != objReadingExportActivity)
                {
                    CompList.Add(objReadingExportActivity, m_READINGEXPORTACTIVITY);
                }

                // Exported meters collection
                IReadingExportMeterDetailCollection objExportedMeterDetails = NewComponent(m_READINGEXPORTMETERDETAILCOLLECTIONMoniker, 
                    base.CurrentUser) as IReadingExportMeterDetailCollection;
                if (null != objExportedMeterDetails)
                {
                    CompList.Add(objExportedMeterDetails, m_EXPORTEDMETERDETAILS);
                }

                // Exception meters collection
                IReadingExportMeterDetailCollection objExceptionMeterDetails = NewComponent(m_READINGEXPORTMETERDETAILCOLLECTIONMoniker,
                    base.CurrentUser) as IReadingExportMeterDetailCollection;
                if (null != objExceptionMeterDetails)
                {
                    CompList.Add(objExceptionMeterDetails, m_EXCEPTIONMETERDETAILS);
                }
            }
            return objResult;
        }
        #endregion

        #region "CleanUpState Settings"
        /// <summary>
        /// clean up the state values saved in the cache
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // The saved InitView arguments are dropped together with the base state. Later calls
            // that cast GetStateValue to object[] assume this entry is present.
            ClearStateValue(m_SVREADINGEXPORTMETERSDETAIL);
        }
        #endregion

        #region "InitView"
        /// <summary>
        /// Initializes the info viewer with the key, the selected meter status and
        /// whether the details are for an Activity or a Route, then opens the window.
        /// </summary>
        /// <returns></returns>
        public Result InitView(params object[] p_objReadingExportMetersDetail)
        {
            Result objResult = Result.Success;
            // The array is assumed to hold at least three entries whenever it is non-empty,
            // because index 2 is cast to MeterDetailFor without a length check. An empty array
            // returns Success without opening a window.
            if (p_objReadingExportMetersDetail.Length > NullDefault.IntDefault)
            {                
                if (p_objReadingExportMetersDetail[0] != null)
                {
                    // For a route, the route detail is loaded by key before InitInfoViewer, so the
                    // viewer is set up with m_COMPONENTNAME pointing at that loaded component. The
                    // Result returned by LoadByKey is not examined.
                    if (((WaterMeterExportEnums.MeterDetailFor)(p_objReadingExportMetersDetail[2])).Equals(WaterMeterExportEnums.MeterDetailFor.Route))
                    {
                        m_COMPONENTNAME = m_READINGEXPORTROUTEDETAIL;
                        IReadingExportRouteDetail objRouteDetail = (IReadingExportRouteDetail)CompList.GetByID(m_READINGEXPORTROUTEDETAIL);
                        objRouteDetail.ReadingExportRouteDetailKey = Converter.CastToInt(p_objReadingExportMetersDetail[0]);
                        objRouteDetail.LoadByKey();
                        
                    }

                    // Initialize the infoviewer
                    objResult += base.InitInfoViewer(p_objReadingExportMetersDetail[0], m_COMPONENTNAME);
                    if (objResult.IsSuccess)
                    {                        
                        // The full argument array is saved before the window opens. InitialLoad,
                        // the paging handlers and the tab handlers all read it back from state.
                        SaveStateValue(m_SVREADINGEXPORTMETERSDETAIL, p_objReadingExportMetersDetail);
                        // open window with Window title and the PagePath
                        objResult += OpenWindow(PageUrl, m_WIDTH, m_HEIGHT);
                    }
                }
                else 
                {
                    //ReadingExportScheduleKey is not passed in from the PassKey function
                    objResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.ErrorCritical,
                        "Reading Export Schedule Key NOT FOUND in InitView().");                        

                    return objResult;
                }
            }

            return objResult;
        }
        #endregion

        #region "Initial Load"
        /// <summary>
        /// Initial Load of the applet
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result objResult = base.InitialLoad();
            if (objResult.IsSuccess)
            {
                object[] objMeterDetails = (object[])GetStateValue(m_SVREADINGEXPORTMETERSDETAIL);
                // Index 1 carries the MeterStatus that decides which tab is selected first. A
                // shorter array leaves the tab pane's default selection in place.
                if (objMeterDetails.Length > 1)
                {
                    objResult += SelectCurrentTabPage(objMeterDetails[1]);
                }
            }
            return objResult;
        }
        #endregion

        #region InfoNextButtonClicked

        /// <summary>
        /// The InfoNextButtonClicked is triggered when user clicks the Next Button or selects 
        /// the Meter Export Activity next / last from drop down object.This function is used to grab the data
        /// for the Next Meter Export Activity in line
        /// </summary>
        /// <param name="p_objReadingExportActivityOrRouteDetailKey"></param>
        /// <param name="p_bWindowClosed"></param>
        /// <returns></returns>
        public override Result InfoNextButtonClicked(object p_objReadingExportActivityOrRouteDetailKey, bool p_bWindowClosed)
        {
            Result objResult = Result.Success;

            // invalid key is passed
            if (p_objReadingExportActivityOrRouteDetailKey == null)
            {
                objResult += new Welririx.Core.Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.ErrorCritical,
                    "Invalid ReadingExportActivityKey or ReadingExportRouteDetailKey in InfoNextButtonClicked().");
            }
            else
            {
                // Specified Info Viewer Button click functionality
                objResult += base.InfoNextButtonClicked(p_objReadingExportActivityOrRouteDetailKey, p_bWindowClosed);
            }

            // Load the data for the new key
            if (objResult.IsSuccess &&
                !Converter.CastToString(p_objReadingExportActivityOrRouteDetailKey).Equals(NullDefault.StringDefault))
            {
                object[] objMeterDetails = (object[])GetStateValue(m_SVREADINGEXPORTMETERSDETAIL);
                if (objMeterDetails.Length > NullDefault.IntDefault)
                {
                    // The new key replaces slot 0 and is saved back to state. This must happen
                    // before rendering, because GetSelectedMetersDetail reads the key from state,
                    // not from the parameter.
                    objMeterDetails[0] = p_objReadingExportActivityOrRouteDetailKey;
                    SaveStateValue(m_SVREADINGEXPORTMETERSDETAIL, objMeterDetails);
                    // Get the Tab Page and LOE for Current Table Page
                    objResult += RenderMeterDetailsInCurrentTabPage(objMeterDetails[1]);
                }
            }

            return objResult;
        }
        #endregion

        #region InfoPreviousButtonClicked

        /// <summary>
        /// The InfoPreviousButtonClicked is triggered when user clicks the Previous Button or selects 
        /// the Meter Export Activity previous / Lower Number from drop down object.This function is used to grab the data
        /// for the Previous Meter Export ACtivity in line
        /// </summary>
        /// <param name="p_objReadingExportActivityOrRouteDetailKey"></param>
        /// <param name="p_bWindowClosed"></param>
        /// <returns></returns>
        public override Result InfoPreviousButtonClicked(object p_objReadingExportActivityOrRouteDetailKey, bool p_bWindowClosed)
        {
            Result objResult = Result.Success;

            // invalid key is passed
            if (p_objReadingExportActivityOrRouteDetailKey == null)
            {
                objResult += new Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.ErrorCritical,
                    "Invalid ReadingExportActivityKey or ReadingExportRouteDetailKey in InfoPreviousButtonClicked().");
            }
            else
            {
                // Specified Info Viewer Button click functionality
                objResult += base.InfoPreviousButtonClicked(p_objReadingExportActivityOrRouteDetailKey, p_bWindowClosed);
            }

            // Load the data for the new key
            if (objResult.IsSuccess &&
                !Converter.CastToString(p_objReadingExportActivityOrRouteDetailKey).Equals(NullDefault.StringDefault))
            {
                object[] objMeterDetails = (object[])GetStateValue(m_SVREADINGEXPORTMETERSDETAIL);
                if (objMeterDetails.Length > NullDefault.IntDefault)
                {
                    objMeterDetails[0] = p_objReadingExportActivityOrRouteDetailKey;
                    SaveStateValue(m_SVREADINGEXPORTMETERSDETAIL, objMeterDetails);
                    // Get the Tab Page and LOE for Current Table Page
                    objResult += RenderMeterDetailsInCurrentTabPage(objMeterDetails[1]);
                }                
            }
            return objResult;
        }
        #endregion

        /// <summary>
        /// This function is used to fill the rest of the tabs that dont have
        /// anything to update to. 
        /// </summary>
        /// <param name="p_objKeys"></param>
        /// <returns></returns>
        public Result DummyTabFill(params object[] p_objKeys)
        {
            Result objResult = Result.Success;
            return objResult;
        }


        /// <summary>
        /// This function is used to fill the on the Exported Meters tab page and populate the corresponding grid
        /// </summary>
        /// <param name="p_objKeys"></param>
        /// <returns></returns>
        public Result OnClickExportedMeters(params object[] p_objKeys)
        {
            Result objResult = Result.Success;

            // A UI event supplies the tab page ID in p_objKeys[0] and uses the event source as the
            // pane. An internal call with no arguments, from RenderMeterDetailsInCurrentTabPage,
            // names the pane and tab page by their constants instead.
            if (p_objKeys.Length > 0)
            {
                objResult += base.FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_EXPORTEDMETERSDETAILPage);
            }
            else
            {
                objResult += base.FillTab(m_METERDETAILSTabPane, m_EXPORTEDMETERSTabPage, this.PagePath + "/" + m_EXPORTEDMETERSDETAILPage);
            }

            if (objResult.IsSuccess)
            {
                // This records Exported as the current status in state index 1, so later Next and
                // Previous paging re-renders this same tab.
                objResult += GetSelectedMetersDetail(WaterMeterExportEnums.MeterStatus.Exported);
            }
            return objResult;
        }

        /// <summary>
        /// This function is used to fill the on the Exception Meters tab page and populate the corresponding grid
        /// </summary>
        /// <param name="p_objKeys"></param>
        /// <returns></returns>
        public Result OnClickExceptionMeters(params object[] p_objKeys)
        {
            Result objResult = Result.Success;
            
            if (p_objKeys.Length > 0)
            {
                objResult += base.FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_EXCEPTIONMETERSDETAILPage);
            }
            else
            {
                objResult += base.FillTab(m_METERDETAILSTabPane, m_EXCEPTIONMETERSTabPage, this.PagePath + "/" + m_EXCEPTIONMETERSDETAILPage);
            }

            if (objResult.IsSuccess)
            {
                // This records Exception as the current status, so paging keeps showing the
                // exception tab.
                objResult += GetSelectedMetersDetail(WaterMeterExportEnums.MeterStatus.Exception);
            }
            return objResult;
        }

        /// <summary>
        /// This function is used to open the  Account Information Viewer applet with the currently selected accounts
        /// information
        /// </summary>
        /// <param name="p_objAccountNo"></param>
        /// <returns></returns>
        public Result OnAccountPop(params object[] p_objAccountNo)
        {
            Result objResult = Result.Success;

            // open the account with the Account Number
            if (Converter.CastToString(p_objAccountNo[0]).Length > 1)
            {
                Welririx.Billing.IAccount objAccount = Welririx.Core.ServerApplication.NewComponent(m_ACCOUNTMoniker, base.CurrentUser) as Welririx.Billing.IAccount;
                if (objAccount != null)
                {
                    objAccount.Number = Welririx.Core.Converter.CastToString(p_objAccountNo[0]) ;
                    objResult += objAccount.LoadByID();
                    // The child account viewer opens only when the account loads by number. An
                    // unknown number ends with whatever Result LoadByID produced.
                    if (objAccount.IsLoaded)
                    {
                        objResult += base.CallChildApplet("Welririx.Billing.AccountInformationViewerApplet", null, objAccount.AccountKey);
                    }
                }
            }
            return objResult;
        }

        /// <summary>
        /// This function is used to GetSelectedMetersDetail for the Currently selected tab Exported or
        /// Exception, gets the data for the above mentioned MeterStatus eg.Exported
        /// Initially called from the UI events OnClickExceptionMeters and OnClickExportedMeters
        /// </summary>
        /// <param name="p_eCurrentMeterStatus"></param>
        /// <returns></returns>
        private Result GetSelectedMetersDetail(WaterMeterExportEnums.MeterStatus p_eCurrentMeterStatus)
        {
            Result objResult = Result.Success;
            object[] objMeterDetails = (object[])GetStateValue(m_SVREADINGEXPORTMETERSDETAIL);
            if (objMeterDetails.Length > NullDefault.IntDefault)
            {
                // The status is written into the array held in state. The array is not saved again
                // here, so whether the change persists depends on GetStateValue returning the
                // stored instance.
                objMeterDetails[1] = p_eCurrentMeterStatus;
                // Index 0 is converted with CastToInt, so the key must be numeric. A
                // MeterDetailFor that is neither Activity nor Route loads nothing and still
                // returns Success.
                if (((WaterMeterExportEnums.MeterDetailFor)objMeterDetails[2])           
                    .Equals(WaterMeterExportEnums.MeterDetailFor.Activity))
                {
                    objResult += RenderMetersDetailsBasedOnActivty(Converter.CastToInt(objMeterDetails[0]), p_eCurrentMeterStatus);
                }
                else if (((WaterMeterExportEnums.MeterDetailFor)objMeterDetails[2])          
                    .Equals(WaterMeterExportEnums.MeterDetailFor.Route))
                {
                    objResult += RenderMetersDetailsBasedOnRoute(Converter.CastToInt(objMeterDetails[0]), p_eCurrentMeterStatus);
                }
            }

            return objResult;
        }

        /// <summary>
        /// Render based on the Current Meter Status Selection and CompList Functionality
        /// </summary>
        /// <param name="p_objMeterStatus"></param>
        /// <returns></returns>
        private Result RenderMeterDetailsInCurrentTabPage(object p_objMeterStatus)
        { 
            Result objResult = Result.Success;

            // A null status, meaning no tab has been chosen yet, renders nothing. Any status other
            // than Exported or Exception also renders nothing.
            if (p_objMeterStatus != null)
            {
                if (((WaterMeterExportEnums.MeterStatus)p_objMeterStatus)
                    .Equals(WaterMeterExportEnums.MeterStatus.Exported))
                {
                    objResult += OnClickExportedMeters();
                }
                else if (((WaterMeterExportEnums.MeterStatus)p_objMeterStatus)
                    .Equals(WaterMeterExportEnums.MeterStatus.Exception))
                {
                    objResult += OnClickExceptionMeters();
                }
            }
            return objResult;
        }

        /// <summary>
        /// Select the current tab page
        /// </summary>
        /// <param name="p_objMeterStatus"></param>
        /// <returns></returns>
        private Result SelectCurrentTabPage(object p_objMeterStatus)
        {
            Result objResult = Result.Success;            
            // A null p_objMeterStatus makes this unboxing cast throw. Callers pass index 1 of the
            // saved InitView arguments, so that slot must hold a MeterStatus.
            WaterMeterExportEnums.MeterStatus eMeterStatus = (WaterMeterExportEnums.MeterStatus)p_objMeterStatus;

            TabPane objTabPane = FindControl(m_METERDETAILSTabPane) as TabPane;
            if (objTabPane != null)
            {
                if (eMeterStatus.Equals(WaterMeterExportEnums.MeterStatus.Exported))
                {                  
                    // Pages[0] and Pages[1] are positional. If tbpExportedMeters and
                    // tbpExceptionMeters are reordered on the page, the wrong tab is selected.
                    objTabPane.Current = objTabPane.Pages[0]; // Must be 0 because it is the 1st Tab
                }
                else if (eMeterStatus.Equals(WaterMeterExportEnums.MeterStatus.Exception))
                {
                    objTabPane.Current = objTabPane.Pages[1]; // Must be 1 because it is the 2nd Tab
                }
           }
            else
            {
                objResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.ErrorCritical,
                    "Unable to find TabPane control named " +
                     m_METERDETAILSTabPane + " in SelectCurrentTabPage().");

            }
            return objResult;
        }

        #region "RenderMetersDetailsBasedOnRoute()"
        /// <summary>
        /// This function is used to Render based the Reading Export Meters Details
        /// based on the Route Detail Key
        /// </summary>
        /// <param name="p_iReadingExportRouteDetailKey">Reading Export Route Detail Key</param>
        /// <param name="p_eMeterStatus">Meter status to load</param>
        /// <returns></returns>
        private Result RenderMetersDetailsBasedOnRoute(int p_iReadingExportRouteDetailKey, WaterMeterExportEnums.MeterStatus p_eMeterStatus)
        {
            Result objResult = Result.Success;

            try
            {
                if (p_eMeterStatus == WaterMeterExportEnums.MeterStatus.Exported)
                {
                    IReadingExportMeterDetailCollection objExportedMeterDetails = CompList.GetByID(m_EXPORTEDMETERDETAILS) as IReadingExportMeterDetailCollection;
                    // The flag true selects exported meters and false selects exception meters.
                    // Each result set goes into its own collection so that the two grids stay
                    // separate.
                    objResult += objExportedMeterDetails.LoadMetersForRouteDetail(p_iReadingExportRouteDetailKey, true);
                }
                else
                {
                    IReadingExportMeterDetailCollection objExceptionMeterDetails = CompList.GetByID(m_EXCEPTIONMETERDETAILS) as IReadingExportMeterDetailCollection;
                    objResult += objExceptionMeterDetails.LoadMetersForRouteDetail(p_iReadingExportRouteDetailKey, false);
                }

                // The FAILEDLoad entry is added on top of the failure already in the Result, so
                // the caller sees both messages.
                if (!objResult.IsSuccess)
                {
                    objResult += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.ErrorCritical,
                        "Unable to load ReadingExportMeterDetails in RenderMetersDetailsBasedOnRoute().");
                }
            }
            catch (Exception objException)
            {
                objResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.ErrorCritical,
                    objException.Message + " in RenderMetersDetailsBasedOnRoute().");
            }
            return objResult;
        }
        #endregion

        #region "RenderMetersDetailsBasedOnActivty()"
        /// <summary>
        /// This function is used to Render based the Reading Export Meters Details
        /// based on the Activty Key
        /// </summary>
        /// <param name="p_iReadingExportActivityKey">Reading Export Activity Key</param>
        /// <param name="p_eMeterStatus">Meter status to load</param>
        /// <returns></returns>
        private Result RenderMetersDetailsBasedOnActivty(int p_iReadingExportActivityKey, WaterMeterExportEnums.MeterStatus p_eMeterStatus)
        {
            Result objResult = Result.Success;
            // Any status other than Exported loads exception meters. Unlike the route variant,
            // this method has no try/catch, so exceptions from the load propagate to the caller.
            if (p_eMeterStatus == WaterMeterExportEnums.MeterStatus.Exported)
            {
                IReadingExportMeterDetailCollection objExportedMeterDetails = CompList.GetByID(m_EXPORTEDMETERDETAILS) as IReadingExportMeterDetailCollection;
                objResult += objExportedMeterDetails.LoadMetersForActivity(p_iReadingExportActivityKey, true);
            }
            else
            {
                IReadingExportMeterDetailCollection objExceptionMeterDetails = CompList.GetByID(m_EXCEPTIONMETERDETAILS) as IReadingExportMeterDetailCollection;
                objResult += objExceptionMeterDetails.LoadMetersForActivity(p_iReadingExportActivityKey, false);
            }
            if (!objResult.IsSuccess)
            {
                objResult += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.ErrorCritical,
                    "Unable to load ReadingExportRouteDetails in RenderMetersDetailsBasedOnActivty().");
            }
            return objResult;
        }
        #endregion
    }
}
