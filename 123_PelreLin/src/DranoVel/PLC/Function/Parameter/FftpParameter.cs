/*
 * Wraps one parameter of a parameter group for the UI, taking its settings either from the shared
 * FftpConfiguration cache or from an already built configuration. On top of the base verification,
 * it adds checks for listen ports and log file names. The owning group sets IsListenPort,
 * IsLogFilename and IsLogFilenameAllowEmptyInput after construction, and BufferValueTextVerify
 * reads them to decide which extra checks run.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter;
using ResXKeyDefine = PelreLin.DranoVel.Localization.Resources.Language;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class FftpParameter : PlcParameter
    {
        private int _itemId;
        /// <summary>
        /// These port numbers are rejected when IsListenPort is set, and the error message lists
        /// all of them.
        /// </summary>
        private readonly List<uint> _invalidPortLIST = new List<uint>() { 20, 80, 502, 1880, 1883, 1993, 4840, 8883 };
        /// <summary>
        /// These characters are rejected in log file names, and the error message lists them
        /// separated by spaces.
        /// </summary>
        private readonly List<string> _invalidCharacterList = new List<string>() { "*", "|", "?", "\"", ":", "<", ">", "\\", "/" };
        private string _id;
        private string _firmware;
        private FftpParameterGroup _fftpParameterGroup;

        public override PlcParameterGroup ParameterGroup => _fftpParameterGroup;
        public bool IsListenPort { get; set; } = false;
        public bool IsLogFilenameAllowEmptyInput { get; set; } = false;
        public bool IsLogFilename { get; set; } = false;
        /// <summary>
        /// Loads the configuration through ParserDdfXml, which consults the cache keyed by id,
        /// firmware, group and itemId, then fills the combobox entries and shows the default value.
        /// The modified and selected flags are reset afterwards, and their change notifications are
        /// raised.
        /// </summary>
        public FftpParameter(int itemId, string id, string firmware, FftpParameterGroup fftpParameterGroup, XElement source)
        {
            _itemId = itemId;
            _id = id;
            _firmware = firmware;
            _fftpParameterGroup = fftpParameterGroup;
            if (source != null)
            {
                ParserDdfXml(source);

                this.UpdateComboBoxItem(Configure.ComboboxItem);
                this.BufferValueText = Configure.DefaultValueText;
            }
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            InitialAttributeProperties();
            RaisePropertyChanged(() => this.IsBufferValueModified);
            RaisePropertyChanged(() => this.IsSelectedParameter);
            RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
        }

        /// <summary>
        /// Builds from an existing configuration instead of parsing XML; _id and _firmware stay
        /// unset in this path.
        /// </summary>
        public FftpParameter(int itemId, FftpConfiguration source, FftpParameterGroup fftpParameterGroup)
        {
            _itemId = itemId;
            _fftpParameterGroup = fftpParameterGroup;
            if (source != null)
            {
                ParserExistedConfiguration(source);

                this.UpdateComboBoxItem(Configure.ComboboxItem);
                this.BufferValueText = Configure.DefaultValueText;
            }
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            InitialAttributeProperties();
            RaisePropertyChanged(() => this.IsBufferValueModified);
            RaisePropertyChanged(() => this.IsSelectedParameter);
            RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
        }

        ~FftpParameter()
        {
            Dispose();
        }

        public override void Dispose()
        {
            base.Dispose();
            _fftpParameterGroup = null;
        }

        /// <summary>
        /// Base verification runs first. Each extra check only sets an error and never clears one,
        /// and a later failing check overwrites the message. With IsListenPort, "502" is rejected
        /// and "8080" passes. With IsLogFilename, "log?.txt" is rejected for its "?", and "" is
        /// rejected unless empty input is allowed.
        /// </summary>
        public override void BufferValueTextVerify(string bufferValueText)
        {
            base.BufferValueTextVerify(bufferValueText);
            if (IsListenPort && uint.TryParse(BufferValueText, out uint val) && _invalidPortLIST.Contains(val))
            {
                BufferValueTextVerifyErrorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString(nameof(ResXKeyDefine.CMS_MSG_PARAM_PORT_IN_USE)), string.Join(", ", _invalidPortLIST));
                IsBufferValueTextFormatErrorOrOutOfRange = true;
            }
            if (IsLogFilename)
            {
                if (!IsLogFilenameAllowEmptyInput && string.IsNullOrEmpty(bufferValueText))
                {
                    BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_FileNameEmpty");
                    IsBufferValueTextFormatErrorOrOutOfRange = true;
                }

                if (_invalidCharacterList.Any(x => bufferValueText.Contains(x)))
                {
                    BufferValueTextVerifyErrorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString(nameof(ResXKeyDefine.CMS_MSG_PARAM_INVALID_CHARACTER)), string.Join(" ", _invalidCharacterList));
                    IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
            }
        }
        
        /// <summary>
        /// Parameters created with the same id, firmware, group and itemId under the same culture
        /// receive the same cached configuration object.
        /// </summary>
        public override void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                this.Configure = FftpConfiguration.ParserDdfXml(source, _id, _firmware, _fftpParameterGroup, _itemId);
            }
        }
    }
}
