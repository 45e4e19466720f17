/*
 * Defers a renumbering request from the tool's window to Revit's API context and writes each
 * element's new number into a chosen parameter. Raise stores the view model, the element data and
 * the renumber settings under a lock, then signals the Revit ExternalEvent. Revit later calls
 * Execute(UIApplication), which takes the stored values under the same lock and passes them to the
 * abstract Execute overload. The concrete subclass updates every listed element in one
 * transaction, commits it, shows a completion message and closes the main window.
 */
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Common;
using GalriDor.Common.FailurePreprocessor;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static GalriDor.Common.Subscription.SubscriptionCheck;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Holds the values from the latest Raise until Revit invokes the handler; TType is the request
    /// object passed through to the subclass.
    /// </summary>
    public abstract class RenumberLinear_ExternalEvents<TType> : IExternalEventHandler
    {
        #region Private Method

        /// <summary>
        /// Revit UI Application
        /// </summary>
        private UIApplication _uiApplication = null;

        /// <summary>
        /// Linear Element Data
        /// </summary>
        private List<LinearElementData> _linearElementData;

        /// <summary>
        /// Object for Locking
        /// </summary>
        private readonly object _lockObj;

        /// <summary>
        /// Argument Variables
        /// </summary>
        private TType _args;

        /// <summary>
        /// External Event Object
        /// </summary>
        private readonly ExternalEvent _exEvent;

        /// <summary>
        /// ViewModel for Renumber Parameter
        /// </summary>
        private RenumberParameterViewModel _renumberParameterViewModel;

        /// <summary>
        /// Subclass hook that receives exactly the values captured by the most recent Raise call.
        /// </summary>
        public abstract void Execute(UIApplication app, TType args, List<LinearElementData> linearElementData, RenumberParameterViewModel renumberParameterViewModel);

        /// <summary>
        /// Constructor
        /// </summary>
        protected RenumberLinear_ExternalEvents()
        {
            try
            {
                // If Create throws, the error is logged and both readonly fields stay null.
                _exEvent = ExternalEvent.Create(this);
                _lockObj = new object();
                new LogWriter_Error();
            }
            catch (Exception error)
            {
                LogWriter_Error.LogWriter?.Invoke(error, _logFile_ChangeParam,
                    CommonDataObj.GetErrorLogDirectory());
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the ExternalEvent
        /// </summary>
        /// <param name="uiApp"></param>
        public void Execute(UIApplication uiApp)
        {
            TType arg;

            // Uses the same lock as Raise, so the arguments are read as one consistent set even if
            // another Raise runs concurrently.
            lock (_lockObj)
            {
                arg = _args;
                // Only _args is cleared; a later run without a new Raise gets default(TType) but
                // still sees the previous element data and view model.
                _args = default;
                _uiApplication = uiApp;
            }

            // Called outside the lock so a concurrent Raise is not blocked while the transaction
            // runs.
            Execute(uiApp, arg, _linearElementData, _renumberParameterViewModel);
        }

        /// <summary>
        /// Raise the External Event
        /// </summary>
        /// <param name="args"></param>
        /// <param name="uiApp"></param>
        public void Raise(TType args, UIApplication uiApp, List<LinearElementData> linearElementData, RenumberParameterViewModel renumberParameterViewModel)
        {
            lock (_lockObj)
            {
                _args = args;
                _uiApplication = uiApp;
                _linearElementData = linearElementData;
                _renumberParameterViewModel = renumberParameterViewModel;
            }

            // Only queues the request; Revit calls Execute later, once it can accept API calls.
            _exEvent.Raise();
        }

        public string GetName() => _eventName;
        #endregion
    }

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class RenumberLinear_ExternalEvents : RenumberLinear_ExternalEvents<RenumberLinearViewModel>
    {
        public RenumberLinear_ExternalEvents()
        {
        }

        /// <summary>
        /// External Method Execute method   
        /// </summary>
        /// <param name="uiApp"></param>
        public override void Execute(UIApplication uiApp, RenumberLinearViewModel args, List<LinearElementData> linearElementData, RenumberParameterViewModel renumberParameterViewModel)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            try
            {
                using (Transaction trans = new Transaction(doc, "Linear Event"))
                {
                    // The name passed to Start replaces the one given to the constructor.
                    trans.Start("Renumbering of Linear element");

                    FailureHandlingOptions failOption = trans.GetFailureHandlingOptions();

                    // The preprocessor is set on the options object; it only takes effect when the
                    // options are applied to the transaction before Commit.
                    failOption.SetFailuresPreprocessor(new FailurePreproccessor());

                    foreach (LinearElementData elementData in linearElementData)
                    {
                        // A non-numeric id throws here, which jumps to the catch; the started
                        // transaction is then disposed without commit, so no changes are kept.
                        int id = int.Parse(elementData.elementId);
                        Element element = doc.GetElement(new ElementId(id));

                        // Get Element type element.
                        Element element_Type = element != null ? doc.GetElement(element.GetTypeId()) : null;

                        if (element != null)
                        {
                            // When validation is enabled, an element failing the selected
                            // parameter/value check is skipped and keeps its old number.
                            if (renumberParameterViewModel.ValidationCheckbox_IsChecked && !UICommonData.IsValidationSuccess(element, element_Type,
                                renumberParameterViewModel.SelectedValidationParam, renumberParameterViewModel.SelectedValidationParamValue))
                            {
                                continue;
                            }

                            // get parameter from elements.
                            Parameter param = element.GetParameters(args._destinationParam).FirstOrDefault();
                            // Check for valid parameter result.
                            if (param == null && element_Type != null)
                            {
                                // Get parameter from element type.
                                param = element_Type.GetParameters(args._destinationParam).FirstOrDefault();
                            }
                            // The parameter is looked up by name on the instance first, then on
                            // its type; if neither has it, the element is left unchanged.
                            if (param != null)
                            {
                                // Set Value of Parameter.
                                UICommonData.SetParamValue(elementData.number, param);
                            }
                        }
                    }

                    failOption.SetClearAfterRollback(true);

                    // Options must be applied before Commit, because failures are processed during
                    // Commit.
                    trans.SetFailureHandlingOptions(failOption);

                    trans.Commit();
                }

                // Dialog Box
                System.Windows.Forms.MessageBox.Show("Renumber Completed!", "Renumber Tool");
            }
            catch (Exception error)
            {
                // On any error the completion message is not shown, but the window below is still
                // closed.
                LogWriter_Error.LogWriter?.Invoke(error, _logFile_ChangeParam, CommonDataObj.GetErrorLogDirectory());
            }

            // Close Revit UI
            args._mainWindow.Close();
            CommonDataObj.GetRevitHandle();
        }
    }
}
