/*
 * Reads a device description XML and copies its settings into the ECamProperties object shared
 * with the manager. The root element is expected to be DeviceInformation; each child element is
 * matched by name to one settings group (general limits, control points, tappet groups, tappet
 * points, resolution, new-cam defaults, value formatting), and each recognised attribute
 * overwrites one property of that group. Missing attributes leave earlier values, such as the
 * class defaults, in place, so the same properties can be parsed into more than once. Any failure
 * is caught and rethrown as a single Exception.
 */
using System;
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 設定物件
    /// </summary>
    public class ECamConfiguration : IECamConfiguration
    {
        /// <summary>
        /// Properties物件參考
        /// </summary>
        protected ECamProperties _Properties;

        /// <summary>
        /// properties has to be an ECamProperties; otherwise the as-cast leaves _Properties null,
        /// and the first recognised section dereferences it, which surfaces as the wrapped
        /// exception below.
        /// </summary>
        public ECamConfiguration(IECamProperties properties)
        {
            _Properties = properties as ECamProperties;
        }

        /// <summary>
        /// xml解析
        /// </summary>
        /// <param name="xmlStr"></param>
        public virtual void ParsingXmlStr(string xmlStr)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // An empty or malformed string makes LoadXml throw an XmlException, which the
                // catch wraps; nothing has been written to the properties at that point.
                xmlDoc.LoadXml(xmlStr);
                // A root with any name other than DeviceInformation, or a root with no children,
                // leaves every property as it was and returns without error.
                XmlNode root = xmlDoc.DocumentElement;
                string value = string.Empty;
                //DeviceInformation 節點
                if (root.Name.Equals("DeviceInformation"))
                {
                    if (root.HasChildNodes == true)
                    {
                        //節點
                        foreach (XmlNode node in root.ChildNodes)
                        {
                            // Comments, text and whitespace nodes are not XmlElement and are
                            // skipped. Sections are matched by exact, case-sensitive name; if a
                            // section appears twice, the later one overwrites the values the
                            // earlier one set.
                            XmlElement child = node as XmlElement;
                            if (child == null)
                                continue;
                            //Properties 節點
                            if (child.Name.Equals("Properties"))
                            {
                                //最大ECam數
                                if (child.HasAttribute("MaxNumberOfECam"))
                                {
                                    // An absent attribute keeps the value already held, but a
                                    // present one that fails to parse still overwrites, because
                                    // TryParse leaves tmp at 0: MaxNumberOfECam="ten" stores 0.
                                    // This count bounds GetECamUnUsedIDList and the paste limit in
                                    // ECamManager.
                                    value = child.GetAttribute("MaxNumberOfECam");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    this._Properties.MaxSupportECamNumber = tmp;
                                }

                                //ECam動態命名唯讀時，使用者ECamName。
                                if (child.HasAttribute("EcamNameReadOnly"))
                                {
                                    // bool.TryParse accepts True or False in any letter case;
                                    // other text such as "1" or "yes" fails and stores false.
                                    value = child.GetAttribute("EcamNameReadOnly");
                                    bool tmp;
                                    bool.TryParse(value, out tmp);
                                    this._Properties.IsEcamNameReadOnly = tmp;
                                }

                                //是否支援Security
                                if (child.HasAttribute("EnableSecurity"))
                                {
                                    // Stored in IsSupportSecurity; like the other flags, an absent
                                    // attribute means unchanged and unparsable text means false.
                                    value = child.GetAttribute("EnableSecurity");
                                    bool tmp;
                                    bool.TryParse(value, out tmp);
                                    this._Properties.IsSupportSecurity = tmp;
                                }
                            }

                            //ECamControlPointProperties 節點
                            if (child.Name.Equals("ECamControlPointProperties"))
                            {
                                // The group objects are changed in place through the references
                                // held by _Properties, so any code already holding
                                // ControlPointProperties sees the new values.
                                ECamControlPointProperties cpProps = this._Properties.ControlPointProperties;
                                //Master的x軸是否為固定點
                                if (child.HasAttribute("IsFixedMasterPosition"))
                                {
                                    value = child.GetAttribute("IsFixedMasterPosition");
                                    bool tmp;
                                    bool.TryParse(value, out tmp);
                                    cpProps.IsFixedMasterPosition = tmp;
                                }

                                //最大CP數量
                                if (child.HasAttribute("MaxCpNumber"))
                                {
                                    // Each bound is stored as read, independently of the other;
                                    // for example a MinCpNumber of 50 is kept even against the
                                    // default maximum of 40.
                                    value = child.GetAttribute("MaxCpNumber");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    cpProps.MaxCpNumber = tmp;
                                }

                                //最小CP數量
                                if (child.HasAttribute("MinCpNumber"))
                                {
                                    value = child.GetAttribute("MinCpNumber");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    cpProps.MinCpNumber = tmp;
                                }

                            }

                            //ECamTappetGroupProperties 節點
                            if (child.Name.Equals("ECamTappetGroupProperties"))
                            {
                                ECamTappetGroupProperties tapetGroupProps = this._Properties.TappetGroupProperties;
                                //最大Tappet Group數
                                if (child.HasAttribute("MaxTpGroup"))
                                {
                                    // MaxTpGroup drives ECamTappetGroupProperties.Enable (true
                                    // when at least 1), so a value of 0, or an unparsable one,
                                    // turns tappet groups off.
                                    value = child.GetAttribute("MaxTpGroup");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    tapetGroupProps.MaxTpGroup = tmp;
                                }

                            }

                            //ECamTappetPointProperties 節點
                            if (child.Name.Equals("ECamTappetPointProperties"))
                            {
                                ECamTappetPointProperties tappetPointProps = this._Properties.TappetPointProperties;
                                //最大Tappet Point數
                                if (child.HasAttribute("MaxTpNumber"))
                                {
                                    // Enable is MaxTpNumber != 0 and the default is 0, so tappets
                                    // stay off unless this attribute gives a nonzero number; a
                                    // negative number also enables them.
                                    value = child.GetAttribute("MaxTpNumber");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    tappetPointProps.MaxTpNumber = tmp;
                                }

                            }

                            //ECamResolutionProperties 節點
                            if (child.Name.Equals("ECamResolutionProperties"))
                            {
                                ECamResolutionProperties resolutionProps = this._Properties.ResolutionSetting;
                                //是否支援解析度
                                if (child.HasAttribute("IsSupportResolutionFeature"))
                                {
                                    // Support for resolution is stored apart from Max and Min;
                                    // both bounds are still read when it is false.
                                    value = child.GetAttribute("IsSupportResolutionFeature");
                                    bool tmp;
                                    bool.TryParse(value, out tmp);
                                    resolutionProps.IsSupportResolutionFeature = tmp;
                                }

                                //最大解析度
                                if (child.HasAttribute("Max"))
                                {
                                    // Max and Min are stored as read; when absent they keep the
                                    // class defaults of 2047 and 1.
                                    value = child.GetAttribute("Max");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    resolutionProps.Max = tmp;
                                }

                                //最小解析度
                                if (child.HasAttribute("Min"))
                                {
                                    value = child.GetAttribute("Min");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    resolutionProps.Min = tmp;
                                }

                            }

                            //ECamDefultProperties 節點
                            if (child.Name.Equals("ECamDefultProperties"))
                            {
                                // These defaults are copied into a cam when its Initialize runs,
                                // so cams that were already initialized keep their earlier values.
                                ECamDefalutSettings defaultProps = _Properties.DefaultValueSettings;
                                //預設最大解析度
                                if (child.HasAttribute("MaxResolution"))
                                {
                                    value = child.GetAttribute("MaxResolution");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    defaultProps.DefaultMaxResolution = tmp;
                                }

                                //預設最大主動軸位置
                                if (child.HasAttribute("MaxMasterPosition"))
                                {
                                    // The position defaults are double properties but are parsed
                                    // with int.TryParse, so a fractional value fails:
                                    // MaxMasterPosition="359.5" stores 0, while "360" stores
                                    // 360.0.
                                    value = child.GetAttribute("MaxMasterPosition");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    defaultProps.DefaultMaxMasterPosition = tmp;
                                }

                                //預設最小主動軸位置
                                if (child.HasAttribute("MinMasterPosition"))
                                {
                                    value = child.GetAttribute("MinMasterPosition");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    defaultProps.DefaultMinMasterPosition = tmp;
                                }

                                //預設最大從動軸位置
                                if (child.HasAttribute("MaxSlavePosition"))
                                {
                                    value = child.GetAttribute("MaxSlavePosition");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    defaultProps.DefaultMaxSlavePosition = tmp;
                                }

                                //預設最小從動軸位置
                                if (child.HasAttribute("MinSlavePosition"))
                                {
                                    value = child.GetAttribute("MinSlavePosition");
                                    int tmp;
                                    int.TryParse(value, out tmp);
                                    defaultProps.DefaultMinSlavePosition = tmp;
                                }

                                //預設是否為週期性
                                if (child.HasAttribute("IsPeriodic"))
                                {
                                    // When a cam's Initialize copies a true value into IsPeriodic,
                                    // the setter runs the control point manager's periodic
                                    // adjustment.
                                    value = child.GetAttribute("IsPeriodic");
                                    bool tmp;
                                    bool.TryParse(value, out tmp);
                                    defaultProps.DefaultIsPeriodic = tmp;
                                }
                            }

                            //ECamValueFormat 節點
                            if (child.Name.Equals("ECamValueFormat"))
                            {
                                ECamValueDisplay value_Disp = this._Properties.ValueDisplay;
                                // If no ValueDisplay object exists, the whole ECamValueFormat
                                // section is ignored rather than failing.
                                if (value_Disp != null)
                                {

                                    //顯示格式
                                    if (child.HasAttribute("DisplayFormat"))
                                    {
                                        value = child.GetAttribute("DisplayFormat");
                                        // The format string is stored as given, without parsing or
                                        // validation.
                                        value_Disp.DisplayFormat = value;
                                    }

                                    //數值比較
                                    if (child.HasAttribute("CompareRoundNumber"))
                                    {
                                        // The general attribute sets all three rounding counts;
                                        // the axis-specific attributes below are read after it, so
                                        // they win. For example, CompareRoundNumber="4" with
                                        // CompareRoundNumberSlavePosition="2" gives general 4,
                                        // master 4, slave 2.
                                        value = child.GetAttribute("CompareRoundNumber");
                                        int tmp;
                                        int.TryParse(value, out tmp);
                                        value_Disp.CompareRoundNumber = tmp;
                                        value_Disp.CompareRoundNumberMasterPosition = tmp;
                                        value_Disp.CompareRoundNumberSlavePosition = tmp;
                                    }

                                    //數值比較_主軸位置
                                    if (child.HasAttribute("CompareRoundNumberMasterPositoin"))
                                    {
                                        // The attribute name is matched exactly as written here,
                                        // so a document must use this spelling to set the master
                                        // count.
                                        value = child.GetAttribute("CompareRoundNumberMasterPositoin");
                                        int tmp;
                                        int.TryParse(value, out tmp);
                                        value_Disp.CompareRoundNumberMasterPosition = tmp;
                                    }

                                    //數值比較_被動軸位置
                                    if (child.HasAttribute("CompareRoundNumberSlavePosition"))
                                    {
                                        value = child.GetAttribute("CompareRoundNumberSlavePosition");
                                        int tmp;
                                        int.TryParse(value, out tmp);
                                        value_Disp.CompareRoundNumberSlavePosition = tmp;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, whatever its type, is rethrown as a plain Exception whose message
                // carries the original exception's text; the original is not attached as
                // InnerException, and properties set before the failure stay set.
                throw new Exception("ECamConfiguration.ParsingXml() error!\n" + e);
            }
        }
    }
}
