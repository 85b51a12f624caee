/*
 * Static helpers for hardware configuration: they build a GeneralModule from a device description
 * found by full product code or by part number, log errors under a fixed prefix, and show a
 * localized warning for a failed module rule check. CreateModuleByPartNumber resolves the part
 * number through DdfManager and then calls CreateModuleByDDF, so both return null when no device
 * description is found.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Text;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API
{
    public static class HWCommonAPI
    {
        /// <summary>
        /// Creates the module by DDF.
        /// </summary>
        /// <param name="productClass">The product class.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="ddfVersion">The DDF version.</param>
        /// <returns></returns>
        public static IModule CreateModuleByDDF(string productClass, string productCode, string ddfVersion)
        {
            // Stays null when CreateDDFByFullProductCode yields no description, so callers must
            // check the result for null.
            IModule rack = null;
                var ddfDev = DeviceDescription.CreateDDFByFullProductCode(productClass, productCode, ddfVersion);
                if (ddfDev != null)
                    rack = new Model.GeneralModule(ddfDev);
            return rack;
        }

        /// <summary>
        /// Creates the module by part number.
        /// </summary>
        /// <param name="partNumber">The part number.</param>
        /// <param name="ddfversion">The ddfversion.</param>
        /// <returns></returns>
        public static IModule CreateModuleByPartNumber(string partNumber, string ddfversion)
        {
            PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel devModel;
            // When the lookup fails, the method returns null without calling CreateModuleByDDF.
            if (DdfManager.TryGetDeviceByProdType(partNumber, out devModel) == true)
            {
                // A null or empty version falls back to the model's LatestVer, while any given
                // version is passed on unchanged.
                ddfversion = !String.IsNullOrEmpty(ddfversion) ? ddfversion : devModel.LatestVer;
                // The class and product codes come from the found model, not from the part number.
                return CreateModuleByDDF(devModel.ProdClassCode, devModel.ProdCode, ddfversion);
            }
            return null;
        }

        /// <summary>
        /// Writes to log.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="ex">The ex.</param>
        public static void WriteToLog(string errorMessage, Exception ex = null)
        {
            // Every entry gets the prefix, whether or not an exception comes with it.
            errorMessage = "QUAMEVIK-HWConfig:" + errorMessage;

            // With no exception only the text is logged; otherwise the exception goes to the same
            // Error call as a second argument.
            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }

        /// <summary>
        /// Adds the module result message.
        /// </summary>
        /// <param name="checkRuleResult">The check rule result.</param>
        public static void AddModuleResultMessage(CheckRuleInfo checkRuleResult)
        {
            var languageInfo = new EnumToMultiLanguage<CheckRuleInfo>(checkRuleResult);
            // The body is the tool title, the rule-check heading, a blank line, then the localized
            // description of the result. The box is titled by the BOP_Warning string and offers
            // only OK.
            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": " + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + "\r\n" +
                                                                                    "\n" + languageInfo.Description,
                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
