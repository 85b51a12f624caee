/*
 * Holds one parameter group and its parameters, built either from a group element of the
 * description XML or from a cached group-and-configurations pair. In both paths, each parameter
 * gets its position as its index. The IIoT object decides by parameter number whether a parameter
 * is a listen port or a log file name, flags that FftpParameter uses when verifying input. The
 * group object itself is part of the FftpConfiguration cache key, so parsing Param elements also
 * fills that cache.
 */
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class FftpParameterGroup : PlcParameterGroup
    {
        private string _id;
        private string _firmware;
        /// <summary>
        /// Supplies the listen port numbers and the log file name parameters with their allow-empty
        /// setting; it must be non-null before parameters with numeric ids are parsed.
        /// </summary>
        private IIndustrialInternetOfThings _iiot;
        private List<FftpParameter> _parameters = new List<FftpParameter>();

        /// <summary>
        /// Returns a new array on each call, so callers get a snapshot that later additions or
        /// clears of the list do not change.
        /// </summary>
        public override IParameterItem[] Parameters
        {
            get
            {
                IParameterItem[] parameterItemArray = _parameters.ToArray();
                return parameterItemArray;
            }
        }

        public FftpParameterGroup(string id, string firmware, XElement source, IIndustrialInternetOfThings iiot)
        {
            _id = id;
            _firmware = firmware;
            _iiot = iiot;
            if(source != null)
            {
                ParserDdfXml(source);
            }
            InitialAttributeProperties();
        }

        /// <summary>
        /// Rebuilds a group from a cache entry: the key supplies name, attribute, id and the IIoT
        /// object, and the value supplies one configuration per parameter.
        /// </summary>
        public FftpParameterGroup(KeyValuePair<FftpParameterGroup, List<FftpConfiguration>> source)
        {
            ParserExistedConfiguration(source);
            InitialAttributeProperties();
        }

        public override void Dispose()
        {
            _parameters.Clear();
            base.Dispose();
        }

        /// <summary>
        /// MemberwiseClone copies fields only, so the copy shares this group's parameter list, IIoT
        /// object and strings.
        /// </summary>
        public FftpParameterGroup ShallowCopy()
        {
            return (FftpParameterGroup)this.MemberwiseClone();
        }

        /// <summary>
        /// Reads the hexadecimal Attribute, so "0A" gives 10 and an empty value gives 0. Id and
        /// Name are then set together only when Id exists, so Name stays unset for elements without
        /// an Id.
        /// </summary>
        public override void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                var nameAttribute = source.Attribute(nameof(Name));
                var attributeAttribute = source.Attribute(nameof(Attribute));
                if (attributeAttribute != null)
                {
                    Attribute = string.IsNullOrEmpty(attributeAttribute.Value) ? (short)0 : System.Convert.ToInt16(attributeAttribute.Value, 16);
                }
                var idAttribute = source.Attribute("Id");
                if(idAttribute != null)
                {
                    Id = $"Group-{idAttribute.Value}";
                    Name = nameAttribute.Value;
                }
                var paramNodes = source?.Descendants("Param");
                // idx becomes each parameter's itemId and thus its cache slot; it starts at 0 and
                // rises by one, which keeps SetExistConfiguration's List.Insert within range.
                var idx = 0;
                _parameters.Clear();
                if(paramNodes != null)
                {
                    foreach (var node in paramNodes)
                    {
                        FftpParameter fftpParameter = new FftpParameter(idx, _id, _firmware, this, node);
                        // A parameter found on the listen port list is not looked up in the log
                        // file name table, so a number present in both is treated only as a listen
                        // port.
                        if (GetParamNoFromParamId(fftpParameter.Id, out var paramNo))
                        {
                            if (_iiot.ParamListenPortList.Any(x => x == paramNo))
                            {
                                fftpParameter.IsListenPort = true;
                            }
                            else
                            {
                                if (_iiot.ParamLogFilenameAllowEmptyInputDict.TryGetValue(paramNo, out var allowEmptyInput))
                                {
                                    fftpParameter.IsLogFilename = true;
                                    fftpParameter.IsLogFilenameAllowEmptyInput = allowEmptyInput;
                                }
                            }
                        }
                        _parameters.Add(fftpParameter);
                        idx++;
                    }
                    // Resolved bug: allways configurations are first firmware loaded ddf params
                    // Discree issue: 
                    // First firmware loadding, configurations are newest ddf params.
                    // Second firmware loadding, configurations will return first file loadded cache
                    if(idx == 0)
                    {
                        // No Param elements were found, so the group is recorded in the cache with
                        // an empty list for the current culture, id and firmware.
                        FftpConfiguration.SetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(),_id, _firmware, this);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when either the key or the list is null. _id and _firmware keep their
        /// previous values, and each parameter's index is its position in the cached list.
        /// </summary>
        public void ParserExistedConfiguration(KeyValuePair<FftpParameterGroup, List<FftpConfiguration>> source)
        {
            if (source.Key != null && source.Value != null)
            {
                Name = source.Key.Name;
                Attribute = source.Key.Attribute;
                Id = source.Key.Id;
                _iiot = source.Key._iiot;
                var idx = 0;
                _parameters.Clear();

                foreach(var item in source.Value)
                {
                    FftpParameter fftpParameter = new FftpParameter(idx, item, this);
                    if (GetParamNoFromParamId(fftpParameter.Id, out var paramNo))
                    {
                        if(_iiot.ParamListenPortList.Any(x => x == paramNo))
                        {
                            fftpParameter.IsListenPort = true;
                        }
                        else
                        {
                            if (_iiot.ParamLogFilenameAllowEmptyInputDict.TryGetValue(paramNo, out var allowEmptyInput))
                            {
                                fftpParameter.IsLogFilename = true;
                                fftpParameter.IsLogFilenameAllowEmptyInput = allowEmptyInput;
                            }
                        }
                    }
                    _parameters.Add(fftpParameter);
                    idx++;
                }
            }
        }
        /// <summary>
        /// Strips "Param" and every "-", then parses the rest as unsigned, so "Param-12" gives 12.
        /// An empty or blank id, or text that is left non-numeric, returns false.
        /// </summary>
        private bool GetParamNoFromParamId(string paramId, out uint paramNo)
        {
            paramNo = 0;
            if (string.IsNullOrWhiteSpace(paramId))
            {
                return false;
            }
            return uint.TryParse(paramId.Replace("Param", string.Empty).Replace("-", string.Empty),out paramNo);
        }
    }
}
