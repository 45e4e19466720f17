using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Common.FailurePreprocessor;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Forms;
using Transaction = Autodesk.Revit.DB.Transaction;
using EvtaRia;
using System.Windows;
using DOT_Tool_Utils;
using DOT_Tool_Utils.CommonData;

namespace DOT_Tool.Handler
{
    /// <summary>
    /// Used for auto parameter External Event Handling
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class EventHandlerWithAuto :
    ExternalEvent_AutoProxiParam<ElementAdditionEvent>
    {
        public EventHandlerWithAuto()
        {
        }

        /// <summary>
        /// All queued elements are mapped inside one transaction. The queue is emptied after the
        /// run whether it succeeds or throws.
        /// </summary>
        public override void Execute(UIApplication uiApp, ElementAdditionEvent args)
        {
            // The document comes from CommonDataObj.uiApp, not the uiApp argument. The helpers
            // below read it through the doc field.
            doc = CommonDataObj.uiApp.ActiveUIDocument.Document;
            // No transaction is opened when the queue is null or empty.
            if (ElementAdditionEvent.newElements != null && ElementAdditionEvent.newElements.Any())
            {
                try
                {
                    using (Transaction t = new Transaction(doc, "mapping"))
                    {
                        t.Start("Start");

                        FailureHandlingOptions failOptions = t.GetFailureHandlingOptions();
                        //setting up the FailurePreproccessor error.
                        // definetly using the Fail Preproccessor indicates the internal process error or for future Genreated errors which is the minimum error score one.
                        failOptions
                          .SetFailuresPreprocessor(new FailurePreproccessor());


                        foreach (var newElement in ElementAdditionEvent.newElements)
                        {
                            if (newElement.autoSelection == AutoSelection.AutoProximity)
                            {
                                // For grid sources, the value carried on the entry is written
                                // instead of parameters read from a source element.
                                if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
                                {
                                    // srcParamValueGrid is a field shared across entries. It must
                                    // be set before setAutoProximityGrids, which reads it.
                                    srcParamValueGrid = newElement.sourceParamValue;
                                    setAutoProximityGrids(newElement.destionationElement, doc);
                                }
                                else
                                {
                                    SetAutoProximity(doc, newElement.destionationElement, newElement.sourceElement);
                                }
                                // gridmap is cleared after every auto-proximity entry, whether or
                                // not the source is a grid.
                                UICommonData.gridmap.Clear();
                            }
                            else if (newElement.autoSelection == AutoSelection.AutoSet)
                            {

                                AutoParameter(newElement.destionationElement);

                          
                            }
                            else if (newElement.autoSelection == AutoSelection.None)
                            {
                                // Entries marked None are left unchanged.
                                continue;
                            }
                        }
                     

                        // The queue is cleared before Commit. If anything throws first, the catch
                        // clears it as well.
                        ElementAdditionEvent.newElements.Clear();

                        // Set ClearAfterRollback to TRUE.
                        failOptions
                          .SetClearAfterRollback(true);

                        // commiting the failOptions inside the transaction
                        t.SetFailureHandlingOptions(failOptions);
                        // All entries commit together. An exception escaping any entry rolls back
                        // the whole batch. Errors caught inside setAutoProximityGrids do not roll
                        // it back.
                        t.Commit();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter_Error.LogWriter?.Invoke(ex, MethodBase.GetCurrentMethod().DeclaringType.FullName, CommonDataObj.GetErrorLogDirectory());
                    ElementAdditionEvent.newElements.Clear();
                }
            }
        }

        /// <summary>
        /// used to set auto set parameters 
        /// </summary>
        /// <param name="ele"></param>
        public void AutoParameter(Element ele)
        {
            Element typeElement = doc.GetElement(ele.GetTypeId());
            if (UICommonData.auto_SetParameterSetterMapping.ValidationCbx_Checked)
            {

                if (UICommonData.IsValidationSuccess(ele, typeElement, UICommonData.auto_SetParameterSetterMapping.ValidationParam, UICommonData.auto_SetParameterSetterMapping.ParamValue))
                {
                    SetParameterMapping(ele, typeElement);
                }
            }
            else
            {
                SetParameterMapping(ele, typeElement);

            }
        }

        /// <summary>
        /// called to set all 8 parameters mapping
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="typeElement"></param>
        public void SetParameterMapping(Element ele, Element typeElement)
        {

            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam1, UICommonData.auto_SetParameterSetterMapping.SrcParam1, ele, typeElement);
            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam2, UICommonData.auto_SetParameterSetterMapping.SrcParam2, ele, typeElement);
            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam3, UICommonData.auto_SetParameterSetterMapping.SrcParam3, ele, typeElement);
            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam4, UICommonData.auto_SetParameterSetterMapping.SrcParam4, ele, typeElement);

            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam5, UICommonData.auto_SetParameterSetterMapping.SrcParam5, ele, typeElement);
            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam6, UICommonData.auto_SetParameterSetterMapping.SrcParam6, ele, typeElement);

            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam7, UICommonData.auto_SetParameterSetterMapping.SrcParam7, ele, typeElement);
            UICommonData.CheckAndSetParameter(UICommonData.auto_SetParameterSetterMapping.DesParam8, UICommonData.auto_SetParameterSetterMapping.SrcParam8, ele, typeElement);

        }

        /// <summary>
        /// used to set all 8 parameters mapping
        /// </summary>
        /// <param name="destionationElement"></param>
        /// <param name="sourceElement"></param>
        public void SetAutoProximity(Document doc, Element destionationElement, Element sourceElement)
        {
            Element typeElement = doc.GetElement(destionationElement.GetTypeId());
            // All eight fields are cleared first so a value from the previous element is never
            // reused.
            linkEleParam1 = linkEleParam2 = linkEleParam3 = linkEleParam4 = linkEleParam5 = linkEleParam6 = linkEleParam7 = linkEleParam8 = null;

            // A single space marks an unused slot. Its field stays null, and that destination is
            // skipped when writing.
            if (UICommonData.auto_ProximityParameterMapper.SrcParam1 != " ")
                linkEleParam1 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam1).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam2 != " ")
                linkEleParam2 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam2).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam3 != " ")
                linkEleParam3 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam3).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam4 != " ")
                linkEleParam4 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam4).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam5 != " ")
                linkEleParam5 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam5).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam6 != " ")
                linkEleParam6 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam6).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam7 != " ")
                linkEleParam7 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam7).FirstOrDefault();
            if (UICommonData.auto_ProximityParameterMapper.SrcParam8 != " ")
                linkEleParam8 = sourceElement.GetParameters(UICommonData.auto_ProximityParameterMapper.SrcParam8).FirstOrDefault();


            // When validation is enabled, a failing destination element keeps its values.
            if (UICommonData.auto_ProximityParameterMapper.validationCheckBox)
            {

                if (UICommonData.IsValidationSuccess(destionationElement, typeElement, UICommonData.auto_ProximityParameterMapper.ValidationParam, UICommonData.auto_ProximityParameterMapper.ParamValue))
                {
                    SetParameterAutoProximityMapping(destionationElement, typeElement);
                }
            }
            else
            {
                SetParameterAutoProximityMapping(destionationElement, typeElement);

            }
        }
        /// <summary>
        /// Errors are logged and swallowed here, so a failure on one grid entry does not stop later
        /// entries or the commit.
        /// </summary>
        public void setAutoProximityGrids(Element ele, Document doc)
        {
            try
            {
                Element typeElement = doc.GetElement(ele.GetTypeId());

                if (UICommonData.auto_ProximityParameterMapper.validationCheckBox)
                {

                    if (UICommonData.IsValidationSuccess(ele, typeElement, UICommonData.auto_ProximityParameterMapper.ValidationParam, UICommonData.auto_ProximityParameterMapper.ParamValue))
                    {
                        SetParameterGridAutoProximityMapping(ele,  typeElement);
                    }
                }
                else
                {
                    SetParameterGridAutoProximityMapping(ele, typeElement);

                }

            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, MethodBase.GetCurrentMethod().DeclaringType.FullName, CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// called to set all 8 parameters mapping
        /// </summary>
        /// <param name="element"></param>
        /// <param name="typeElement"></param>

        public void SetParameterGridAutoProximityMapping(Element element, Element typeElement)
        {
            string srcParam1 = UICommonData.auto_ProximityParameterMapper.SrcParam1;
            string srcParam2 = UICommonData.auto_ProximityParameterMapper.SrcParam2;
            string srcParam3 = UICommonData.auto_ProximityParameterMapper.SrcParam3;
            string srcParam4 = UICommonData.auto_ProximityParameterMapper.SrcParam4;
            string srcParam5 = UICommonData.auto_ProximityParameterMapper.SrcParam5;

            string srcParam6 = UICommonData.auto_ProximityParameterMapper.SrcParam6;
            string srcParam7 = UICommonData.auto_ProximityParameterMapper.SrcParam7;
            string srcParam8 = UICommonData.auto_ProximityParameterMapper.SrcParam8;


            if (srcParam1 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam1);
            if (srcParam2 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam2);
            if (srcParam3 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam3);
            if (srcParam4 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam4);
            if (srcParam5 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam5);
            if (srcParam6 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam6);
            if (srcParam7 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam7);
            if (srcParam8 != " ")
                SetDestinationGrids(element, typeElement, srcParamValueGrid, UICommonData.auto_ProximityParameterMapper.DesParam8);

        }

        public void SetDestinationGrids(Element destionationElement, Element typeElement, string srcParamValue, string destinationParamName)
        {
            // The instance parameter is preferred, then the type parameter. des_param is null when
            // neither has the name.
            Parameter des_param = destionationElement.GetParameters(destinationParamName).FirstOrDefault();
            if (des_param == null)
            {
                des_param = typeElement?.GetParameters(destinationParamName).FirstOrDefault();

            }

            setParamValueGrid(srcParamValue, des_param);

        }
        /// <summary>
        /// Returns the value written, or an empty string when param is null and nothing is set.
        /// </summary>
        public string setParamValueGrid(string srcParamValue, Parameter param)
        {
            string Parameter_value = string.Empty;
            if (param != null)
            {
                param.Set(srcParamValue);
                Parameter_value = srcParamValue;

            }
            return Parameter_value;
        }
        /// <summary>
        /// called to set all 8 parameters mapping
        /// </summary>
        /// <param name="destionationElement"></param>
        /// <param name="typeElement"></param>
        public void SetParameterAutoProximityMapping(Element destionationElement, Element typeElement)
        {

            if (linkEleParam1 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam1, UICommonData.auto_ProximityParameterMapper.DesParam1, destionationElement, typeElement);
            }
          
            if (linkEleParam2 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam2, UICommonData.auto_ProximityParameterMapper.DesParam2, destionationElement, typeElement);
            }
           
            if (linkEleParam3 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam3, UICommonData.auto_ProximityParameterMapper.DesParam3, destionationElement, typeElement);
            }
           
            if (linkEleParam4 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam4, UICommonData.auto_ProximityParameterMapper.DesParam4, destionationElement, typeElement);
            }
          
            if (linkEleParam5 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam5, UICommonData.auto_ProximityParameterMapper.DesParam5, destionationElement, typeElement);
            }
           
            if (linkEleParam6 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam6, UICommonData.auto_ProximityParameterMapper.DesParam6, destionationElement, typeElement);
            }
           
            if (linkEleParam7 != null)
            {
                UICommonData.SetDestinaionParam(linkEleParam7, UICommonData.auto_ProximityParameterMapper.DesParam7, destionationElement, typeElement);
            }
           
            if (linkEleParam8!= null)
            {
                UICommonData.SetDestinaionParam(linkEleParam8, UICommonData.auto_ProximityParameterMapper.DesParam8, destionationElement, typeElement);
            }
        
        }
    }
}
