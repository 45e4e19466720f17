/*
 * Runs the Finish step of the parameter setter workflow inside Revit's API context through an
 * external event. A form calls Raise, which stores the helper argument, button action and view
 * model in fields under a lock and raises the ExternalEvent. Revit later calls the one-argument
 * Execute, which takes the argument out and passes everything to the abstract overload.
 * ParamValueSetter_FinishEvent implements that overload: it clears overrides on the selected
 * elements in the active view, enables or disables the form's sections depending on the selection,
 * shows the main window modally, and applies the mapping when the user confirms.
 */
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static GalriDor.Common.UI_Common;
using GalriDor.Externalevent;
using GalriDor.ViewModel;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using DOT_Tool_Utils;
using DOT_Tool.UpdaterEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

using GalriDor.Common.FailurePreprocessor;
using System.Windows;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Generic handler with a single waiting slot: each Raise overwrites any unprocessed arguments,
    /// so two Raise calls before Revit runs Execute deliver only the second set.
    /// </summary>
    public abstract class ExternalEvents_ParamValueSetterFinish<TType> : IExternalEventHandler
    {
        // Object lock
        private readonly object
        _locker;

        // Waiting execution queue single instance field
        private TType
        _args;

        // ExternalEvent object used for raising this event
        private readonly ExternalEvent
        _myExEvent;
        
        /// <summary>
        /// Set by Raise and read by Execute outside the lock; unlike _args these two are not reset
        /// after use, so they keep the values of the most recent Raise.
        /// </summary>
        HelperButtonAction _buttonAction;
        ParameterSetterViewModel _parameterSetterViewModel;
       


        /// <summary>
        /// Creates the ExternalEvent bound to this handler, then the lock object; any exception
        /// goes to the error log delegate, whose null-conditional call does nothing if the delegate
        /// was never assigned, and is not rethrown.
        /// </summary>
        protected ExternalEvents_ParamValueSetterFinish()
        {
            try
            {
                _myExEvent = ExternalEvent.Create(this);
                _locker = new object();
                new LogWriter_Error();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, DOT_Tool_Utils.CommonData.CommonDataObj.ErrorLogPath, CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Execution method
        /// </summary>
        /// <param name="uiApp">UI Application</param>
        public void Execute(UIApplication uiApp)
        {
            // Revit calls this overload when the raised event is processed. The slot is read and
            // set to default in one locked step, so a concurrent Raise lands either before the
            // copy and is consumed now, or after it and waits for the next Execute.
            TType localArgs;

            // Get a local copy of args inside the lock
            lock (_locker)
            {
                localArgs = _args;
                // Clean up waiting Queue
                _args = default;
            }
            Execute(uiApp, localArgs, _buttonAction, _parameterSetterViewModel);
        }

        /// <summary>
        /// Subclass to implement
        /// </summary>
        /// <param name="app">UI Application</param>
        /// <param name="args">Command args</param>
        /// <param name="buttonAction">Helper button action</param>
        /// <param name="parameterSetterViewModel">Parameter setter view model</param>
        public abstract void Execute(UIApplication app, TType args, HelperButtonAction buttonAction, ParameterSetterViewModel parameterSetterViewModel);

        /// <summary>
        /// Method called by user form, used for executing Revit API code
        /// </summary>
        /// <param name="args">Command args</param>
        /// <param name="uiApp">UI Application</param>
        /// <param name="buttonAction">Helper button action</param>
        /// <param name="parameterSetterViewModel">Parameter setter view model</param>
        public void Raise(TType args, UIApplication uiApp, HelperButtonAction buttonAction, ParameterSetterViewModel parameterSetterViewModel)
        {
            // Enter args in waiting queue
            lock (_locker)
            {
                // All three values are written under the lock Execute uses for _args; the event is
                // raised afterwards, and Revit runs Execute later rather than inside this call.
                _args = args;
                _buttonAction = buttonAction;
                _parameterSetterViewModel = parameterSetterViewModel;
            }

            // Call Execute
            _myExEvent.Raise();
        }
        /// <summary>
        /// Name Revit uses to identify this handler; the proximity handler returns the same string.
        /// </summary>
        public string GetName()
        {
            return "CF_TTN";
        }
        public List<Element> selectedElements = new List<Element>();

    }

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ParamValueSetter_FinishEvent : ExternalEvents_ParamValueSetterFinish<ParameterSetterHelperViewModel>
    {
        /// <summary>
        /// The override transaction has its own try, so a failure there is logged and the form
        /// update and dialog below still run.
        /// </summary>
        public override void Execute(UIApplication uiApp, ParameterSetterHelperViewModel helperUI, HelperButtonAction buttonAction, ParameterSetterViewModel parameterSetterViewModel)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            bool? dlgresult = false;
            try
            {
                
                //--------------------Element get override color------------

                OverrideGraphicSettings graphicSettings = new OverrideGraphicSettings();
                // A default-constructed OverrideGraphicSettings carries no overrides, so applying
                // it to each selected element removes any override it had in the active view. The
                // failure options are attached before Commit, which is when they take effect.
                using (Transaction transaction = new Transaction(document))
                {
                    
                    transaction.Start("Mark prxoximity near elements");
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt = failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                    foreach (Element item in parameterSetterViewModel.selectedElements)
                    {
                        document.ActiveView.SetElementOverrides(item.Id, graphicSettings);
                    }
                    failOpt = failOpt.SetClearAfterRollback(true);
                    transaction.SetFailureHandlingOptions(failOpt);
                    transaction.Commit();
                }
                

                
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, DOT_Tool_Utils.CommonData.CommonDataObj.ErrorLogPath, CommonDataObj.GetErrorLogDirectory());
            }


            // The action is read from helperUI._buttonAction, not the buttonAction parameter. Any
            // other case, including Finish with zero elements, takes the else branch, which
            // disables the four sections and clears the selection. Example: with 3 elements
            // selected the label reads "3 elements are selected" in black.
            if (helperUI._buttonAction == HelperButtonAction.Finish && parameterSetterViewModel.selectedElements.Count > 0)
            {
                parameterSetterViewModel.SetElementsCount = parameterSetterViewModel.selectedElements.Count.ToString() + " elements are selected";
                parameterSetterViewModel.LblWarning_Foreground = new SolidColorBrush(Colors.Black);
                parameterSetterViewModel.DesParamBorder_Enable = true;
                parameterSetterViewModel.ChooseValidatationParamBorder_Enable = true;
                parameterSetterViewModel.AutoSyncMappingBorder_Enable = true;
                parameterSetterViewModel.ImportScrParamBorder_Enable = true;

                Dictionary<int, List<string>> dicElementCollection;
                // Parameter names come from the static _dicElementColl keyed by destination
                // element type, and only the list of its first entry is used. A present but empty
                // entry gives an empty list; an absent type leaves lstNotReadOnlyParam holding its
                // previous contents.
                if (ParameterSetterViewModel._dicElementColl.ContainsKey(parameterSetterViewModel.SelectedDestinationElementType))
                {
                    dicElementCollection = ParameterSetterViewModel._dicElementColl[parameterSetterViewModel.SelectedDestinationElementType];
                    parameterSetterViewModel.lstNotReadOnlyParam = new List<string>();
                    if (dicElementCollection.Any())
                    {
                        parameterSetterViewModel.lstNotReadOnlyParam = dicElementCollection.ElementAt(0).Value;
                    }
                }

                // The eight destination combos and the validation-parameter combo all receive the
                // same list, so they offer identical choices.
                parameterSetterViewModel.CmbDesParam1 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam2 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam3 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam4 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam5 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam6 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam7 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbDesParam8 = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);
                parameterSetterViewModel.CmbValidationParam = parameterSetterViewModel.SetComboBox(parameterSetterViewModel.lstNotReadOnlyParam);

                // With validation unchecked and both the validation parameter and its value still
                // showing "No data avaliable", the value combo is rebuilt from an empty list.
                if (!parameterSetterViewModel.ValidationCheckbox_IsChecked)
                {
                    if (parameterSetterViewModel.SelectedValidationParam == "No data avaliable")
                    {
                        if (parameterSetterViewModel.SelectedValidationParamValue == "No data avaliable")
                        {
                            
                            var lst = new List<string>();
                            
                            parameterSetterViewModel.CmbValidationParamValue = parameterSetterViewModel.SetComboBox(lst);
                            
                        }
                    }
                }
            }
            else
            {
                parameterSetterViewModel.SetElementsCount = "No elements are selected";
                parameterSetterViewModel.LblWarning_Foreground = new SolidColorBrush(Colors.Red);
                parameterSetterViewModel.DesParamBorder_Enable = false;
                parameterSetterViewModel.ChooseValidatationParamBorder_Enable = false;
                parameterSetterViewModel.AutoSyncMappingBorder_Enable = false;
                parameterSetterViewModel.ImportScrParamBorder_Enable = false;
                parameterSetterViewModel.selectedElements.Clear();
            }

            // ShowDialog blocks until the main window closes and returns a nullable bool; only an
            // explicit true runs the apply step, while false or null skip it.
            dlgresult = parameterSetterViewModel._mainWindow.ShowDialog();
            if (dlgresult == true)
            {
                // The static ParameterSetterViewModel._parameterSetterViewModel is passed here,
                // not the parameterSetterViewModel argument. With auto-set mapping on, an addition
                // updater is registered for the category id ConstantData returns for the mapped
                // destination element type, cast to BuiltInCategory.
                UICommonData.ExecuteParamValueSetterResult(document, ParameterSetterViewModel._parameterSetterViewModel, dlgresult);
                if (UICommonData.auto_SetParameterSetterMapping.AutoSetMapping_Checked)
                    new RegisterIUpdaterEvents().RegisterAdditionEvent(UICommonData.additionElement, (BuiltInCategory)ConstantData.GetCategoryId(UICommonData.auto_SetParameterSetterMapping.DestEleType));
            }

           
        }
    }
}
