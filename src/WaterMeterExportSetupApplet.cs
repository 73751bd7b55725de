/*
 * Drives the setup screen for exporting water meter readings and the screen's tab of batch-process
 * exceptions. SetDefaultValues places a ReadingExportSetup and a BatchProcessExceptionCollection
 * in CompList, and every later handler fetches them back by id. InitialLoad copies the stored
 * meter-reading setup, or a set of defaults when none exists, into that component and fills the
 * option dropdowns. It also sets the edit boxes' enabled state from the exclusion flags.
 * DefaultSaveRule validates the page, then creates or modifies the setup. The exception handlers
 * add, re-grade or delete exception codes, and deletion is confirmed through a Yes/No box whose
 * key is carried in state.
 */
using System;
using System.Data;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Core.BatchProcessing;
using Welririx.Core.DataOutput;
using System.Text.RegularExpressions;

namespace Welririx.MeterManagement.Water
{
    public class WaterMeterExportSetupApplet : VisualApplet
    {
        /// <summary>
        /// Page file name, joined onto PagePath by the PageUrl property.
        /// </summary>
        private const string m_PAGEURL = "WaterMeterExportSetup.aspx";
        /// <summary>
        /// User controls loaded into the page: the options tab is swapped into "uccMain", and the
        /// exceptions tab is filled by OnClickExecptionTab.
        /// </summary>
        private const string m_ASCXEXPORTOPTIONS = "WaterMeterExportSetupOptionsTab.ascx";
        private const string m_ASCXEXCEPTIONS = "WaterMeterExportSetupExceptionsTab.ascx";
        private const string m_ASCXEXPORTSETUPTABS = "WaterMeterExportSetupTabPane.ascx";

        /// <summary>
        /// Node names passed to GetConfigItems to fetch the items for the sort-by dropdown and the
        /// export template dropdown.
        /// </summary>
        private const string m_NODESORTBYCOLUMNS = "SortByColumns";
        private const string m_NODETEMPLATE = "ExportTemplate";

        /// <summary>
        /// Title shown on message boxes raised by the exception-grid handlers.
        /// </summary>
        private const string m_SCREENTITLE = "Reading Export Setup";

        /// <summary>
        /// Undecorated control ids. The helpers decorate them with GetDecoratedName, or match them
        /// by suffix through the *ControlValueContaining calls.
        /// </summary>
        private const string m_RECEIVERCODEEditBox = "ebReceiverCode";
        private const string m_SENDERCODEEditBox = "ebSenderCode";
        private const string m_PRIORNUMBEROFDAYSEditBox = "ebPriorNumberOfDays";

        private const string m_SAVENavigationButton = "btnSave";

        /// <summary>
        /// Grid whose GridState carries deleted keys, updated rows and refresh requests for the
        /// exceptions tab.
        /// </summary>
        private const string m_CYCLEREADINGEXPORTEXCEPTIONSGrid = "grdCycleReadingExportExceptions";

        private const string m_SORTBYCOLUMNSDropDown = "ddSortByColumns";
        private const string m_EXPORTFILETEMPLATEDropDown = "ddExportFileTemplate";

        /// <summary>
        /// Exclusion checkboxes. OnMeterCheckChanged maps each one to the day-count edit boxes
        /// declared just below it.
        /// </summary>
        private const string m_EXCLUDEMETERSBILLEDCheckBox = "chkExcludeMetersBilled";
        private const string m_EXCLUDEMETERSSERVICEREQUESTCheckBox = "chkExcludeMetersServiceRequest";
        private const string m_EXCLUDEMETERSLASTREADINGCheckBox = "chkExcludeMetersLastReading";

        private const string m_EXCLUDEBILLEDDAYSEditBox = "ebExcludeBilledDays";
        private const string m_EXCLUDESRBEFOREDAYSEditBox = "ebExcludeServiceRequestBeforeDays";
        private const string m_EXCLUDESRAFTERDAYSEditBox = "ebExcludeServiceRequestAfterDays";
        private const string m_EXPORTLASTREADINGDAYSAGOEditBox = "ebExportLastReadingDaysAgo";

        /// <summary>
        /// Monikers handed to NewComponent to create business components for the current user.
        /// </summary>
        private const string m_READINGEXPORTSETUPSMoniker = "Welririx.MeterManagement.Water.ReadingExportSetupCollection";
        private const string m_READINGEXPORTSETUPMoniker = "Welririx.MeterManagement.Water.ReadingExportSetup";

        private const string m_BATCHPROCESSEXCEPTIONSMoniker = "Welririx.Core.BatchProcessing.BatchProcessExceptionCollection";
        private const string m_BATCHPROCESSEXCEPTIONMoniker = "Welririx.Core.BatchProcessing.BatchProcessException";
        private const string m_USEREXCEPTIONSMoniker = "Welririx.Core.BatchProcessing.UserExceptionCollection";

        /// <summary>
        /// Ids under which SetDefaultValues registers the two shared components in CompList. Every
        /// other method looks the components up by these ids.
        /// </summary>
        private const string m_BATCHPROCESSEXCEPTIONS = "BatchProcessExceptionCollection";
        private const string m_READINGEXPORTSETUP = "ReadingExportSetup";

        /// <summary>
        /// Moniker of the child applet opened to pick an export directory.
        /// </summary>
        private const string m_EXPORTDIRECTORYSEARCHMoniker = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";

        /// <summary>
        /// State key holding the exception key between OnDeleteBatchProcessException and the Yes/No
        /// confirmation. CleanUpStateSettings clears it.
        /// </summary>
        private const string m_SVBATCHPROCESSEXCEPTIONKEY = "BatchProcessExceptionCodeKey";


        #region " AppletResultCodes "
        /// <summary>
        /// Codes attached to the error Results this applet raises. They are static fields rather
        /// than constants, so they are read at run time.
        /// </summary>
        public struct AppletResultCodes
        {
            public static long NULLComponent = 0;
            public static long FAILEDOperation = 1;
            public static long NULLGridState = 2;
            public static long VALIDATIONFailed = 3;
            public static long FAILEDLoad = 4;
            public static long NOTFOUNDControl = 5;
        }
        #endregion

        #region "Overrides: Page/Event Handlers/Misc"
        protected override string PageUrl
        {
            get
            {
                // Builds the page address from the applet's PagePath and the page file name,
                // separated by "/".
                return this.PagePath + "/" + m_PAGEURL;
            }
        }

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            // The base defaults run first, and the components are created only if they succeeded.
            result += base.SetDefaultValues();

            if (result.IsSuccess)
            {
                // Creates a new ReadingExportSetup object
                IReadingExportSetup objReadingExportSetup = this.NewComponent(m_READINGEXPORTSETUPMoniker, this.CurrentUser) as IReadingExportSetup;

                if (objReadingExportSetup != null)
                {
                    // Registered under an id so every later handler reuses this one instance. The
                    // same object carries edits from load to save.
                    this.CompList.Add(objReadingExportSetup, m_READINGEXPORTSETUP);
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                        "ReadingExportSetup is NULL in SetDefaultvalues()");
                }


                // Creates a new BatchProcessExceptionCollection object
                IBatchProcessExceptionCollection objBatchProcessExceptions = this.NewComponent(m_BATCHPROCESSEXCEPTIONSMoniker, this.CurrentUser)
                                                                                        as IBatchProcessExceptionCollection;

                // Created and checked independently of the setup above. A failure of one still
                // lets the other be registered, and each failure adds its own NULLComponent error.
                if (objBatchProcessExceptions != null)
                {
                    this.CompList.Add(objBatchProcessExceptions, m_BATCHPROCESSEXCEPTIONS);
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, 
                        ResultSeverity.Error, "BatchProcessExceptions is NULL in SetDefaultvalues()");
                }
            }

            return result;
        }

        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first. After it, the pending exception key is removed so a
            // stale key cannot reach a later confirmation.
            base.CleanUpStateSettings();

            this.ClearStateValue(m_SVBATCHPROCESSEXCEPTIONKEY);
        }
        #endregion

        #region "Init Methods"
        public override Result InitView()
        {
            Result result = Result.Success;

            // The view page is set only when the current user holds this access right. Without it
            // the method still returns Success, but with no page set.
            if (this.CurrentUser.HasAccess(47357))
            {
                result += this.SetViewPage(this.PageUrl);
            }

            return result;
        }
        #endregion

        #region "Page Load Methods"
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            if (result.IsSuccess)
            {
                // Later steps run only while every earlier one has succeeded. ShowExportOption
                // below is the exception and runs whatever the result so far.
                result += this.SetViewTabTitle("Meter Reading Export Setup");
            }

            if (result.IsSuccess)
            {
                // Gets the Records from the ReadingExportSetupCollection object
                result += this.RenderCycleReadingExportSetupPage();
            }

            // Renders the exports options for the ExportSetup
            result += this.ShowExportOption();

            // Focus goes to the prior-days box. It is queued as a page command, so it applies once
            // the page is rendered.
            this.Page.AddCommand(new CmdSetFocus(m_PRIORNUMBEROFDAYSEditBox));

            return result;
        }
        #endregion

        #region "Save Rule Methods"
        public override Result DefaultSaveRule()
        {
            Result result = Result.Success;

            // Nothing is checked or saved unless the page-level control validation passes. In that
            // case the method returns Success without saving.
            if (this.ValidatePageControls())
            {
                // This flag is true when the sender or receiver code holds a non-alphanumeric
                // character. A true value stops the save.
                bool bHasSpecialCharacter = NullDefault.BoolDefault;
                // The component holds the values bound from the page. Its codes are checked here
                // rather than the raw control values.
                IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

                if (objReadingExportSetup != null)
                {
                    // Check that the number of prior days is within range.
                    result += this.ValidateNumberOfPriorDays();

                    if (result.IsSuccess)
                    {
                        // Checks if the values for SenderCode and ReceiverCode of ReadingExportSetup 
                        //has no special character
                        result += this.ValidateSpecialCharacters(objReadingExportSetup, out bHasSpecialCharacter);

                        // A special character stops the save even though the result is still
                        // successful. ValidateSpecialCharacters has already put the message on the
                        // offending box.
                        if (result.IsSuccess && !bHasSpecialCharacter)
                        {
                            // The key decides between update and insert. For example, a key of 0
                            // from a fresh component, or 1, goes to the create branch, and a key
                            // of 5 is modified in place.
                            if (objReadingExportSetup.ReadingExportSetupKey > 1)
                            {
                                result += objReadingExportSetup.ModifyReadingExportSetup();
                            }
                            else
                            {
                                // The export type is stamped only on creation. Existing records
                                // keep the type they were stored with.
                                objReadingExportSetup.ExportType = ExportType.MeterReading;
                                result += objReadingExportSetup.CreateReadingExportSetup();
                            }

                            if (result.IsSuccess)
                            {
                                // With no delegate and no control id, this DisplayMessage overload
                                // opens a message box. The view then closes.
                                result += this.DisplayMessage("ExportSetupCreated", "Meter Export Setup",
                                                              NullDefault.StringDefault, NullDefault.StringDefault,
                                                              NullDefault.StringDefault);

                                result += this.CloseView();
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                        "ReadingExportSetup is NULL in DefaultSaveRule()");
                }
            }

            return result;
        }
        #endregion        

        #region "OnClick Methods"
        public Result OnClickExecptionTab(params Object[] p_keys)
        {
            Result result = Result.Success;

            // The tab is filled from the event's source control and the first key passed in, so at
            // least one key is expected. The grid is then reloaded for the current setup.
            result += this.FillTab(this.VContext.SourceID, Converter.CastToString(p_keys[0]), m_ASCXEXCEPTIONS);
            result += this.RefreshExceptionGrid();

            return result;
        }

        /// <summary>
        /// Fills the sort-by and template dropdowns from configuration, then sets which day-count
        /// boxes are enabled. The enabled state follows the component's exclusion flags.
        /// </summary>
        public Result ShowExportOption()
        {
            Result result = Result.Success;
            IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if (objReadingExportSetup != null)
            {
                result += this.PopulateExportOptions(objReadingExportSetup);

                if (result.IsSuccess)
                {
                    // Enabling only runs after both dropdowns were filled without error.
                    result += this.DisableMeterEditBoxes(objReadingExportSetup);
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                "ReadingExportSetup is NULL in OnClickExportOptionTab()");
            }

            return result;
        }
        #endregion

        #region "OnDropDownTextChanged - DropDown"
        /// <summary>
        /// Only the template dropdown is copied back to the component here. The sort-by selection
        /// is not handled by this handler.
        /// </summary>
        public Result OnDropDownTextChanged()
        {
            Result result = Result.Success;
            IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if (objReadingExportSetup != null)
            {
                objReadingExportSetup.ExportTemplateFile = Converter.CastToString(GetControlValueContaining(m_EXPORTFILETEMPLATEDropDown));
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                "ReadingExportSetup is NULL in OnDropDownTextChanged()");
            }

            return result;
        }
        #endregion

        #region "OnCheckBoxChanged"
        public Result OnMeterCheckChanged()
        {
            Result result = Result.Success;
            // The source id is the decorated id of the checkbox that fired. Matching on its ending
            // lets the undecorated names identify it.
            string sControlId = this.VContext.SourceID;
            // The control value is unboxed straight to bool. A non-boolean value would throw
            // InvalidCastException.
            bool bIsControlChecked = (bool)GetControlValueContaining(sControlId);

            if (sControlId.EndsWith(m_EXCLUDEMETERSBILLEDCheckBox))
            {
                result += this.SetEnableForMeterEditBoxes(bIsControlChecked, m_EXCLUDEBILLEDDAYSEditBox);
            }
            else if (sControlId.EndsWith(m_EXCLUDEMETERSSERVICEREQUESTCheckBox))
            {
                // The service-request checkbox governs two boxes, the before-days box and the
                // after-days box. The second is set only if the first succeeded.
                result += this.SetEnableForMeterEditBoxes(bIsControlChecked, m_EXCLUDESRBEFOREDAYSEditBox);

                if (result.IsSuccess)
                {
                    result += this.SetEnableForMeterEditBoxes(bIsControlChecked, m_EXCLUDESRAFTERDAYSEditBox);
                }
            }
            else if (sControlId.EndsWith(m_EXCLUDEMETERSLASTREADINGCheckBox))
            {
                result += this.SetEnableForMeterEditBoxes(bIsControlChecked, m_EXPORTLASTREADINGDAYSAGOEditBox);
            }

            return result;
        }
        #endregion

        #region "Folder Path Search"
        public Result OnClickExportDirectoryPath()
        {
            Result result = Result.Success;

            // The current text of the directory box is passed to the search applet as its starting
            // value. OnCloseExportDirectoryPath receives the pick.
            result += this.CallChildApplet(m_EXPORTDIRECTORYSEARCHMoniker, this.OnCloseExportDirectoryPath, 
                                                                            new object[] {this.GetControlValueContaining("ebExportDirectoryPath")});

            return result;
        }

        public Result OnCloseExportDirectoryPath(params object[] p_objFileInfo)
        {
            Result result = Result.Success;

            // A null or empty return, such as a cancelled search, leaves the box unchanged.
            // Otherwise the first element becomes the new path.
            if (p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault)
            {
                result += this.SetControlValueContaining("ebExportDirectoryPath", Converter.CastToString(p_objFileInfo[0]));
            }

            return result;
        }
        #endregion

        #region "Setup Export Options"
        /// <summary>
        /// Checks the input for special characters
        /// </summary>
        /// <param name="p_sToCheck">User input</param>
        /// <param name="p_bHasSpecialCharacter">True if the data has special characters</param>
        /// <returns>The result of the operation</returns>
        private Result CheckSpecialCharacters(string p_sToCheck, out bool p_bHasSpecialCharacter)
        {
            // The flag starts false, so it stays false when the pattern cannot be used.
            Result result = Result.Success;
            p_bHasSpecialCharacter = NullDefault.BoolDefault;

            // Initialize RegEx object that matches any character that is not alphanumeric
            Regex objRegEx = new Regex("[^a-zA-Z0-9]");

            if (objRegEx != null)
            {
                // Evaluate the characters if it is alphanumeric
                p_bHasSpecialCharacter = objRegEx.IsMatch(p_sToCheck);
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                     "AlphaNumericPattern is NULL in IsAlphaNumeric()");
            }

            return result;
        }

        
        /// <summary>
        /// Render the dropdowns
        /// </summary>
        private Result PopulateControl( string p_sDropDownType, Hashtable p_htDropDownItems, IReadingExportSetup p_objReadingExportSetup)
        {
            Result result = Result.Success;
            // The control is found by its undecorated id. When it is missing, the Result is
            // replaced by a NOTFOUNDControl error rather than added to.
            DropDownBox ddDropDown = this.FindControl(p_sDropDownType) as DropDownBox;

            if (ddDropDown != null)
            {
                // With no items, nothing is added and no selection is made. The dropdown is left
                // as it was.
                if (p_htDropDownItems.Count > 0)
                {
                    IDictionaryEnumerator idictEnumerator = p_htDropDownItems.GetEnumerator();

                    // Hashtable enumeration order is not defined, so the items may appear in any
                    // order. Each entry's key and value become the two texts of the item.
                    while (idictEnumerator.MoveNext())
                    {
                        ddDropDown.AddItem(new DropDownItem(Converter.CastToString(idictEnumerator.Key),
                            Converter.CastToString(idictEnumerator.Value), ""));
                    }

                    // The selection comes from the component, keyed by which dropdown is being
                    // filled. For any other id, items are added but nothing is selected.
                    if (p_sDropDownType == m_EXPORTFILETEMPLATEDropDown)
                    {
                        ddDropDown.SelectedValue = p_objReadingExportSetup.ExportTemplateFile;
                    }
                    else if (p_sDropDownType == m_SORTBYCOLUMNSDropDown)
                    {
                        ddDropDown.SelectedValue = p_objReadingExportSetup.SortByColumns;
                    }
                }
            }
            else
            {
                result = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                    "Control " + p_sDropDownType + " NOT FOUND in PopulateControl().");
            }

            return result;
        }

        private Result PopulateExportOptions(IReadingExportSetup p_objReadingExportSetup)
        {
            Result result = Result.Success;

            // Filled by reference from GetConfigItems, and then reused for the second node.
            Hashtable htConfigSetup = null;

            // Get configurable objects
            result += p_objReadingExportSetup.GetConfigItems(m_NODESORTBYCOLUMNS, ref htConfigSetup);

            if (result.IsSuccess)
            {
                result += this.PopulateControl(m_SORTBYCOLUMNSDropDown, htConfigSetup, p_objReadingExportSetup);
            }

            if (result.IsSuccess)
            {
                // The table is emptied before the template items are read into it. Otherwise the
                // sort-by items would appear in the template dropdown too.
                htConfigSetup.Clear();

                result += p_objReadingExportSetup.GetConfigItems(m_NODETEMPLATE, ref htConfigSetup);

                if (result.IsSuccess)
                {
                    result += this.PopulateControl(m_EXPORTFILETEMPLATEDropDown, htConfigSetup, p_objReadingExportSetup);
                }
            }

            return result;
        }
        #endregion

        #region "Reading Export Setup Navigation Methods"
        /// <summary>
        /// This method retrieves the ReadingExportSetup collection and views the first set of records
        /// that belongs to the cycle reading classification
        /// </summary>
        /// <returns>The result of the operation</returns>
        private Result RenderCycleReadingExportSetupPage()
        {
            Result result = Result.Success;

            IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if (objReadingExportSetup != null)
            {
                IReadingExportSetupCollection objReadingExportSetups = this.NewComponent(m_READINGEXPORTSETUPSMoniker,
                        this.CurrentUser) as IReadingExportSetupCollection;

                if (objReadingExportSetups != null)
                {
                    // Fetches the stored setups of the meter-reading export type. The first of
                    // them is taken as the one this screen edits.
                    result += objReadingExportSetups.GetReadingExportSetup(ExportType.MeterReading);
                    
                    if (result.IsSuccess && objReadingExportSetups.Count > 0)
                    {
                        if (objReadingExportSetup != null)
                        {
                            // Copies the stored values into the registered component rather than
                            // replacing it in CompList. Later handlers and the save work on the
                            // loaded key and settings.
                            result += objReadingExportSetup.CopyFrom((objReadingExportSetups[0]), true, false, false, false);

                            if (result.IsSuccess)
                            {
                                // The options tab is shown only after a successful copy.
                                result += this.SwapView("uccMain", m_ASCXEXPORTOPTIONS);
                            }
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                "ReadingExportSetup is NULL in RenderCycleReadingExportSetupPage()");
                        }
                    }
                    else
                    {
                        // No stored setup exists, so the component keeps its unset key and gets
                        // defaults. That later sends DefaultSaveRule down the create branch.
                        result += this.SetReadingExportSetupDefaults(objReadingExportSetup);

                        if (result.IsSuccess)
                        {
                            result += this.SwapView("uccMain", m_ASCXEXPORTOPTIONS);
                        }

                        if (result.IsSuccess)
                        {
                            // Only this branch fills the dropdowns before InitialLoad's
                            // ShowExportOption call.
                            result += this.PopulateExportOptions(objReadingExportSetup);
                        }
                    }
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                        "ReadingExportSetups is NULL in RenderCycleReadingExportSetupPage()");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                    "ReadingExportSetup is NULL in RenderCycleReadingExportSetupPage()");
            }

            return result;
        }

        private Result SetReadingExportSetupDefaults(IReadingExportSetup p_objReadingExportSetup)
        {
            Result result = Result.Success;

            // Every option flag starts on, and each exclusion window starts at 21 days. For
            // example, a new setup's before-days and after-days boxes both show 21, and both are
            // enabled.
            p_objReadingExportSetup.IsDeletePreviousFileVersion= true;
            p_objReadingExportSetup.IsConcatRoutesToOneFile= true;
            p_objReadingExportSetup.IsAllowOutstandingRoutes = true;
            p_objReadingExportSetup.IsExcludeBilled = true;
            p_objReadingExportSetup.IsExcludeServiceRequest = true;
            p_objReadingExportSetup.IsExcludeLastReadMeters = true;
            p_objReadingExportSetup.ExcludeServiceRequestAfterDays = 21;
            p_objReadingExportSetup.ExcludeServiceRequestBeforeDays = 21;
            p_objReadingExportSetup.ExcludeLastReadBeforeDays = 21;
            p_objReadingExportSetup.ExcludeBilledBeforeDays = 21;

            return result;
        }
        #endregion

        #region "Reading Export Setup View Set/Navigation Methods"
        /// <summary>
        /// Enables or disables the EditBox controls according to the exclusion settings
        /// </summary>
        /// <param name="p_objReadingExportSetup">This will contain the values for EditBox</param>
        /// <returns>The result of the operation</returns>
        private Result DisableMeterEditBoxes(IReadingExportSetup p_objReadingExportSetup)
        {
            // Despite its name, it enables or disables each day-count box by the matching flag. A
            // true flag enables the box.
            Result result = Result.Success;

            //Meter meter bill cycle days
            result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXCLUDEBILLEDDAYSEditBox),
                                           "enabled", p_objReadingExportSetup.IsExcludeBilled));

            //Meter Service request extract days
            if (result.IsSuccess)
            {
                // Both service-request boxes follow the single IsExcludeServiceRequest flag.
                result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXCLUDESRBEFOREDAYSEditBox),
                                               "enabled", p_objReadingExportSetup.IsExcludeServiceRequest));
            }

            if (result.IsSuccess)
            {
                result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXCLUDESRAFTERDAYSEditBox),
                                               "enabled", p_objReadingExportSetup.IsExcludeServiceRequest));
            }

            //Previous reading extract days
            if (result.IsSuccess)
            {
                result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPORTLASTREADINGDAYSAGOEditBox),
                                               "enabled", p_objReadingExportSetup.IsExcludeLastReadMeters));
            }

            return result;
        }

        private Result SetEnableForMeterEditBoxes(bool p_bIsChecked, string p_sControlID)
        {
            Result result = Result.Success;

            // Unchecking also resets the box to NullDefault.IntDefault, so a hidden number is not
            // posted back. Checking leaves the current value alone.
            if (!p_bIsChecked)
            {
                result = this.SetControlValueContaining(p_sControlID, NullDefault.IntDefault);
            }

            if (result.IsSuccess)
            {
                // The enabled and Required attributes both follow the checkbox. A checked
                // exclusion therefore needs a day count, and an unchecked one does not.
                result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(p_sControlID),
                    "enabled", p_bIsChecked));
            }

            if (result.IsSuccess)
            {
                result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(p_sControlID), "Required", p_bIsChecked));
            }

            return result;
        }

        /// <summary>
        /// Zeroes the component's day counts that belong to the given edit box. The service-request
        /// before-days id clears both service-request values. Ids not listed change nothing.
        /// </summary>
        private Result NullifyMeterEditBoxes(string p_sControlID)
        {
            Result result = Result.Success;

            IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if (objReadingExportSetup != null)
            {
                switch (p_sControlID)
                {
                    case m_EXCLUDEBILLEDDAYSEditBox:
                        objReadingExportSetup.ExcludeBilledBeforeDays = 0;
                        break;
                    case m_EXCLUDESRBEFOREDAYSEditBox:
                        objReadingExportSetup.ExcludeServiceRequestBeforeDays = 0;
                        objReadingExportSetup.ExcludeServiceRequestAfterDays = 0;
                        break;
                    case m_EXPORTLASTREADINGDAYSAGOEditBox:
                        objReadingExportSetup.ExcludeLastReadBeforeDays = 0;
                        break;
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                    "ReadingExportSetups is NULL in NullifyMeterEditBoxes()");
            }

            return result;
        }
        #endregion

        #region " Validation Methods"
        /// <summary>
        /// Display's error message and assign's validation error to the specified EditBox.
        /// </summary>
        private Result ShowErrorMessage(string p_sErrorMessage, string p_sControlName)
        {
            // Puts the message on the decorated control. It also adds a VALIDATIONFailed Result
            // carrying the same text.
            Result result = Result.Success;

            // Assign error message to control.
            result += this.Page.AddCommand(new CmdSetValidationMsg(this.GetDecoratedName(p_sControlName), p_sErrorMessage));

            // Return validation error.
            result += new Result(this, AppletResultCodes.VALIDATIONFailed, ResultSeverity.Error, p_sErrorMessage);

            // When the combined Result carries the VALIDATIONFailed code, it is replaced by
            // Success. The caller then sees only the on-control message.
            if (result.Code == AppletResultCodes.VALIDATIONFailed)
            {
                result = Result.Success;
            }

            return result;
        }

        /// <summary>
        /// Check the values of SenderCode and ReceiverCode for special characters before saving the data
        /// </summary>
        /// <param name="p_objReadingExportSetup">ReadingExportSetup base data object</param>
        /// <param name="p_bHasSpecialCharacter">Boolean variable to determine if there are special characters</param>
        private Result ValidateSpecialCharacters( IReadingExportSetup p_objReadingExportSetup, out bool p_bHasSpecialCharacter)
        {
            Result result = Result.Success;

            p_bHasSpecialCharacter = NullDefault.BoolDefault;
            bool bHasSpecialCharacter = NullDefault.BoolDefault;
            bool bSenderHasSpecialCharacter = NullDefault.BoolDefault;

            // The sender code is checked first, and the receiver only while the result is still
            // successful.
            result += this.CheckSpecialCharacters(p_objReadingExportSetup.SenderCode, out bHasSpecialCharacter);

            if (result.IsSuccess)
            {
                // If the SenderCode contains special characters
                if (bHasSpecialCharacter)
                {
                    // The Result is replaced, not added to. The message is attached to the sender
                    // box instead of shown in a box.
                    result = this.DisplayMessage("INVALIDSenderCode", NullDefault.StringDefault, 
                        NullDefault.StringDefault, NullDefault.StringDefault, m_SENDERCODEEditBox); 
                }
            }

            // Kept because the receiver check below overwrites bHasSpecialCharacter.
            bSenderHasSpecialCharacter = bHasSpecialCharacter;

            if (result.IsSuccess)
            {
                result += this.CheckSpecialCharacters(p_objReadingExportSetup.ReceiverCode, out bHasSpecialCharacter);

                if (result.IsSuccess)
                {
                    // If the ReceiverCode contains special characters
                    if (bHasSpecialCharacter)
                    {
                        // As for the sender, the message goes onto the receiver box and replaces
                        // the Result.
                        result = this.DisplayMessage("INVALIDReceiverCode", NullDefault.StringDefault,
                            NullDefault.StringDefault, NullDefault.StringDefault, m_RECEIVERCODEEditBox);
                    }
                }
            }

            if (result.IsSuccess)
            {
                // The out flag is set only on success and is true if either code failed. For
                // example, a clean sender with receiver "R#1" gives true.
                p_bHasSpecialCharacter = bSenderHasSpecialCharacter || bHasSpecialCharacter;
            }

            return result;
        }

        private Result ValidateNumberOfPriorDays()
        {
            Result result = Result.Success;

            // Gets the value entered in the EditBox
            int iNumberOfPriorDays = Converter.CastToInt(GetControlValueContaining(m_PRIORNUMBEROFDAYSEditBox));

            // Calculate the export startdate and export end date to get users selected date
            DateTime dtExportStartDate = DateTime.Today.AddDays(iNumberOfPriorDays);
            DateTime dtMaxAllowedExportEndDate = NullDefault.DateTimeDefault;
            // The latest allowed date is one year on from yesterday.
            dtMaxAllowedExportEndDate = (DateTime.Today.AddDays(-1)).AddYears(1);

            // Checks if the meter readings entered covers 1 year range ONLY
            if (dtExportStartDate > dtMaxAllowedExportEndDate)
            {
                result += this.DisplayMessage("INVALIDPriorDays", NullDefault.StringDefault, NullDefault.StringDefault, 
                            NullDefault.StringDefault, m_PRIORNUMBEROFDAYSEditBox);
                // The message is shown on the box, and an error Result is added as well.
                // DefaultSaveRule stops on this Result before any save.
                result += new Result(this, AppletResultCodes.VALIDATIONFailed, ResultSeverity.Error, "The prior number of days is past a year.");
            }

            return result;
        }

        private Result DisplayMessage(string p_sMsgID, string p_sTitle, string p_sDelegateName, string p_sAppend, string p_sControlId)
        {
            Result result = Result.Success;

            // Starts as the message id. The text loaded from local strings for that id then
            // replaces it.
            string sMessageText = p_sMsgID;

            // The load result is assigned, not added, so it becomes the starting result.
            result = Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sMessageText, this, p_sMsgID);

            // A non-default append value is put in front of the message, followed by a space.
            if (!p_sAppend.Equals(NullDefault.StringDefault))
            {
                sMessageText = p_sAppend + " " + sMessageText;
            }

            // A non-default delegate name shows nothing in this overload. With the default name,
            // the message opens a message box when no control id is given. With a control id, it
            // becomes that control's validation message.
            if (p_sDelegateName.Equals(NullDefault.StringDefault))
            {
                if (p_sControlId.Equals(NullDefault.StringDefault))
                {
                    result += VisualApplet.OpenMessageBox(p_sTitle, sMessageText, this.Page);                
                }
                else
                {
                    result += this.Page.AddCommand(new CmdSetValidationMsg(this.GetDecoratedName(p_sControlId), sMessageText));
                }
            }

            return result;
        }

        /// <summary>
        /// Overload for whole-screen messages. The delegate name picks either a plain message box
        /// or a Yes/No box. Any other delegate name shows nothing.
        /// </summary>
        private Result DisplayMessage(string p_sMsgID, string p_sTitle, string p_sDelegateName)
        {
            Result result = Result.Success;

            string sMessageText = NullDefault.StringDefault;
            result += Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sMessageText, this, p_sMsgID);

            if (p_sDelegateName.Equals(NullDefault.StringDefault))
            {
                result += VisualApplet.OpenMessageBox(p_sTitle, sMessageText, this.Page);
            }
            else if (p_sDelegateName.Equals("OnConfirmDisassociateUserExceptionCode"))
            {
                // The Yes/No box calls OnConfirmDisassociateUserExceptionCode with the button
                // chosen.
                result += this.OpenMessageBox(sMessageText, CmdShowMessageBox.MessageBoxType.Question,
                              new EventDelegate(this.OnConfirmDisassociateUserExceptionCode), CmdShowMessageBox.MessageBoxButton.YesNo);
            }

            return result;
        }
        #endregion

        #region "Exception Tab Methods"
        /// <summary>
        /// This method obtains the value of the state value
        /// </summary>
        /// <param name="p_sStateValue">State Value name</param>
        /// <returns>Session Value</returns>
        private int GetCurrentIntStateValue(string p_sStateValue)
        {
            // A missing state value yields 0, which the confirm handler treats as lost state.
            object objStateValue = GetStateValue(p_sStateValue);
            if (objStateValue != null)
            {
                return Converter.CastToInt(objStateValue);
            }

            return 0;
        }

        #region "Delete/Update Methods"
        /// <summary>
        /// Deletes the batch process exception selected in the grid
        /// </summary>
        public Result OnDeleteBatchProcessException()
        {
            Result result = Result.Success;

            // The grid's state carries the rows removed on the client.
            object objBillTypeExceptionGrid = GetControlValueContaining(m_CYCLEREADINGEXPORTEXCEPTIONSGrid);
            if (objBillTypeExceptionGrid != null)
            {
                GridState objGridState = (GridState)objBillTypeExceptionGrid;
                // Only the first deleted key is handled, so at least one deleted key is expected.
                string sBatchProcessExceptionKey = Converter.CastToString(objGridState.DeletedKeys[0]);

                IUserExceptionCollection objUserExceptions = this.NewComponent(m_USEREXCEPTIONSMoniker, this.CurrentUser) as IUserExceptionCollection;

                if (objUserExceptions != null)
                {
                    // The collection is loaded for this exception, to learn whether any user
                    // exceptions depend on it.
                    objUserExceptions.BatchProcessException = Converter.CastToInt(sBatchProcessExceptionKey);
                    result += objUserExceptions.Load();

                    if (result.IsSuccess)
                    {
                        // If user exceptions still point at it, deletion is refused. The grid is
                        // refreshed so the removed row reappears.
                        if (objUserExceptions.Count > 0)
                        {
                            result += this.DisplayMessage("LINKToUserException", m_SCREENTITLE, NullDefault.StringDefault);

                            if (result.IsSuccess)
                            {
                                //Refresh the grid.
                                result += this.RefreshExceptionGrid();
                            }
                        }
                        else
                        {
                            // The key is kept in state because the confirmation arrives in a later
                            // request through OnConfirmDisassociateUserExceptionCode.
                            this.SaveStateValue(m_SVBATCHPROCESSEXCEPTIONKEY, sBatchProcessExceptionKey);

                            result += this.DisplayMessage("DISASSOCIATEUserExceptionCodeToExportType", m_SCREENTITLE, "OnConfirmDisassociateUserExceptionCode");
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, "Load failed on UserExceptionCollection object in OnDeleteBatchProcessException()");
                    }
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "UserExceptionCollection object is null in OnDeleteBatchProcessException()");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error, "BillTypeExceptionGrid is null in OnDeleteBatchProcessException()");
            }

            return result;
        }

        public Result OnConfirmDisassociateUserExceptionCode(params Object[] p_objInput)
        {
            Result result = Result.Success;

            if (p_objInput != null && p_objInput.Length > 0)
            {
                // Only a "Yes" answer deletes. Any other answer skips to the grid refresh, which
                // restores the row.
                if (Converter.CastToString(p_objInput[0]).Equals("Yes"))
                {
                    IBatchProcessException objBatchProcessException = this.NewComponent(m_BATCHPROCESSEXCEPTIONMoniker, this.CurrentUser)
                                                                                        as IBatchProcessException;

                    if (objBatchProcessException != null)
                    {
                        int iException = this.GetCurrentIntStateValue(m_SVBATCHPROCESSEXCEPTIONKEY);

                        // The key saved by OnDeleteBatchProcessException is required. A value of
                        // NullDefault.IntDefault or less means state was lost, and an error is
                        // raised instead.
                        if (iException > NullDefault.IntDefault)
                        {
                            objBatchProcessException.BatchProcessExceptionKey = iException;

                            // Loaded by key first, and deleted only if the load succeeds.
                            result += objBatchProcessException.LoadByKey();

                            if (result.IsSuccess)
                            {
                                result += objBatchProcessException.DeleteBatchProcessException();
                            }
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error,
                                "Session state has been lost in OnConfirmDisassociateLineItemSetup().");
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "BatchProcessException  object is null in  OnConfirmDisassociateUserExceptionCode().");
                    }
                }

                // Runs for every non-empty answer, so the grid matches storage whether or not a
                // row was deleted.
                result += this.RefreshExceptionGrid();
            }

            return result;
        }
        #endregion

        #region "LoadBatchProcessExceptionCollection Method"
        private Result RefreshExceptionGrid()
        {
            Result result = Result.Success;

            // The grid is redrawn only after the shared collection has reloaded. A failed load
            // adds a FAILEDOperation error and leaves the grid untouched.
            result += this.LoadBatchProcessExceptionCollection();

            if (result.IsSuccess)
            {

                object objBillTypeExceptionGrid = GetControlValueContaining(m_CYCLEREADINGEXPORTEXCEPTIONSGrid);

                if (objBillTypeExceptionGrid != null)
                {
                    GridState objGridState = (GridState)objBillTypeExceptionGrid;

                    // Asks the grid to refresh from the reloaded data.
                    result += objGridState.Refresh(true);
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error,
                                    "BillTypeExceptionGrid is null in RefreshExceptionGrid()");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Load Failed on BatchProcessExceptionCollection object in RefreshExceptionGrid()");
            }

            return result;
        }

        private Result LoadBatchProcessExceptionCollection()
        {
            Result result = Result.Success;

            IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;


            // The same collection instance registered in SetDefaultValues. The grid and
            // OnAddUserExceptionCode read it.
            IBatchProcessExceptionCollection objBatchProcessExceptions = this.CompList.GetByID(m_BATCHPROCESSEXCEPTIONS) as IBatchProcessExceptionCollection;

            if (objBatchProcessExceptions != null)
            {
                // A general Load runs first whenever the collection exists, before the setup is
                // checked.
                result += objBatchProcessExceptions.Load();
            }

            if (objReadingExportSetup != null && objBatchProcessExceptions != null)
            {
                // Exceptions are loaded for the setup's key only when the setup has a key. A setup
                // not yet saved keeps just the general load.
                if (objReadingExportSetup.ReadingExportSetupKey != NullDefault.IntDefault)
                {
                    result += objBatchProcessExceptions.LoadBillTypeExceptions(objReadingExportSetup.ReadingExportSetupKey);
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                "BIllType or BatchProcessExceptionCollection  object is null in complist in LoadBatchProcessExceptionCollection().");
            }

            return result;
        }
        #endregion

        #region "OnChange,RowSelected methods"
        public Result OnChangeBatchProcessException()
        {
            Result result = Result.Success;

            object objBillTypeExceptionGrid = GetControlValueContaining(m_CYCLEREADINGEXPORTEXCEPTIONSGrid);                        

            if (objBillTypeExceptionGrid != null)
            {
                GridState objGridState = (GridState)objBillTypeExceptionGrid;

                // Only the first updated row is applied. With no updated rows, the method goes
                // straight to the refresh.
                if (objGridState.UpdatedRows.Count > 0)
                {
                    string sSeverityLevel = Converter.CastToString(objGridState.UpdatedRows[0].Cells["gcProceedTo"].Value);
                    // The proceed-to cell holds an enum name. Enum.Parse throws ArgumentException
                    // for a name that does not match UserExceptionSeverityLevel.
                    UserExceptionSeverityLevel eSeverityLevel = (UserExceptionSeverityLevel)Enum.Parse(typeof(UserExceptionSeverityLevel), sSeverityLevel);

                    // None is refused with a message. The refresh below then restores the stored
                    // level in the grid.
                    if (eSeverityLevel == UserExceptionSeverityLevel.None)
                    {
                        result += this.DisplayMessage("INVALIDSeverityLevel", m_SCREENTITLE, NullDefault.StringDefault);
                    }
                    else
                    {
                        int iBatchProcessExceptionKey = Converter.CastToInt(objGridState.UpdatedRows[0].Cells["gcBatchProcessExceptionKey"].Value);

                        IBatchProcessException objBatchProcessException = this.NewComponent(m_BATCHPROCESSEXCEPTIONMoniker, this.CurrentUser)
                                                                            as IBatchProcessException;

                        if (objBatchProcessException != null)
                        {
                            objBatchProcessException.BatchProcessExceptionKey = iBatchProcessExceptionKey;
                            result += objBatchProcessException.LoadByKey();

                            if (result.IsSuccess)
                            {
                                // The stored exception is loaded by key, given the new level and
                                // saved. Its other fields keep their stored values.
                                objBatchProcessException.SeverityLevel = eSeverityLevel;
                                result += objBatchProcessException.UpdateBatchProcessException();
                            }
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "BatchProcessException  object is null in  OnChangeBatchProcessException().");
                        }
                    }
                }

                // The grid is refreshed after both a refused change and an applied one.
                result += this.RefreshExceptionGrid();
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error, "BillTypeExceptionGrid  not found in OnChangeBatchProcessException()");
            }

            return result;
        }
        #endregion

        #region "OnAdd/OnClose methods"
        public Result OnAddUserExceptionCode()
        {
            Result result = Result.Success;

            IBatchProcessExceptionCollection objBatchProcessExceptions = this.CompList.GetByID(m_BATCHPROCESSEXCEPTIONS)
                                                                                        as IBatchProcessExceptionCollection;

            // Fill arraylist with UserExceptionCodes currently associated with this
            // Exception Type / Bill Type
            ArrayList arrUserExceptionCodeKeysExcluded = new ArrayList();
            // Gathers the user exception code keys already linked in the shared collection. The
            // search popup receives them as the list to leave out.
            foreach (IBatchProcessException objBatchProcessException in objBatchProcessExceptions)
            {
                // Add the UserExceptionCode as indexes in the ArrayList
                arrUserExceptionCodeKeysExcluded.Add(objBatchProcessException.
                    UserExceptionCode.UserExceptionCodeKey);
            }

            // The popup's selection comes back to OnClosedUserExceptionCode.
            result += this.CallChildApplet("Welririx.Core.BatchProcessing.UserExceptionCodeSearchPopUpApplet",
                                                             this.OnClosedUserExceptionCode, arrUserExceptionCodeKeysExcluded);

            return result;
        }

        public Result OnClosedUserExceptionCode(params object[] p_objUserExceptions)
        {
            Result result = Result.Success;

            // Acts only when the popup returns a GridState as its first argument. A cancelled
            // search returns without changes.
            if (p_objUserExceptions != null && p_objUserExceptions.Length > 0 && p_objUserExceptions[0] is GridState)
            {
                GridState objGridState = (GridState)p_objUserExceptions[0];


                IReadingExportSetup objReadingExportSetup = this.CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

                // A fresh collection, so only the newly picked codes are batched for saving.
                IBatchProcessExceptionCollection objBatchProcessExceptions = this.NewComponent(m_BATCHPROCESSEXCEPTIONSMoniker, this.CurrentUser)
                                                                                                    as IBatchProcessExceptionCollection;

                if (objBatchProcessExceptions != null)
                {
                    for (int i = 0; i < objGridState.SelectedRows.Count; i++)
                    {
                        IBatchProcessException objMeterException = this.NewComponent(m_BATCHPROCESSEXCEPTIONMoniker,
                                                                                    this.CurrentUser) as IBatchProcessException;

                        if (objMeterException != null)
                        {
                            // Each selected row gives one new exception, linked to the code key in
                            // that row.
                            objMeterException.UserExceptionCode.UserExceptionCodeKey = Converter.CastToInt(
                                     objGridState.SelectedRows[i].Cells["UserExceptionCode.UserExceptionCodeKey"].Value);

                            // The new exception is tied to the current setup's key through Process
                            // and starts at the Query severity level. The level can be changed
                            // later in the grid through OnChangeBatchProcessException.
                            objMeterException.Process = objReadingExportSetup.ReadingExportSetupKey;
                            objMeterException.SeverityLevel = UserExceptionSeverityLevel.Query;

                            result += objBatchProcessExceptions.Add(objMeterException);
                        }

                        // The first failed Add stops the loop, and nothing is saved.
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }

                    // All added exceptions are saved in one call, and only if at least one was
                    // added.
                    if (result.IsSuccess && objBatchProcessExceptions.Count > 0)
                    {
                        result += objBatchProcessExceptions.AddBatchProcessExceptions();
                    }
                    
                    // A failure anywhere in the adding or saving adds one more error naming this
                    // handler.
                    if (!result.IsSuccess)
                    {
                        result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, 
                                              "Unable to save the selected UserExceptionCode for BillType in OnClosedUserExceptionCode()");
                    }

                    // Refresh the Grid
                    result += this.RefreshExceptionGrid();
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                       "BatchProcessExceptionCollection, BatchProcessException or BillType  object is null in  OnClosedUserExceptionCode().");
                }
            }

            return result;
        }
        #endregion
        #endregion
    }
}
