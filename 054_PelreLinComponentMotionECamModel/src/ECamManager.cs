/*
 * Holds the list of cams for one device and coordinates the helpers around it. The constructor
 * builds, through overridable factory methods, the shared properties, the configuration that
 * parses into them, and the application and API function objects. AddNewECam, AddExistECamData,
 * DeleteECam and paste update the list, raise the manager's modified flag and send a data-change
 * notice through the application object when it implements ICommponentDataChangedMethod. Saving,
 * loading, source-code dumps and copying work only when the derived class also implements
 * IECamFileManager, which supplies the readers and writers; otherwise they return empty results or
 * do nothing.
 */
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Designer.Application.Package.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model
{
	/// <summary>
	/// Control的功能都聚集合到這類別
	/// </summary>
	public abstract class ECamManager : IECamManager, IComponentManager, IDisposable, IManagerFile
	{
		#region Member variables.
		/// <summary>
		/// 數位凸輪清單
		/// </summary>
		protected readonly List<IECamData> _ECamList;

		/// <summary>
		/// 是否修改
		/// </summary>
		private ReferenceBool _IsModify = new ReferenceBool();

		/// <summary>
		/// 是否連線中
		/// </summary>
		private ReferenceBool _IsOnline = new ReferenceBool();
		#endregion

		#region Constructor Destructor 建構子解構子
		/// <summary>
		/// 建構子
		/// </summary>
		public ECamManager(string deviceName)
		{
			_ECamList = new List<IECamData>();
			// Order matters: the configuration factory receives the properties just built. These
			// factories are virtual calls made from the base constructor, so a derived override
			// runs before the derived class's own constructor body and cannot rely on fields that
			// body sets.
			Properties = CreateProperties(deviceName);
			Configuration = CreateConfiguration(Properties);
			AppImpFuncObj = CreateAppImpFuncObject();
			APIFuncObj = CreateApiFuncObject();
			_IsModify.Value = false;
			_IsOnline.Value = false;
		}

		/// <summary>
		/// Dispose method. 釋廢物件
		/// </summary>
        public void Dispose()
		{
			// Disposes every cam and empties the list before the derived cleanup hook runs.
			RemoveAllECamDatas();

			DoDispose();
		}
		#endregion

		#region Public properties 公開屬性
		/// <summary>
		/// 設備型號名稱。
		/// </summary>
		public DeviceProfile Profile
		{
			get;
			protected set;
		}

		/// <summary>
		/// 是否修改
		/// </summary>
		public ReferenceBool IsModified { get { return this._IsModify; } }

		/// <summary>
		/// PLC 是否連線中
		/// </summary>
		public ReferenceBool IsOnlineState { get { return _IsOnline; } }
		/// <summary>
		/// 數位凸輪設備共同參數管理類別。
		/// </summary>
		public IECamProperties Properties { get; }

		/// <summary>
		/// 數位凸輪設備共同設定類別。
		/// </summary>
		public IECamConfiguration Configuration { get; }

		/// <summary>
		/// 數位凸輪設備Application Function功能類別。
		/// </summary>
		public IAppImpFuncObject AppImpFuncObj { get; }

		/// <summary>
		/// 數位凸輪設備PLC Function功能類別。
		/// </summary>
		public IMotionAPIObject APIFuncObj { get; }
		#endregion

		#region Public methods 公開方法
		/// <summary>
		/// 異動設定物件的設備型號名稱。
		/// </summary>
		/// <param name="newDeviceName"></param>
		public void ChangeDeviceNameTo(string newDeviceName)
        {
            // No-op when the properties are not an ECamProperties.
            var ECamProp = (this.Properties as ECamProperties);
			if ( ECamProp != null)
			{
                ECamProp.DeviceName = newDeviceName;
            }
		}

		/// <summary>
		/// 設定物件是否有更動
		/// </summary>
		/// <param name="modifyFlag"></param>
		public void SetModified(bool modifyFlag)
		{
			this._IsModify.Value = modifyFlag;
		}

		/// <summary>
		/// 創建一個數位凸輪物件
		/// </summary>
		/// <returns></returns>
		public abstract IECamData CreateECamData();

		/// <summary>
		/// 取得運動軸群集合。
		/// </summary>
		/// <returns>運動軸群集合。</returns>
		public IEnumerable<IECamData> GetECamDatas()
		{
			// Returns the live list rather than a copy, so callers see later changes, and adding
			// or removing cams while enumerating it makes the enumerator throw.
			return this._ECamList;
		}

		/// <summary>
		/// 新增數位凸輪物件
		/// </summary>
		/// <param name="ecamData"></param>
		virtual public void AddNewECam(IECamData ecamData)
		{
			// Only ECamData instances are accepted; any other IECamData is ignored with no flag or
			// notice. The cam is initialized from the device defaults and given its default
			// control points before it joins the list, then both the cam and the manager are
			// marked modified.
			ECamData dataObj = ecamData as ECamData;
			if (dataObj != null)
			{
				//初始化
                dataObj.Initialize();

				//創建預設控制點
				dataObj.CreateDefaultControlPoints();

				//加入管理清單
				this._ECamList.Add(dataObj);

				//設定for 檔案管理員
				dataObj.SetModified(true);

				//設定物件是否有更動
				SetModified(true);

				//通知資料變更
				if (this.AppImpFuncObj is ICommponentDataChangedMethod)
				{
					((ICommponentDataChangedMethod)this.AppImpFuncObj).InformApplicationDataChanged(new ECamDataAdd(this, new List<IECamData>() { dataObj }));
				}
            }
		}

		/// <summary>
		/// 加入到數位凸輪管理物件列表
		/// </summary>
		/// <param name="ecamDataList"></param>
		virtual public void AddExistECamData(IEnumerable<IECamData> ecamDataList)
		{
			//加入管理清單
			this._ECamList.AddRange(ecamDataList);

			//設定物件是否有更動
			SetModified(true);

			//通知資料變更
			if (this.AppImpFuncObj is ICommponentDataChangedMethod)
			{
				((ICommponentDataChangedMethod)this.AppImpFuncObj).InformApplicationDataChanged(new ECamDataAdd(this, ecamDataList));
			}
		}

		/// <summary>
		/// 加入到數位凸輪管理物件列表(舊版專案若無使用到可以使用此API，若有使用到請參考AddExistECamData(IEnumerable<IECamData>)加入通知DataChange的通知機制)
		/// </summary>
		/// <param name="ecamData"></param>
		public void AddECam(IECamData ecamData)
		{
			// Unlike the other add methods, this only appends: no modified flag and no data-change
			// notice.
			this._ECamList.Add(ecamData);
		}

		/// <summary>
		/// 刪除一個數位凸輪物件
		/// </summary>
		/// <param name="ecamData"></param>
		virtual public void DeleteECam(IECamData ecamData)
		{
			// A null cam is ignored, and the removed cam is not disposed here. Remove returns
			// false for a cam that is not in the list, yet the flag and notice below still follow.
			if (ecamData != null)
			{
				this._ECamList.Remove(ecamData);

				//設定物件是否有更動
				SetModified(true);

				//通知資料變更
				if (this.AppImpFuncObj is ICommponentDataChangedMethod)
				{
					((ICommponentDataChangedMethod)this.AppImpFuncObj).InformApplicationDataChanged(new ECamDataRemove(this, new List<IECamData>() { ecamData }));
				}
			}
		}

		/// <summary>
		/// 刪除所有數位凸輪物件
		/// </summary>
		virtual public void RemoveAllECamDatas()
		{
			// Each cam is disposed before the list is cleared; no modified flag or notice is
			// raised.
			foreach (IECamData ecam in _ECamList)
			{
				ecam.Dispose();
			}
			this._ECamList.Clear();
		}

		/// <summary>
		/// 執行Copy ECam
		/// </summary>
		public string Copy(IEnumerable<IECamData> camList)
		{
			return this.DoCopy(camList);
		}

		/// <summary>
		/// 執行Paste ECam
		/// </summary>
		public List<IECamData> Paste(string xml)
		{
			return this.DoPaste(xml);
		}

		/// <summary>
		/// 取得目前沒有用的EcamId
		/// </summary>
		/// <returns></returns>
		public IEnumerable<int> GetECamUnUsedIDList()
		{
			// Candidate ids run from 1 to MaxSupportECamNumber, and each id held by a cam is
			// removed. For example, a maximum of 4 with cams holding 1 and 3 gives [2, 4]. Ids
			// outside that range, such as 0, remove nothing, and a maximum of 0 gives an empty
			// list.
			List<int> unusdIdCams = Enumerable.Range(1, this.Properties.MaxSupportECamNumber).ToList();
			foreach (IECamData ecamData in _ECamList)
			{
				if (unusdIdCams.Contains(ecamData.Id.Value))
				{
					unusdIdCams.Remove(ecamData.Id.Value);
				}
			}

			return unusdIdCams;
		}

		/// <summary>
		/// 執行產生可用新數位凸輪名稱
		/// </summary>
		public string GenerateNewECamNameByKeyword(string keyword, bool isCopy = false)
		{
			// Stays empty unless the API object is an ECamAPIFuncObject and the application object
			// is an ECamAppImpFuncObject.
			string retVal = string.Empty;
			var ecamApi = this.APIFuncObj;
			var apiObject = ecamApi as ECamAPIFuncObject;
			if (apiObject != null)
			{
				var ecamApp = this.AppImpFuncObj as ECamAppImpFuncObject;
				if (ecamApp != null)
				{
					var identifierChecker = ecamApp.IdentifierCheckHelper;
					// A name counts as new when no cam in this manager already uses it, the
					// checker does not report it as repeated, and the checker's rule accepts it;
					// this predicate is passed to the identifier utilities.
					Func<string, bool> isNewID = (str) => {
						return
						!apiObject.IsIdentifierExists(str) &&
						!identifierChecker.IsIdentifierNameRepeat(str) &&
						identifierChecker.IsIdentifierNameRuleValid(str);
					};

					var tmpProp = (this.Properties as ECamProperties);
					// When cam names are read-only, every call returns the same fixed name,
					// whatever the keyword, the copy mode, or whether that name is already used.
					if (tmpProp != null && tmpProp.IsEcamNameReadOnly == true)
					{
						retVal = ComponentECamXmlKeyWords.KeyGeneral_ECamName;
					}
					else
					{
						if (!isCopy)
						{
							retVal = IdentifierUtils.GenerateNewIdentifier(keyword, isNewID);
						}
						else
						{
							retVal = IdentifierUtils.GenerateNewIdentifierWithCopy(keyword, isNewID);
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// 將資料以原始碼的形式傳回(Ecam interface見IECamFileManager.cs)
		/// </summary>
		/// <returns></returns>
		public virtual string DumpSourceCodeToXML()
		{
			string retVal = string.Empty;
			// Returns an empty string when the manager is not an IECamFileManager.
			if (this is IECamFileManager)
			{
				var fMgr = (this as IECamFileManager).CreateFileWriter();
				retVal = fMgr.GetSourceCodeXmlToString();
			}
			return retVal;
		}
		//把原始碼餵回應用端的函式(Ecam interface見IECamFileManager.cs)
		public virtual void LoadSourcodeFromXml(string xml)
		{
			if (this is IECamFileManager)
			{
				var fMgr = (this as IECamFileManager).CreateFileReader();
				fMgr.ParseSourceCodeFromXmlString(xml);
			}

		}

		/// <summary>
		/// 將資料以檔案的形式傳回
		/// </summary>
		/// <returns></returns>
		public virtual byte[] CreateSaveFileData()
		{
            // Returns null, not an empty array, when the manager is not an IECamFileManager.
            if (this is IECamFileManager iECamMgr)
            {
                return iECamMgr.CreateFileWriter().CreateFileData();
            }
            return null;
		}

		/// <summary>
		/// 匯入檔案
		/// </summary>
		public virtual void LoadFileData(byte[] data)
		{
			try
			{
                // When restoring fails, every cam in the list is disposed and removed, including
                // cams present before the load, and the exception is rethrown.
                if (this is IECamFileManager iECamMgr)
				{
					iECamMgr.CreateFileReader().RestoreFileData(data);
				}
			}
			catch(Exception ex)
			{
				//把還原回來多餘的Ecam移除掉，
                this.RemoveAllECamDatas();
				throw ex;
			}


		}

        /// <summary>
        /// 判斷是不是同個DeviceProfile
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSameDeviceProfile(string deviceProfile)
		{
			// Exact, case-sensitive comparison of the profile's ToString text with the given
			// string.
			return this.Profile.ToString().Equals(deviceProfile);
		}

		/// <summary>
		/// 設定是否為連線狀態
		/// </summary>
		/// <param name="enable"></param>
		internal void SetOnlineState(bool enable)
		{
			this._IsOnline.Value = enable;
		}
		#endregion

		#region Protected method 衍生物件提供使用的方法
		/// <summary>
		/// 創建設定物件(衍生物件需實作)
		/// </summary>
		/// <param name="properties"></param>
		/// <returns></returns>
		protected virtual IECamConfiguration CreateConfiguration(IECamProperties properties)
		{
			return new ECamConfiguration(properties);
		}

        /// <summary>
        /// 創建Properities(衍生物件需實作)
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        protected abstract IECamProperties CreateProperties(string deviceName);

		/// <summary>
		/// 創建AppImp func object(衍生物件需實作)
		/// </summary>
		/// <returns></returns>
		protected abstract IAppImpFuncObject CreateAppImpFuncObject();

		/// <summary>
		/// 創建APIFunc Object(衍生物件需實作)
		/// </summary>
		/// <returns></returns>
		protected abstract IMotionAPIObject CreateApiFuncObject();

		/// <summary>
		/// 執行Copy Routing(衍生物件可實作，若無實作提供預設值)
		/// </summary>
		/// <param name="camList"></param>
		/// <returns></returns>
		protected virtual string DoCopy(IEnumerable<IECamData> camList)
		{
			string copyTxt = string.Empty;

            // Without an IECamFileManager, the copy text is an empty string.
            if (!(this is IECamFileManager iECamMgr))
			{
				return copyTxt;
			}
            var fileMgr = iECamMgr.CreateFileWriter();
            SourceCodeXmlFormatWriter atomWriter = new SourceCodeXmlFormatWriter();

			//1.取得copy data的宣告xml
			fileMgr.GetCopyDataFormat(atomWriter);

			//2.將數位凸輪Object塞到xml內
			foreach (IECamData ecam in camList)
			{
				if (ecam != null)
				{
					// Each element is created from the writer's own document, which XmlDocument
					// requires before AppendChild can attach it to the data pool node; null
					// entries are skipped.
					var eCamNode = (ecam as ECamData).ToXmlElement(atomWriter.GetXmlDocument());
					atomWriter.GetECamDataPoolNode().AppendChild(eCamNode);
				}
			}

			//3.取得xml string
			System.IO.StringWriter sw = new System.IO.StringWriter();
			// The writer's document is serialized into the StringWriter and returned as the copy
			// text.
			System.Xml.XmlTextWriter xmlWrt = new System.Xml.XmlTextWriter(sw);
			atomWriter.GetXmlDocument().WriteTo(xmlWrt);
			copyTxt = sw.ToString();
			return copyTxt;
		}

		/// <summary>
		/// 執行Paste ECam(衍生物件可實作，若無實作提供預設值)
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		protected virtual List<IECamData> DoPaste(string xml)
		{
			//把東西push進Ecam Manager
			List<IECamData> rtnECamList = new List<IECamData>();
			// Paste fails before any change when the copied text comes from a different device
			// profile.
			var xmlFormatReader = new SourceCodeXmlFormatReader(xml);


			//1.先確認型號是否相同
			if (!IsSameDeviceProfile(xmlFormatReader.GetDeviceProfile()))
			{
				throw new Exception(Common.MultiLangMsg.ResourceGeneral.NotSupportPasteObject);
			}

			try
			{
			// When IsCheckMaxSupportECamNumberWhenAdding is set, the limit is checked once per
			// element before a cam is created. With a maximum of 8 and 7 cams, the first element
			// is pasted and the second throws; cams already pasted stay in the list, and the
			// finally block still reports them.
			foreach (object obj in xmlFormatReader.GetECamDataPoolNode())
			{
				//確認ECam數量
				if ((this.Properties as ECamProperties).IsCheckMaxSupportECamNumberWhenAdding)
				{
					if (this._ECamList.Count + 1 > this.Properties.MaxSupportECamNumber)
					{
						throw new Exception(Common.MultiLangMsg.ResourceECam.EcamNumberExceedsLimit + this.Properties.MaxSupportECamNumber.ToString());
					}
				}

				// The name is generated in copy mode from the copied identifier; an element
				// without that attribute ends with an empty name.
				XmlElement ecamXmlElement = (XmlElement)obj;

				//2.如果paste同樣型號，取得ecam Id並且確認識別名稱是否可用(有重複要加上「_copy_上數來第幾個_」)
				string newECamName = string.Empty;
				if (ecamXmlElement.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataIdentifier))
				{
					//取得關鍵字
					var keyword = ecamXmlElement.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataIdentifier);
					newECamName = GenerateNewECamNameByKeyword(keyword, true);
				}

				//3.重新創建一個Data物件
				IECamData ecamData = this.CreateECamData();

				//4.第二個如果都ok推到ecamManager內
				this.AddECam(ecamData);
				// Listed at once, so a cam left in the list by a later throw is in the notice too.
				rtnECamList.Add(ecamData);

				//5.deserialize from xml elements
				(ecamData as ECamData).FromXmlElement(ecamXmlElement);

				//6.重新塞入物件
				ecamData.IdentifierName.RString = newECamName;
				//先清除id，避免佔用未使用的id
				ecamData.Id.Value = 0;
				// Zeroing first means the id copied in by FromXmlElement is not counted as taken,
				// since 0 is outside the candidate range. For example, with existing cams holding
				// 1 and 2 and a maximum of at least 3, a copied cam gets 3. If no id is free,
				// First throws and the finally block still sends the notice.
				ecamData.Id.Value = this.GetECamUnUsedIDList().First();
			}
			}
			finally
			{

			//Count大於0才通知manager內有更動
			if (rtnECamList.Count > 0)
			{
				//for Undo redo 通知有修改
				SetModified(true);

				//通知資料變更
				if (this.AppImpFuncObj is ICommponentDataChangedMethod)
				{
					((ICommponentDataChangedMethod)this.AppImpFuncObj).InformApplicationDataChanged(new ECamDataAdd(this, rtnECamList));
				}
			}
			}
			// Returns the cams added by this call, in paste order.
			return rtnECamList;
		}

		/// <summary>
		/// 釋放物件(衍生物件需實作)
		/// </summary>
		protected virtual void DoDispose()
		{
		}
		#endregion
	}
}
