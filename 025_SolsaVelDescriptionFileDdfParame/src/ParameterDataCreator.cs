/*
 * Builds and keeps the editable parameter values for one device description (DDF), chosen from a
 * list of firmware-version variants. The DDF list comes from a device ID, a caller-supplied list
 * or a file. Init then picks the lowest version, creates one DdfParameterValue per parameter, and
 * wraps the value list in a DdfParameterAssociation. A version change sets DdfInfo and rebuilds
 * the value list for the new version, carrying over matching values, mappings and user comments.
 * It then replaces the association on the new list. Bulk writes suspend association handling until
 * every write is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Language;

namespace SolsaVel.DescriptionFile.DdfParameter
{
    /// <summary>
    /// 建立Parameter的OBJECT物件
    /// </summary>
    public class ParameterDataCreator
    {
        /// <summary>
        /// 當前的DDF資訊
        /// </summary>
        public IDdfInfo DdfInfo { get; private set; }

        /// <summary>
        /// 所有的Parameter資訊
        /// </summary>
        public IEnumerable<IDdfInfo> DdfInfoList { get; private set; }

        /// <summary>
        /// 當前DDF的版本號
        /// </summary>
        public string CurrentDdfVersion { get; private set; }

        /// <summary>
        /// Holds the values for the current version. After the first build they are in Id order,
        /// and after each version change they are sorted by Param_N. A version change replaces the
        /// list instance, so references obtained earlier go stale.
        /// </summary>
        private List<DdfParameterValue> _ddfParameterValueList;
        /// <summary>
        /// Built over _ddfParameterValueList and the current AssocParList, and recreated each time
        /// the list instance is replaced.
        /// </summary>
        private DdfParameterAssociation _ddfParameterAssociation;

        /// <summary>
        /// Static時使用
        /// </summary>
        public ParameterDataCreator() { }

        /// <summary>
        /// Online的話會帶Devcie ID進來
        /// </summary>
        public ParameterDataCreator(int deviceId, bool isMainModule, bool isGroupMaster)
        {
            // Passes true to the reader when either flag is set. Init needs every FWVer to parse
            // as System.Version; otherwise the Version constructor throws.
            DdfInfoList = DiaReader.GetDdfInfos(deviceId, isMainModule || isGroupMaster);
            Init();
        }

        /// <summary>
        /// 透過DDF或是API抓取DDFInfoList傳入初始化
        /// </summary>
        public ParameterDataCreator(IEnumerable<IDdfInfo> ddfInfoList)
        {
            DdfInfoList = ddfInfoList;
            Init();
        }

        /// <summary>
        /// Copies another creator. The DDF info objects and the list of infos are shared by
        /// reference, while each parameter value is copied into a new list with its own
        /// association, so the two creators hold separate value lists.
        /// </summary>
        public ParameterDataCreator(ParameterDataCreator parameterDataCreator)
        {
            _ddfParameterValueList = new List<DdfParameterValue>();

            DdfInfo = parameterDataCreator.DdfInfo;
            DdfInfoList = parameterDataCreator.DdfInfoList;
            CurrentDdfVersion = parameterDataCreator.CurrentDdfVersion;

            foreach (var dataSetData in parameterDataCreator._ddfParameterValueList)
            {
                _ddfParameterValueList.Add(new DdfParameterValue(dataSetData));
            }
            _ddfParameterAssociation = new DdfParameterAssociation(_ddfParameterValueList, DdfInfo.Parameter.AssocParList);
        }

        /// <summary>
        /// 透過Load DDF檔案並初始化
        /// </summary>
        public bool LoadFromFile(string ddfPath, bool isOldDdfVersion)
        {
            // A missing file returns false and leaves the current state unchanged.
            if (!File.Exists(ddfPath))
            {
                return false;
            }

            // Exceptions from the reader or from Init, such as an unparseable version string, are
            // logged and reported as false.
            try
            {
                // The legacy flag is set on DdfReader for this read only and reset to false after
                // it.
                DdfReader.UseLegacyDdf(isOldDdfVersion);
                DdfInfoList = DiaReader.GetDdfInfos(ddfPath, true);
                DdfReader.UseLegacyDdf(false);
                Init();
            }
            catch (Exception e)
            {
                Log.Write(Level.Error, e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取得目前的Parmeter清單
        /// </summary>
        public IEnumerable<IDdfParameterValue> GetDdfParameterValuesList()
        {
            // Returns the live list, not a copy; after a version change the field holds a
            // different instance.
            return _ddfParameterValueList;
        }

        /// <summary>
        /// 取得目前Param Rw name的參數值
        /// </summary>
        /// <param name="paramRwName">Param Rw name</param>
        /// <returns></returns>
        public IEnumerable<IDdfParameterValue> GetDdfParameterValuesListForSpecificParaRwName(string paramRwName)
        {
            var paramList = new List<IDdfParameterValue>();

            if (DdfInfo == null)
            {
                return paramList;
            }

            // Looks up the named ParamRW entry in the current version's PLC settings. An unknown
            // name or no selected DDF gives an empty list.
            var paraRw = DdfInfo.UserDefine.PLC.ParamRWList
                .FirstOrDefault(x => x.Name == paramRwName);
            if (paraRw == null)
            {
                return paramList;
            }

            // ParamNo is split into parameter numbers, and the result keeps their order. A number
            // with no matching value adds a null entry rather than being skipped.
            foreach (var param in paraRw.ParamNo.SplitParamNoToList())
            {
                var value = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == param);
                paramList.Add(value);
            }

            return paramList;
        }

        /// <summary>
        /// 變更Ddf版本
        /// </summary>
        /// <param name="version">Ddf版本號</param>
        /// <returns>是否成功變更版本</returns>
        public bool ChangeDdfVersion(string version)
        {
            // This is an exact string match on FWVer, so "1.0" and "1.00" count as different
            // versions here.
            var ddfInfo = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == version);
            if (ddfInfo == null)
            {
                // The failure message takes the product type from the first entry of the list.
                var prodType = DdfInfoList.FirstOrDefault().Product.ProductInformation.ProdType;
                Log.Write(Level.Warning, string.Format(UserInterface.ChangeDdfVersionFail, version, prodType));
               Log.Write(Level.Debug, prodType + ": Change DDF version to " + version + " failed. Available version(s): " +
                               String.Join(", ", DdfInfoList.Select(x => x.Basic.FWVer).ToArray()));
                return false;
            }
            // DdfInfo must be set before InitialFWValue, which reads the product type from it. The
            // association is rebuilt afterward because InitialFWValue replaces the value list
            // instance.
            DdfInfo = ddfInfo;
            InitialFWValue(version);
            CurrentDdfVersion = version;
            _ddfParameterAssociation.Dispose();
            _ddfParameterAssociation = new DdfParameterAssociation(_ddfParameterValueList, DdfInfo.Parameter.AssocParList);
            return true;
        }

        /// <summary>
        /// 變更Ddf至最接近指定目標的版本號(較低)
        /// </summary>
        public bool ChangeToMostCompatibleDdfVersion(string targetVersion)
        {
            // Picks the highest listed version that is not above the target.
            return ChangeToClosetDdfVersion(targetVersion, true);
        }

        /// <summary>
        /// 變更Ddf至最接近指定目標的版本號(較低)
        /// <param name="targetVersion">指定目標的版本號</param>
        /// <param name="selectLowerVersion">是否選較低的版本</param>
        /// </summary>
        public bool ChangeToClosetDdfVersion(string targetVersion, bool selectLowerVersion)
        {
            if (!DdfInfoList.Any())
            {
                return false;
            }
            // The ordering here is numeric when the versions parse, so "1.10" comes after "1.9",
            // and falls back to a string comparison otherwise.
            var ddfVersions = DdfInfoList.Select(x => x.Basic.FWVer).OrderBy(q => q, Comparer<string>.Create(CompareVersion));
            if (!ddfVersions.Any())
            {
                return false;
            }
            // 若沒有大於該 Version 的版本，則取最新的
            var ddfVersion = ddfVersions.First();

            // The choice starts from the lowest version, which stays chosen when every version is
            // above the target. Example with versions 1.0, 1.2, 2.0 and target 1.5: with
            // selectLowerVersion true, 1.0 and 1.2 are taken and 2.0 stops the loop, giving 1.2.
            // With false, the assignment comes before the check, so 2.0 is taken and then stops
            // the loop, giving 2.0. A target above all versions gives 2.0 either way.
            foreach (var version in ddfVersions)
            {
                /* 若有與此版本號相同的版本則直接採用，不用再查找 */
                if (version == targetVersion)
                {
                    ddfVersion = targetVersion;
                    break;
                }

                if (!selectLowerVersion)
                {
                    ddfVersion = version;
                }

                if (CompareVersion(version, targetVersion) > 0)
                {
                    break;
                }

                if (selectLowerVersion)
                {
                    ddfVersion = version;
                }
            }

            // ddfVersion is always one of the list's FWVer strings, so this lookup finds a match.
            return ChangeDdfVersion(ddfVersion);
        }

        /// <summary>
        /// 取得最新的DDF版本號
        /// </summary>
        public string GetLatestDdfVersion()
        {
            // Throws when DdfInfoList is empty. It uses the same version ordering as
            // ChangeToClosetDdfVersion.
            return DdfInfoList.Select(x => x.Basic.FWVer).OrderBy(q => q, Comparer<string>.Create(CompareVersion)).Last();
        }

        private static int CompareVersion(string a, string b)
        {
            // A numeric comparison needs both strings to parse. If either fails, both are compared
            // as culture-sensitive strings.
            if (Version.TryParse(a, out var va) && Version.TryParse(b, out var vb))
            {
                return va.CompareTo(vb);
            }
            return string.Compare(a, b);
        }

        /// <summary>
        /// 變更Ddf至最新版本
        /// </summary>
        public bool ChangeToLatestDdfVersion()
        {
            // Unlike ChangeToClosetDdfVersion, this has no empty-list check.
            var maxVersion = GetLatestDdfVersion();
            return ChangeDdfVersion(maxVersion);
        }

        /// <summary>
        /// 重新讀取DDF
        /// </summary>
        /// <param name="deviceId">裝置ID</param>
        /// <param name="isMainModule">是否為Main</param>
        /// <param name="isGroupMaster">是否為Group Master</param>
        /// <returns>是否reload成功</returns>
        public bool ReloadDdf(int deviceId, bool isMainModule, bool isGroupMaster)
        {
            // After the re-read, the closest version at or below the previous CurrentDdfVersion is
            // chosen. Because the value list is not empty, InitialFWValue carries the current
            // values over to it.
            DdfInfoList = DiaReader.GetDdfInfos(deviceId, isMainModule || isGroupMaster);
            return ChangeToClosetDdfVersion(CurrentDdfVersion, true);
        }

        /// <summary>
        /// 所有關連設定值更改事件
        /// (被換為Public API，讓集電軟體再自行觸發)
        /// </summary>
        public void AssociationChange()
        {
            _ddfParameterAssociation.AssociationChange();
        }

        public bool SetValues(IEnumerable<(uint Param_N, string value, bool ignoreCommunicationMapping)> parameterList)
        {
            // An empty input returns true without resetting visibility or touching the
            // association.
            if (!parameterList.Any())
            {
                return true;
            }

            // Association handling stays suspended while the values are written. The finally block
            // resumes it even if a write throws.
            _ddfParameterAssociation.SuspendAssociationChange();

            // Every value, not only the written ones, is reset to visible and enabled before the
            // writes.
            _ddfParameterValueList.ForEach(x =>
            {
                x.Visible = true;
                x.Enabled = true;
            });

            try
            {
                bool successfulUpdateAllParam = true;

                foreach (var parameter in parameterList)
                {
                    // Param_N values not in the list are skipped and do not make the result false.
                    IDdfParameterValue ddfParameterValue = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == parameter.Param_N);
                    if(ddfParameterValue != null)
                    {
                        // &= does not short-circuit, so later parameters are still written after
                        // one fails; for example, results true, false, true give false.
                        successfulUpdateAllParam &= (ddfParameterValue as DdfParameterValue).SetCommunicationValue(parameter.value, parameter.ignoreCommunicationMapping);
                    }
                }

                return successfulUpdateAllParam;
            }
            finally
            {
                _ddfParameterAssociation.ResumeAssociationChange();
            }
        }

        private void Init()
        {
            // A fresh empty list makes InitialFWValue take its first-build branch.
            _ddfParameterValueList = new List<DdfParameterValue>();
            // Init starts from the lowest version in the list, and the change methods move on from
            // there.
            var maxDdfVersion = GetMinimumVersion();
            DdfInfo = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == maxDdfVersion);
            InitialFWValue(maxDdfVersion);
            CurrentDdfVersion = maxDdfVersion;
            _ddfParameterAssociation = new DdfParameterAssociation(_ddfParameterValueList, DdfInfo.Parameter.AssocParList);
        }

        private string GetMinimumVersion()
        {
            // Every FWVer must parse as System.Version; otherwise the Version constructor throws.
            var ddfVersions = DdfInfoList.Select(x => x.Basic.FWVer).ToList();
            if (!ddfVersions.Any())
            {
                return string.Empty;
            }

            var versionList = new List<Version>();
            foreach (var ddfVersion in ddfVersions)
            {
                var itemVersion = new Version(ddfVersion);
                versionList.Add(itemVersion);
            }
            // IndexOf returns the first entry equal to the minimum, and the original string is
            // returned rather than Version.ToString(), so it matches FWVer exactly in Init's
            // lookup. For example, "1.02" and "1.2" both parse to 1.2, and the earlier one wins.
            var index = versionList.IndexOf(versionList.Min());
            return ddfVersions[index];
        }

        private void InitialFWValue(string version)
        {
            var productInformation = DdfInfo.Product.ProductInformation;

            if (!_ddfParameterValueList.Any())
            {
                /* 第一次執行的第一個DDF版號，一定會是最早的 */
                foreach (var parameter in DdfInfo.Parameter.ParameterList.OrderBy(x => x.Id))
                {
                    // The first build follows the parameter Id order.
                    var value = new DdfParameterValue(parameter, DdfInfo.Product.ProductInformation.ProdType, true);
                    _ddfParameterValueList.Add(value);
                }
            }
            else
            {
                var tmpList = new List<DdfParameterValue>();
                // The parameter definitions come from the entry for version, while ProdType is
                // still read from DdfInfo. Both callers set DdfInfo to that same entry first.
                var currentDdfInfo = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == version);
                var ddfParameterList = currentDdfInfo.Parameter.ParameterList;
                foreach (var parameter in ddfParameterList)
                {
                    var value = new DdfParameterValue(parameter, DdfInfo.Product.ProductInformation.ProdType, true);
                    tmpList.Add(value);
                }

                // Only parameters present in both versions carry over their value, mapping and
                // comments. Parameters new to this version keep their defaults, and ones missing
                // from it are dropped.
                foreach (var parameter in _ddfParameterValueList)
                {
                    var findParameter = tmpList.FirstOrDefault(x => x.Param_N == parameter.Param_N);
                    if (findParameter != null)
                    {
                        findParameter.SetValue(parameter.Value);
                        findParameter.MappingInformation = parameter.MappingInformation;
                        findParameter.ResetUserComments();

                        // Comments are copied by index up to the new version's slot count. For
                        // example, three old comments into five slots leave slots 3 and 4 empty,
                        // while five old comments into three slots drop the last two.
                        for (int i = 0; i < findParameter.UserComments.Length; i++)
                        {
                            if (i >= parameter.UserComments.Length)
                            {
                                findParameter.SetUserComment(i, string.Empty);
                            }
                            else
                            {
                                findParameter.SetUserComment(i, parameter.UserComments[i]);
                            }
                        }
                    }
                }
                // The rebuilt list is sorted by Param_N, unlike the Id order of the first build,
                // and replaces the field's instance.
                _ddfParameterValueList = tmpList.OrderBy(x => x.Param_N).ToList();
            }


        }
    }
}
