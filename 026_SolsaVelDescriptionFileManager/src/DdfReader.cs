/*
 * Gives the rest of the manager one static entry point for DDF device description data. Almost
 * every method passes its arguments unchanged to one of two helpers and returns that helper's
 * result as is. DdfDbOperator serves the database side: it registers files, looks up device IDs by
 * product code, module ID, machine code or CPU code, reads names, icons and types, and links or
 * unlinks EDS and ESI records. DdfParser serves the file side: it reads a .ddf file on disk.
 * GetInstallRestrictions is the only method with logic of its own; it combines a parse with a
 * filter. The class holds no state, and the four hex ID string constants are only exposed for
 * callers to compare against.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser;
using SolsaVel.DescriptionFile.Parser.DDF;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// DDF読み込みクラス
    /// </summary>
    public static class DdfReader
    {
        #region 特殊なID

        /// <summary>
        /// AHBP08E1
        /// </summary>
        public const string AHBP08E1 = "0x000000013001";

        /// <summary>
        /// AHBP06E1
        /// </summary>
        public const string AHBP06E1 = "0x000000013002";

        /// <summary>
        /// AHBP08ER1
        /// </summary>
        public const string AHBP08ER1 = "0x000000013003";

        /// <summary>
        /// AHBP06ER1
        /// </summary>
        public const string AHBP06ER1 = "0x000000013004";

        #endregion


        #region 機能メソッド

        /// <summary>
        /// 製品コードからすでにDDFがデータベースに存在するか取得
        /// </summary>
        /// <param name="prodCode">製品コード</param>
        /// <returns>すでにデータベースにDDFファイルが存在する場合true</returns>
        public static bool CheckFileExistedByProdCode(string prodCode)
            => DdfDbOperator.CheckFileExistedByProdCode(prodCode);

        /// <summary>
        /// DDFジェネリックによるDDFが存在するかどうかの判定メソッド
        /// </summary>
        /// <param name="ddfDevice">ベンダー情報、ProductCode, ProductType, ProductRevisionを含んだDDFデータ</param>
        public static bool CheckFileExistedByDdfUnique(IDdfDevice ddfDevice)
            => DdfDbOperator.CheckFileIsAlreadyExists(ddfDevice);

        /// <summary>
        /// DDFファイルをデータベースに登録して、新規登録・更新したDDFファイルのDeviceIDを返却
        /// </summary>
        /// <param name="folderName">DDFファイルのフォルダ名</param>
        /// <param name="ddfInfoList">DDF情報リスト</param>
        /// <param name="isLock">situationをLockedにするかどうか</param>
        /// <returns>DDFファイルのデバイスID</returns>
        public static int ImportDdfAndGetDdfDeviceId(string folderName, List<IDdfInfo> ddfInfoList, bool isLock)
            => DdfDbOperator.ImportDdfAndGetDdfDeviceId(folderName, ddfInfoList, isLock);

        /// <summary>
        /// EDSによるDDFのDNIDの抜き出し
        /// </summary>
        public static MyResult<int> GetDeviceIdWithDdfByEdsUnique(uint vendCode, uint prodCode, uint prodType)
            => DdfDbOperator.GetDeviceIdWithDdfByEdsUnique(vendCode, prodCode, prodType);

        /// <summary>
        /// モジュールIDからデバイス名の返却
        /// </summary>
        /// <param name="moduleId">モジュールID</param>
        /// <param name="machineCodeType">機器コードの種類</param>
        public static MyResult<string> GetDeviceNameByModuleId(string moduleId, MachineCodeType machineCodeType)
            => DdfDbOperator.GetDeviceNameByModuleId(moduleId, machineCodeType);

        /// <summary>
        /// 旧DDFの利用フラグ
        /// <para>クラッシュ対策メソッド</para>
        /// </summary>
        /// <param name="isLegacyDdf">旧DDFの利用フラグ</param>
        public static void UseLegacyDdf(bool isLegacyDdf)
            => DdfParser.UseLegacyDdf(isLegacyDdf);

        /// <summary>
        /// DDFのファイル（.ddf）の中にある情報を取得する
        /// </summary>
        /// <param name="filePath">DDFファイルパス</param>
        /// <param name="cpuFirst">true:CPU情報を最初に持ってくる</param>
        /// <returns>ファイル内にある特徴的な情報リスト</returns>
        public static MyResult<IReadOnlyList<IDdfInfo>> GetDdfInfoList(string filePath, bool cpuFirst = true)
            => DdfParser.GetDdfInfoList(filePath, cpuFirst);

        /// <summary>
        /// CPU製品コードからCpuコードを返却
        /// </summary>
        /// <param name="prodCode">ProductCode</param>
        /// <returns>CPUコード</returns>
        public static MyResult<string> GetCpuCodeByProductCode(string prodCode)
            => DdfDbOperator.GetCpuCodeByProductCode(prodCode);

        /// <summary>
        /// DDFのファイルパスを返却
        /// </summary>
        /// <param name="deviceId">DevicdID</param>
        /// <returns>ファイルパス</returns>
        internal static string GetDdfFilePath(int deviceId)
            => DdfDbOperator.GetDdfFilePath(deviceId);

        /// <summary>
        /// ProdCodeと同じProdCodeとDetailModuleTypeタイプのProductCodeの入ったリストの返却
        /// </summary>
        /// <param name="prodCode">ProductCode</param>
        /// <returns>ProductCodeの入ったリスト</returns>
        internal static IList<DeviceViewProductInfo> GetProductListByCpuProdCode(string prodCode)
            => DdfDbOperator.GetProductListByCpuProdCode(prodCode);

        #endregion


        #region ふりわけ用のメソッド

        /// <summary>
        /// 詳細なモジュールタイプの返却
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <param name="isCpuFirst">CPUを上に持ってくる場合True</param>
        /// <returns>詳細なモジュールタイプ</returns>
        internal static DetailModuleType GetDetailModuleTypeByDdfDeviceId(int ddfDeviceId, bool isCpuFirst)
            => DdfDbOperator.GetDetailModuleTypeByDdfDeviceId(ddfDeviceId, isCpuFirst);

        /// <summary>
        /// デバイス名の返却
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <returns>デバイス名</returns>
        internal static string GetDeviceName(int ddfDeviceId)
            => DdfDbOperator.GetDeviceName(ddfDeviceId);

        /// <summary>
        /// デバイス説明の返却
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <returns>デバイス説明</returns>
        internal static string GetDeviceDescription(int ddfDeviceId)
            => DdfDbOperator.GetDeviceDescription(ddfDeviceId);

        /// <summary>
        /// ProductCodeの返却
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <returns>ProdCode</returns>
        internal static string GetProductCodeByDdfDeviceId(int ddfDeviceId)
            => DdfDbOperator.GetProductCodeByDdfDeviceId(ddfDeviceId);

        /// <summary>
        /// IconListから画像の取出し
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <param name="attribute">ProductCatalogのS/I/P/Nの指定</param>
        /// <returns>Iconリストからデフォルトあるいは条件分岐してIconを返却</returns>
        internal static Image GetProductIcon(int ddfDeviceId, string attribute)
            => DdfDbOperator.GetProductIcon(ddfDeviceId, attribute);

        /// <summary>
        /// 最小通訊単元用のProductList取出し
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <returns>通訊単元用の製品リスト情報</returns>
        internal static CpuProductInfo GetNetworkViewProductInfo(int ddfDeviceId)
            => DdfDbOperator.GetNetworkViewProductList(ddfDeviceId);

        /// <summary>
        /// CPUのデバイスタイプ取出し
        /// </summary>
        /// <param name="ddfDeviceId">DDFデバイスID</param>
        /// <returns>CPUデバイスタイプ</returns>
        internal static RoughProductSeries GetDeviceType(int ddfDeviceId)
            => DdfDbOperator.GetDeviceType(ddfDeviceId);

        /// <summary>
        /// CPUのデバイスタイプ取出し
        /// </summary>
        /// <param name="cpuCode">CPUコード</param>
        /// <returns>CPUデバイスタイプ</returns>
        internal static DeviceType GetDeviceType(string cpuCode)
            => DdfDbOperator.GetDeviceTypeByCpuCode(cpuCode);

        #region EditControlViewModelBaseから入力されたProdCode取出し用

        /// <summary>
        /// ProdNameからDDFのうち、Prog_NameがProduct_CodeのものをProduct_IDを返却
        /// </summary>
        /// <param name="prodName">ProductName</param>
        /// <returns>ProductID</returns>
        internal static int GetDdfDeviceId(string prodName)
            => DdfDbOperator.GetDdfDeviceId(prodName);

        #endregion

        #region EditLowerLevelDeviceDialogViewModel用

        /// <summary>
        /// CPUModuleUIDで指定されたProductIDを返却
        /// </summary>
        /// <param name="cpuModuleNo">CpuModuleNo</param>
        /// <returns>ProductID</returns>
        internal static int GetDeviceIdByCpuModuleNo(string cpuModuleNo)
            => DdfDbOperator.GetDeviceIdByCpuModuleNo(cpuModuleNo);

        /// <summary>
        /// CPUCodeで指定されたデバイスタイプの返却
        /// </summary>
        /// <param name="cpuCode">CPUモジュールコードもしくは製品コード</param>
        /// <returns>デバイスタイプ</returns>
        internal static DeviceType GetCpuDeviceTypeByCpuCode(string cpuCode)
            => DdfDbOperator.GetCpuDeviceTypeByCpuCode(cpuCode);

        #endregion

        /// <summary>
        /// 機器IDからDNIDを返却
        /// </summary>
        /// <param name="moduleId">機器IDもしくは電源の場合は（170・180）機器IDもしくは（270・280）機器ID</param>
        /// <param name="series">SV2もしくはSV3</param>
        /// <returns>DNID</returns>
        internal static MyResult<int> GetDdfDeviceIdByMachineCode(string moduleId, string series)
            => DdfDbOperator.GetDdfDeviceIdByModuleMachineCode(moduleId, series);

        /// <summary>
        /// 電源のMachineCodePwrからDDFDeviceIdを返却
        /// </summary>
        /// <param name="moduleId">電源の機器ID</param>
        /// <returns>DDF</returns>
        internal static int GetDeviceIdByMachineCodePwr(string moduleId, string series)
            => DdfDbOperator.GetDeviceIdByMachineCodePwr(moduleId, series);

        /// <summary>
        /// ProdCodeに指定の列からProductVersionの最も若い機器を抽出
        /// </summary>
        internal static MyResult<int> GetDeviceIdByProdCode(string prodCode)
            => DdfDbOperator.GetDeviceIdByProdCode(prodCode);

        /// <summary>
        /// 製品クラスと製品コードからProductIDを返却
        /// </summary>
        /// <param name="prodClass">製品クラス</param>
        /// <param name="prodCode">製品コード</param>
        /// <returns>ProductID</returns>
        internal static MyResult<int> GetDdfDeviceIdByDdfUnique(string prodClass, string prodCode)
            => DdfDbOperator.GetDdfDeviceIdByDdfUnique(prodClass, prodCode);

        /// <summary>
        /// 機能カード名からProductIDを返却
        /// </summary>
        /// <param name="functionCardName">機能カード名</param>
        /// <returns>ProductID</returns>
        internal static int GetFunctionCardDeviceId(string functionCardName)
            => DdfDbOperator.GetFunctionCardDeviceId(functionCardName);

        /// <summary>
        /// 未知のデバイスかどうか判定
        /// </summary>
        /// <param name="ddfDeviceId">未知のデバイスか判別するDdfDeviceId</param>
        /// <returns>nullの場合True</returns>
        internal static bool IsUnknownDevice(int ddfDeviceId)
            => DdfDbOperator.IsUnknownDevice(ddfDeviceId);

        #endregion


        #region mdb編集メソッド

        /// <summary>
        /// DdfのExistの削除メソッド
        /// </summary>
        /// <param name="ddfDeviceID">DDF削除するDDFのDDFの通し番号</param>
        internal static void RemoveDdfRow(int ddfDeviceID)
            => DdfDbOperator.RemoveRow(ddfDeviceID);

        /// <summary>
        /// TreeViewで使うDeviceの通し番号を0から始めるために使うローカルメソッド
        /// ※ CreateProjectLocalDBの中で1回のみ使用する。
        /// プロジェクトファイルのDevice_Seqを0から始めるのに使用。
        /// </summary>
        internal static void ResetAll()
            => DdfDbOperator.ResetAll();

        #endregion


        #region 機能的なメソッド

        /// <summary>
        /// ProdName相当の文字と詳細モジュールの種類が同じ全てのProductCodeの入った製品情報リストの返却
        /// </summary>
        /// <param name="deviceName">デバイス名もしくはプロダクト名</param>
        /// <param name="detailModuleType">デバイスの詳細タイプ</param>
        /// <returns>製品情報DTOのリスト</returns>
        internal static IList<DeviceViewProductInfo> GetProductListByDetailModuleType(string deviceName, DetailModuleType detailModuleType)
            => DdfDbOperator.GetProductListByProdCodeAndDetailModuleType(deviceName, detailModuleType);

        /// <summary>
        /// DDFのレコードにEDS_FULLNAMEを追加
        /// </summary>
        /// <param name="ddfId">ddfFileのuniqueID</param>
        /// <param name="edsId">edsFileのuniqueID</param>
        /// <returns>
        /// エラーがあれば、iResult.Errorの中に入ったMyResult
        /// </returns>
        internal static MyResult CreateRelationShipWithEds(int ddfId, int edsId, IEds eds)
            => DdfDbOperator.CreateRelationShipWithEds(ddfId, edsId, eds);
        
        /// <summary>
        /// EDS_FULLNAMEをNULLに更新
        /// </summary>
        internal static void RemoveRelationshipWithEds(int edsId)
            => DdfDbOperator.RemoveRelationshipWithEds(edsId);
        
        /// <summary>
        /// EDSが登録されている製品の情報を取得する
        /// </summary>
        /// <returns>EDSにリレーションされている情報</returns>
        internal static IEnumerable<(int ddfDeviceId, IEds eds)> GetEdsWithDdfDeviceIdList()
            => DdfDbOperator.GetEdsWithDdfDeviceIdList();

        /// <summary>
        /// 該当DDFの登録されているEDSリストの返却
        /// </summary>
        /// <param name="ddfDeviceID">DdfDevice通し番号</param>
        /// <returns>編集されたEDSリスト</returns>
        internal static List<IEds> GetEdsListInDdf(int ddfDeviceID)
            => DdfDbOperator.GetEdsListInDdf(ddfDeviceID);

        /// <summary>
        /// DDFのレコードにESI_FULLNAMEを追加
        /// </summary>
        /// <param name="ddfId">ddfFileのuniqueID</param>
        /// <param name="esiId">esiFileのuniqueID</param>
        /// <returns>
        /// エラーがあれば、iResult.Errorの中に入ったMyResult
        /// </returns>
        internal static MyResult CreateRelationShipWithEsi(int ddfId, int esiId, IEsi esi)
            => DdfDbOperator.CreateRelationShipWithEsi(ddfId, esiId, esi);

        /// <summary>
        /// ESI_FULLNAMEをNULLに更新
        /// </summary>
        internal static void RemoveRelationshipWithEsi(int esiId)
            => DdfDbOperator.RemoveRelationshipWithEsi(esiId);

        /// <summary>
        /// ESIが登録されている製品の情報を取得する
        /// </summary>
        /// <returns>ESIにリレーションされている情報</returns>
        internal static IEnumerable<(int ddfDeviceId, IEsi esi)> GetEsiWithDdfDeviceIdList()
            => DdfDbOperator.GetEsiWithDdfDeviceIdList();

        /// <summary>
        /// 該当DDFの登録されているESIリストの返却
        /// </summary>
        /// <param name="ddfDeviceID">DdfDevice通し番号</param>
        /// <returns>編集されたESIリスト</returns>
        internal static List<IEsi> GetEsiListInDdf(int ddfDeviceID)
            => DdfDbOperator.GetEsiListInDdf(ddfDeviceID);

        /// <summary>
        /// Ddfファイルからインストール条件を取得する
        /// </summary>
        internal static IEnumerable<IInstallRestrictions> GetInstallRestrictions(string filePath)
        {
            // A missing file is reported as null rather than as an empty list. A caller can then
            // tell "nothing could be read" apart from "the file was read but defines no
            // restrictions", which gives an empty list. Callers must check for null before
            // enumerating the result. For example, a path to a deleted file returns null here
            // without the parser ever being called.
            if (!File.Exists(filePath))
                return null;

            // Asks the parser, the same class that backs GetDdfInfoList, for the user-defined
            // entries of the file. The result is wrapped in a MyResult: Result is the success flag
            // and ReturnValue holds the parsed entries. The second argument is passed as a fixed
            // literal, so every call from this method uses the same parser option.
            var iResult = DdfParser.GetDdfUserDefineList(filePath, true);
            // A failed parse also returns null, the same as a missing file. Whatever error
            // information iResult carries is dropped here, so a caller that needs to know why
            // reading failed has to call the parser itself.
            if (!iResult.Result)
                return null;

            // The parsed entries are copied into a List so that the List-only ForEach below can
            // run over them. The copy also means the parser's sequence is enumerated exactly once.
            // A second, separate list collects the output, so the parser's entries are only read
            // and never changed.
            var ddfList = iResult.ReturnValue.ToList();
            var result = new List<IInstallRestrictions>();
            // Walks the entries in the order the parser returned them. Each entry adds at most one
            // item, so the output keeps the same relative order as the file's entries but may be
            // shorter than them.
            ddfList.ForEach(ddfInfo =>
            {
                // The install restrictions sit under the PLC part of each entry's user-defined
                // data. The property chain is followed directly, so every entry the parser returns
                // is expected to have both UserDefine and PLC filled in.
                var pl = ddfInfo.UserDefine.PLC.InstallRestrictions;
                // Entries without install restrictions are skipped, so the returned sequence never
                // contains null items. For example, if the parser yields three entries and only
                // the second lacks restrictions, the result holds two items: the first entry's
                // restrictions followed by the third's.
                if (pl != null)
                    result.Add(pl);
            });
            // The list is returned typed as IEnumerable, so callers see a read-only sequence even
            // though the object is a List. It is empty, not null, when the file parsed but no
            // entry had restrictions. Null comes back only from the two early exits above.
            return result;
        }
        #endregion
    }
}
