/*
 * Handles named customer parameter groups, the context-menu actions that reset parameters to
 * default or actual values, a modal dialog for editing one parameter, the checks run before
 * download and upload, and model-specific checks on paired offset and gain values. Customer groups
 * live in the shared customerParameterGroup dictionary, and each add or remove raises
 * CustomerGroupCollectionChanged. The dialog's view model raises a verify event that is routed to
 * TwoSpecialBufferValueTextVerify. That method picks a per-model check from the device's ProdType.
 * Each check looks up both parameters and a channel mode bit in TotalParameter, tests the
 * difference B − A against model limits, and only then runs the per-parameter checks.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Tag;
using System.Collections.Specialized;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns true as soon as one parameter in the group has an Id of the form "name-N" whose
        /// N is 44 or more, and false otherwise, including for an empty group. Every item in the
        /// group is cast to PlcParameter.
        /// </summary>
        bool IsThisGroupHasParamNoMoreThanDivideNo(PlcParameterGroup group)
        {
            var result = false;
            var list = new List<int>();
            foreach(IParameterItem param in group.Parameters)
            {
                // Splits on every '-', so "Param-45" gives ["Param", "45"] and only the text after
                // the first dash is examined.
                var pArr = ((PlcParameter)param).Id.Split(new[] { '-' });
                if (pArr.Count() > 1)
                {
                    // Bit ids such as "Param-2.0" give "2.0", which int.TryParse rejects, so bit
                    // parameters never count toward the limit.
                    if (int.TryParse(pArr[1], out int pNo))
                    {
                        list.Add(pNo);
                        // Example: "Param-44" gives 44, and 44 ≥ 44 ends the loop with true.
                        // "Param-43" keeps scanning.
                        if (pNo >= 44) // 最大參數No
                        {
                            result = true;
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Links a bit parameter to the word parameter whose Id is its own Id with the last
        /// ".suffix" removed. The bit Id must contain a '.', because Substring with a length of −1
        /// throws.
        /// </summary>
        private void SetBitParentParam(IParameterItem bitParam)
        {
            // Example: "Param-2.1" gives parent Id "Param-2". "Param-1.2.3" gives "Param-1.2",
            // because only the last dot is cut.
            var pId = bitParam.Id.Substring(0, bitParam.Id.LastIndexOf('.'));
            var parent = GetParameterById(pId, false);
            // A parent that is missing or is not a Word field leaves the bit parameter without a
            // parent, and no error is raised.
            if (parent != null && parent.FieldType == FieldType.Word)
            {
                bitParam.SetParentParameter(parent);
            }
        }

        /// <summary>
        /// 建立客戶化群組
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            ParameterCustomerGroup result = null;
            // Names are unique keys in customerParameterGroup. A repeated name creates nothing and
            // returns null instead of a group.
            if (!customerParameterGroup.ContainsKey(groupName))
            {
                // ParametersUnitLib receives the dictionary and this object and returns the new
                // group. The Add notification is raised only after it returns, so listeners see a
                // group that already exists.
                result = ParametersUnitLib.CreateCustomerGroup(groupName, this.customerParameterGroup, this);

                CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new IParameterCustomerGroup[] { result }));
            }
            else
            {
                // The duplicate-name case is reported as a compiler error in the error list under
                // the parameter-setting caption and this device's name. The compiler error list is
                // then brought into view.
                ErrorListManager.AddItem(
                    ErrorListType.Compiler,
                    ErrorListItemType.Error,
                    $"The customized name is repeated",
                    $"{UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING")}",
                    DeviceName,
                    "",
                    null, null, null);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }

            // Null here means the name was already taken. Callers must check the result before
            // using it.
            return result;
        }

        /// <summary>
        /// 移除客戶化群組
        /// </summary>
        /// <param name="groupName"></param>
        public void RemoveCustomerGroup(string groupName)
        {
            // An unknown name does nothing and raises no event, so removing twice is harmless.
            if (customerParameterGroup.ContainsKey(groupName))
            {
                var group = ParametersUnitLib.RemoveCustomerGroup(groupName, this.customerParameterGroup);
                // The Remove notification carries the group object returned by ParametersUnitLib,
                // not a lookup done by this method.
                CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new IParameterCustomerGroup[] { group }));
            }
        }

        #region 右鍵選單 按鈕
        /// <summary>
        /// 將勾選參數預設值
        /// </summary>
        public void ReplaceSelectedToDefault()
        {
            // The four context-menu actions below each pass this whole setting object to
            // ParametersUnitLib. Which parameters count as selected, and where default and actual
            // values come from, is decided there.
            ParametersUnitLib.ReplaceSelectedToDefault(this);
        }

        /// <summary>
        /// 將全部參數預設值
        /// </summary>
        public void ReplaceAllToDefault()
        {
            ParametersUnitLib.ReplaceAllToDefault(this);
        }

        /// <summary>
        /// 將勾選參數等於實際值
        /// </summary>
        public void ReplaceSelectedToActual()
        {
            ParametersUnitLib.ReplaceSelectedToActual(this);
        }

        /// <summary>
        /// 將全部參數等於實際值
        /// </summary>
        public void ReplaceAllToActual()
        {
            ParametersUnitLib.ReplaceAllToActual(this);
        }
        #endregion

        /// <summary>
        /// Opens a modal, non-resizable popup for one parameter and blocks until the user confirms
        /// or cancels. The argument is converted with "as", so it is expected to be a PlcParameter.
        /// </summary>
        public void ShowParameterSettingView(object obj)
        {
            var param = obj as PlcParameter;

            PlcShowSettingView settingView = new PlcShowSettingView();
            // The view model is built from the parameter's Id, Idx and group plus this object's
            // registerList, so the dialog works on the same register data as the rest of the
            // setting.
            PlcShowSettingViewModel showSettingViewModel = new PlcShowSettingViewModel(param.Id, param.Idx, param.ParameterGroup, this.registerList);
            // Subscribing here routes the dialog's paired offset/gain checks to the model-specific
            // dispatcher below.
            showSettingViewModel.TwoSpecialBuffValueTextVerifyEvent += TwoSpecialBufferValueTextVerify;
            settingView.DataContext = showSettingViewModel;


            PopupWindowView window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
            window.CustomContent = settingView;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ResizeMode = ResizeMode.NoResize;
            // Owning the popup by the main window keeps it in front of the main window while it is
            // open.
            window.Owner = Window.GetWindow(Application.Current.MainWindow);

            // On confirm, the verify handler is detached before closing and disposing, so the
            // disposed view model keeps no delegate that points back to this setting object.
            showSettingViewModel.Confirmed += (s, e) =>
            {
                showSettingViewModel.TwoSpecialBuffValueTextVerifyEvent -= TwoSpecialBufferValueTextVerify;

                window.Close();
                showSettingViewModel.Dispose();
            };

            // Cancel does the same cleanup as confirm. Both ways of leaving the dialog release the
            // subscription and dispose the view model.
            showSettingViewModel.Canceled += (s, e) =>
            {
                showSettingViewModel.TwoSpecialBuffValueTextVerifyEvent -= TwoSpecialBufferValueTextVerify;

                window.Close();
                showSettingViewModel.Dispose();
            };

            window.ShowIcon = false;
            // ShowDialog returns only after one of the handlers above closes the window.
            window.ShowDialog();
        }

        /// <summary>
        /// Returns false at the first failed rule and stops there. warningMessage is always left
        /// empty. The first rule checks the parameter values. The second checks the Ethernet
        /// address for the device's series and type.
        /// </summary>
        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;

            //S01.參數畫面發行前檢查條件數值範圍內容

            List<PlcParameter> allParameters = GetAllParameters(this).OfType<PlcParameter>().ToList();
            // Read-only and hidden parameters are skipped. Only the first editable parameter whose
            // buffer text is badly formatted or out of range is reported, so one download attempt
            // shows at most one such error.
            foreach (var param in allParameters)
            {
                if (param.IsReadOnly == false && param.IsHiddenParameter == false && param.IsBufferValueTextFormatErrorOrOutOfRange)
                {
                    // Example: group "Analog", description "CH0 Gain" and message "Out of range"
                    // give "Analog\CH0 Gain : Out of range". This message is returned to the
                    // caller and not added to the error list.
                    errorMessage = param.ParameterGroup.Name + "\\" + param.Description + " : " + param.BufferValueTextVerifyErrorMessage;
                    return false;
                }
            }



            // The null-conditional chain passes null for series and type when Device or its
            // description is missing. The out errorMessage from this call replaces the empty value
            // set above.
            if (!IsValid_EhternetAddress(Device?.DeviceDescription?.Product?.ProdSeries, Device?.DeviceDescription?.Product?.ProdType, out errorMessage))
            {
                // A failed check with an empty message still returns false, but adds nothing to
                // the error list.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    ErrorListManager.AddItem(
                        ErrorListType.Compiler,
                        ErrorListItemType.Error,
                        errorMessage,
                        $"{UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING")}",
                        PlcResource.DeviceName,
                        "",
                        null, null, null);
                    ErrorListManager.ShowLayout(ErrorListType.Compiler);
                }

                return false;
            }



            return true;
        }

        /// <summary>
        /// Nothing is checked before upload. Both messages stay empty and the result is always
        /// true.
        /// </summary>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;


            return true;
        }

        /// <summary>
        /// Chooses the offset/gain check from the exact, case-sensitive ProdType string. A missing
        /// Device, description or product, or an unknown type, falls to the default case. That case
        /// returns a tuple of five empty strings.
        /// </summary>
        public Tuple<string, string, string, string, string> TwoSpecialBufferValueTextVerify(string parameterId_A, string value_A, string parameterId_B, string value_B)
        {

            string errorMessage = string.Empty;
            string ruleMessage = string.Empty;
            string infoMessage = string.Empty;
            string parameterA_MinMaxMessage = string.Empty;
            string parameterB_MinMaxMessage = string.Empty;

            // Each case passes both Ids and both raw texts to a per-model method. That method's
            // return value is stored in the local ruleMessage, and its first out argument in the
            // local errorMessage.
            switch (this.Device?.DeviceDescription?.Product?.ProdType)
            {
                case "DVP02DA-S":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP02DA_S(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04AD-S":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04AD_S(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04AD-S2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04AD_S2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04DA-S":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04DA_S(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04DA-S2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04DA_S2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP06AD-S":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP06AD_S(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP06XA-S":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP06XA_S(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP06XA-S2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP06XA_S2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP02DA-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04AD-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04AD_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04DA-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04DA_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP06XA-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP06XA_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04PT-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04PT_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP04TC-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP04TC_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                case "DVP06PT-E2":
                    ruleMessage = this.TwoSpecialBufferValueTextVerify_DVP06PT_E2(parameterId_A, value_A, parameterId_B, value_B, out errorMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
                    break;

                // Models without a paired rule leave every local empty, so the dialog gets nothing
                // to show or reject.
                default:
                    break;
            }
            // The tuple is built from the locals in the order errorMessage, ruleMessage,
            // infoMessage, then the A and B range texts.
            return new Tuple<string, string, string, string, string>(errorMessage, ruleMessage, infoMessage, parameterA_MinMaxMessage, parameterB_MinMaxMessage);
        }

        /// <summary>
        /// Checks the offset (A) and gain (B) pair for one of two channels. The result is empty
        /// when both pass, the invalid-input text when the pair cannot be checked, and otherwise
        /// the joined error texts.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP02DA_S(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            //D01.OFFSET和GAIN設定規則：調整後的GAIN–調整後的OFFSET=400~6000以內(不同機種需修改後，再依規則加上OFFSET和GAIN之間的設定)
            string errorMessage = string.Empty;
            // Both parameters are looked up in TotalParameter. A non-PlcParameter result becomes
            // null, and its range text then stays empty.
            PlcParameter param_A = ParametersUnitLib.GetParameterById(parameterId_A, this.TotalParameter) as PlcParameter;
            PlcParameter param_B = ParametersUnitLib.GetParameterById(parameterId_B, this.TotalParameter) as PlcParameter;
            double doubleValue_A = 0; double doubleValue_B = 0;

            // The mode bit depends on the Id pair: Param-3/4 uses Param-2.0 and Param-5/6 uses
            // Param-2.1. Any other pair leaves it null, which leads to the invalid-input return
            // below.
            PlcParameter param_2_ = null;
            if (parameterId_A == "Param-3" && parameterId_B == "Param-4")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.0", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-5" && parameterId_B == "Param-6")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.1", this.TotalParameter) as PlcParameter;
            }

            // The limits apply to B − A and are inclusive. The rule text shows them as "400 ~
            // 6000".
            double minimumValue = (400);
            double maximumValue = (6000);
            // The rule and info texts are filled before any check, so the dialog gets them even
            // when the method returns early.
            ruleMessage = "[" + UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " +
                minimumValue.ToString() + " ~ " + maximumValue.ToString();
            infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (param_A != null)
            {
                // Unlike the DVP04AD variants, both range texts come from the parameters' own
                // MinimumText and MaximumText.
                parameterA_MinMaxMessage = "(" + param_A.MinimumText + " ~ " + param_A.MaximumText + ")";
            }

            if (param_B != null)
            {
                parameterB_MinMaxMessage = "(" + param_B.MinimumText + " ~ " + param_B.MaximumText + ")";
            }

            //0 (0~10V )，1 (–10~10V)，2 (0~20mA )，3 (4~20mA )，4 (0~24mA )

            if (param_2_ != null && param_2_.BufferValue < 4 && double.TryParse(value_A, out doubleValue_A) && double.TryParse(value_B, out doubleValue_B))
            {
                // Mode codes 4 and above, a missing mode bit, or text that will not parse all
                // return the invalid-input message. Example: A=100 and B=2100 give a difference of
                // 2000, which passes. A=0 and B=7000 give 7000, which exceeds 6000 and gives the
                // condition-1 mismatch text.
                if ((doubleValue_B - doubleValue_A) < minimumValue || (doubleValue_B - doubleValue_A) > maximumValue)
                {
                    errorMessage = (UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION")) + "1" +
                " " + UIFrameworkManager.LanguageManager.GetString("BOP_NOT_MATCH");
                }
            }
            else
            {
                // This early return skips the per-parameter checks. The dialog gets only the
                // invalid-input text.
                return UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            // Each parameter's own format and range check runs only when the pair rule passed, so
            // at most one kind of error is reported at a time.
            if (string.IsNullOrEmpty(errorMessage))
            {
                param_A.BufferValueTextVerify(value_A);
                param_B.BufferValueTextVerify(value_B);
                if (!string.IsNullOrEmpty(param_A?.BufferValueTextVerifyErrorMessage))
                {
                    // A's message ends with a newline so that B's message, if any, starts on its
                    // own line.
                    errorMessage = errorMessage + param_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                if (!string.IsNullOrEmpty(param_B?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessage = errorMessage + param_B?.BufferValueTextVerifyErrorMessage;
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Four-channel variant. Its limits depend on the channel's mode, and B is range-checked
        /// here rather than by the parameter itself.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP04AD_S(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            //D01.OFFSET和GAIN設定規則：調整後的OFFSET –調整後的GAIN= 800~10000(電流、電壓DDFB2=0、1)==>12000 / 800~5600 (其他型式)==>6400
            string errorMessage = string.Empty;
            PlcParameter param_A = ParametersUnitLib.GetParameterById(parameterId_A, this.TotalParameter) as PlcParameter;
            PlcParameter param_B = ParametersUnitLib.GetParameterById(parameterId_B, this.TotalParameter) as PlcParameter;
            double doubleValue_A = 0; double doubleValue_B = 0;

            PlcParameter param_2_ = null;
            // Pairs Param-7/8, 9/10, 11/12 and 13/14 map to mode bits Param-2.0 to Param-2.3, one
            // bit per channel.
            if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.0", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.1", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-11" && parameterId_B == "Param-12")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.2", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-13" && parameterId_B == "Param-14")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.3", this.TotalParameter) as PlcParameter;
            }
            double minimumValue = 800;
            // This reads as (bit set and value 0) or (bit set and value 1). Mode 0 or 1 allows a
            // difference of 800 to 12000. Any other mode, or a missing bit, allows 800 to 6400.
            double maximumValue = (param_2_ != null && param_2_.BufferValue == 0 || param_2_ != null && param_2_.BufferValue == 1) ? 12000 : (6400);

            // B's own range is −3200 to 16000 in mode 0 or 1, and −3200 to 10400 otherwise, which
            // is 3200 above each difference limit.
            double minimumValue_B = -3200;
            double maximumValue_B = (param_2_ != null && param_2_.BufferValue == 0 || param_2_ != null && param_2_.BufferValue == 1) ? 16000 : (10400);

            ruleMessage = "[" + UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " +
                minimumValue.ToString() + " ~ " + maximumValue.ToString();
            infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (param_A != null)
            {
                parameterA_MinMaxMessage = "(" + param_A.MinimumText + " ~ " + param_A.MaximumText + ")";
            }

            if (param_B != null)
            {
                // B's range text shows these computed bounds, not the parameter's MinimumText and
                // MaximumText, so it follows the current mode.
                parameterB_MinMaxMessage = "(" + minimumValue_B.ToString() + " ~ " + maximumValue_B.ToString() + ")";
            }

            if (param_2_ != null && double.TryParse(value_A, out doubleValue_A) && double.TryParse(value_B, out doubleValue_B))
            {
                // Any mode value is accepted here, as long as the bit exists. Example in mode 2:
                // A=−3000 and B=3000 give a difference of 6000, which is within 800 to 6400, so
                // the checks below run.
                if ((doubleValue_B - doubleValue_A) < minimumValue || (doubleValue_B - doubleValue_A) > maximumValue)
                {
                    errorMessage = (UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION")) + "1" +
                " " + UIFrameworkManager.LanguageManager.GetString("BOP_NOT_MATCH");
                }
            }
            else
            {
                return UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                param_A.BufferValueTextVerify(value_A);
                if (!string.IsNullOrEmpty(param_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessage = errorMessage + param_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                // B is not passed to its own BufferValueTextVerify. It is tested only against the
                // mode-dependent bounds, inclusively.
                if (doubleValue_B < minimumValue_B || doubleValue_B > maximumValue_B)
                {
                    // The localized template gets a newline, the minimum and the maximum as its
                    // three arguments. Its text is appended after A's message, if any.
                    errorMessage = errorMessage + string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, minimumValue_B, maximumValue_B);
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as DVP04AD-S, but every limit is moved one step inward. Because the
        /// comparisons are still &lt; and &gt;, whole-number inputs of 800 or 12000 for the
        /// difference, and ±3200 for B, are rejected here but accepted by DVP04AD-S.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP04AD_S2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            //D01.OFFSET和GAIN設定規則：調整後的OFFSET –調整後的GAIN= 800~10000(電流、電壓DDFB2=0、1)==>12000 / 800~5600 (其他型式)==>6400
            string errorMessage = string.Empty;
            PlcParameter param_A = ParametersUnitLib.GetParameterById(parameterId_A, this.TotalParameter) as PlcParameter;
            PlcParameter param_B = ParametersUnitLib.GetParameterById(parameterId_B, this.TotalParameter) as PlcParameter;
            double doubleValue_A = 0; double doubleValue_B = 0;

            PlcParameter param_2_ = null;
            if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.0", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.1", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-11" && parameterId_B == "Param-12")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.2", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-13" && parameterId_B == "Param-14")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.3", this.TotalParameter) as PlcParameter;
            }
            // Example in mode 0: a difference of 801 passes and 800 fails. The upper limit is
            // 11999, or 6399 in the other modes.
            double minimumValue = 801;
            double maximumValue = (param_2_ != null && param_2_.BufferValue == 0 || param_2_ != null && param_2_.BufferValue == 1) ? 11999 : (6399);
            //D03.在CH0~CH3 Gain Setting Buffer[8][9]、[10][11]、[12][13]、[14][15] 中，寫入此數值代表"輸入信號內部調整減去外部基準值(CH狀態設定=1)"
            //範圍：±3200/(6400~16000)
            double minimumValue_B = -3199;
            double maximumValue_B = (param_2_ != null && param_2_.BufferValue == 0 || param_2_ != null && param_2_.BufferValue == 1) ? 15999 : (10399);

            ruleMessage = "[" + UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " +
                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " +
                minimumValue.ToString() + " ~ " + maximumValue.ToString();
            infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (param_A != null)
            {
                parameterA_MinMaxMessage = "(" + param_A.MinimumText + " ~ " + param_A.MaximumText + ")";
            }

            if (param_B != null)
            {
                parameterB_MinMaxMessage = "(" + minimumValue_B.ToString() + " ~ " + maximumValue_B.ToString() + ")";
            }

            // As in DVP04AD-S, only a missing mode bit or unparsable text gives the invalid-input
            // return. The mode value itself is not limited.
            if (param_2_ != null && double.TryParse(value_A, out doubleValue_A) && double.TryParse(value_B, out doubleValue_B))
            {
                if ((doubleValue_B - doubleValue_A) < minimumValue || (doubleValue_B - doubleValue_A) > maximumValue)
                {
                    errorMessage = (UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION")) + "1" +
                " " + UIFrameworkManager.LanguageManager.GetString("BOP_NOT_MATCH");
                }
            }
            else
            {
                return UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                param_A.BufferValueTextVerify(value_A);
                if (!string.IsNullOrEmpty(param_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessage = errorMessage + param_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                // B passes only between −3199 and 15999 in mode 0 or 1, and between −3199 and
                // 10399 otherwise.
                if (doubleValue_B < minimumValue_B || doubleValue_B > maximumValue_B)
                {
                    errorMessage = errorMessage + string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, minimumValue_B, maximumValue_B);
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Four-channel version of the DVP02DA-S check, with the same 400 to 6000 limit on B − A
        /// and the same per-parameter checks for both values.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP04DA_S(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            //D01.OFFSET和GAIN設定規則：調整後的GAIN–調整後的OFFSET=400~6000以內(不同機種需修改後，再依規則加上OFFSET和GAIN之間的設定)
            string errorMessage = string.Empty;
            PlcParameter param_A = ParametersUnitLib.GetParameterById(parameterId_A, this.TotalParameter) as PlcParameter;
            PlcParameter param_B = ParametersUnitLib.GetParameterById(parameterId_B, this.TotalParameter) as PlcParameter;
            double doubleValue_A = 0; double doubleValue_B = 0;

            PlcParameter param_2_ = null;
            // Channels map to mode bits: Param-3/4 to 2.0, 5/6 to 2.1, 7/8 to 2.2 and 9/10 to 2.3.
            // Other pairs get no mode bit and end in the invalid-input return.
            if (parameterId_A == "Param-3" && parameterId_B == "Param-4")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.0", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-5" && parameterId_B == "Param-6")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.1", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.2", this.TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                param_2_ = ParametersUnitLib.GetParameterById("Param-2.3", this.TotalParameter) as PlcParameter;
            }

            double minimumValue = (400);
            double maximumValue = (6000);
            ruleMessage = "[" + UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " +
                  UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " +
                  UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " +
                  minimumValue.ToString() + " ~ " + maximumValue.ToString();
            infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (param_A != null)
            {
                parameterA_MinMaxMessage = "(" + param_A.MinimumText + " ~ " + param_A.MaximumText + ")";
            }

            if (param_B != null)
            {
                parameterB_MinMaxMessage = "(" + param_B.MinimumText + " ~ " + param_B.MaximumText + ")";
            }

            //DA1*_2: 量測範圍 0： 0~10V 1： -10 ~+10V 2： 0~20mA 3： 4~20mA 4： 0~24mA
            if (param_2_ != null && param_2_.BufferValue < 4 && double.TryParse(value_A, out doubleValue_A) && double.TryParse(value_B, out doubleValue_B))
            {
                // Mode 4 is rejected along with a missing bit. Example: A=500 and B=900 give a
                // difference of 400, which passes because the limit is inclusive. B=899 gives 399,
                // which fails.
                if ((doubleValue_B - doubleValue_A) < minimumValue || (doubleValue_B - doubleValue_A) > maximumValue)
                {
                    errorMessage = (UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION")) + "1" +
                " " + UIFrameworkManager.LanguageManager.GetString("BOP_NOT_MATCH");
                }
            }
            else
            {
                return UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            // When the pair rule fails, only the condition-1 text is returned, and neither
            // parameter's own check runs.
            if (string.IsNullOrEmpty(errorMessage))
            {
                param_A.BufferValueTextVerify(value_A);
                param_B.BufferValueTextVerify(value_B);
                if (!string.IsNullOrEmpty(param_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessage = errorMessage + param_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                if (!string.IsNullOrEmpty(param_B?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessage = errorMessage + param_B?.BufferValueTextVerifyErrorMessage;
                }
            }
            // Returns A's message followed by B's, or an empty string when both per-parameter
            // checks pass.
            return errorMessage;
        }
    }
}
