using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.ECamDataProperties;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using System;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model
{
	/// <summary>
	/// Class that describes a cam
	/// 描述凸輪相關資訊之類別
	/// </summary>
	public abstract class ECamData : PropertyObservable, IECamData, IDisposable
	{
		#region Member variables 成員變數
		/// <summary>
		/// ECam物件參考
		/// </summary>
		private ECamManager _ECamManager;
		/// <summary>
		/// Control Point管理員
		/// </summary>
		private NodeControlPointManager _ControlPointManager;
		/// <summary>
		/// Tappet Group管理員
		/// </summary>
		private NodeTappetGroupManager _NodeTappetDataGroupMgr;
		/// <summary>
		/// 是否為週期性
		/// </summary>
		private bool _IsPeriodic;
		#endregion

		#region Delegate member variables 事件函數
		/// <summary>
		/// Reload Control 
		/// </summary>
		protected Action<bool> ReloadControl;
		#endregion

		#region Constructor Destructor 建構子解構子
		/// <summary>
		/// 建構子
		/// </summary>
		public ECamData(ECamManager eCamMgr)
		{
			//指派物件
			this._ECamManager = eCamMgr;
			// Managers are created before Initialize, because setting IsPeriodic there calls into
			// the control point manager.
			this.SecurityMgr = new CSecurityManager();
			this._ControlPointManager = new NodeControlPointManager(this);
			this._NodeTappetDataGroupMgr = new NodeTappetGroupManager(this);

			//註冊事件
			this._UndoRedoManager.PropertyChanged += this.UpdateIsModify;
			// Start unmodified and offline.
			this._IsModify.Value = false;
			_IsOnline.Value = false;

			this.Initialize();
		}

		/// <summary>
		/// Dispose method. 釋廢物件
		/// </summary>
		public void Dispose()
		{
			//反註冊事件
			this._UndoRedoManager.PropertyChanged -= this.UpdateIsModify;
			this.DoDispose();

		}
		#endregion

		#region Public properties 公開屬性
		/// <summary>
		/// 是否修改品質變數
		/// </summary>
		private ReferenceBool _IsModify = new ReferenceBool();

		/// <summary>
		/// Get if cam is Modified
		/// </summary>
		public ReferenceBool IsModified
		{
			get { return this._IsModify; }
		}

		/// <summary>
		/// 是否為連線狀態品質變數
		/// </summary>
		private ReferenceBool _IsOnline = new ReferenceBool();

		/// <summary>
		/// Get if control is online
		/// </summary>
		public ReferenceBool IsOnline
		{
			get { return this._IsOnline; }
		}
        /// <summary>
        /// 識別名稱
        /// </summary>
        public ReferenceString IdentifierName
        {
            get;
        } = new ReferenceString();
        /// <summary>
        /// Gets or sets the cam id.
        /// </summary>
        public ReferenceInt Id
        {
            get;
            set;
        } = new ReferenceInt();

        /// <summary>
        /// Gets or sets the cam mode id 模式Id
        /// </summary>
        public ReferenceInt ModeId
        {
            get;
            set;
        } = new ReferenceInt();

        /// <summary>
        /// 編輯器屬性
        /// </summary>
        public EditorProperties CamEditorProp
        {
            get;
        } = new EditorProperties();

        /// <summary>
        /// 安全性管理物件
        /// </summary>
        public CSecurityManager SecurityMgr
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets the maximum master position of the cam.
        /// </summary>
        public double MaxMasterPosition
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the minimum master position of the cam.
        /// </summary>
        public double MinMasterPosition
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the maximum slave position of the cam.
        /// </summary>
        public double MaxSlavePosition
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the minimum slave position of the cam.
        /// </summary>
        public double MinSlavePosition
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the maximum resolution of master and phase angle of the cam.
        /// </summary>
        public int MaxResolution
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the lower limit of the position of the cam.
        /// </summary>
        public double PositionLowerLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the upper limit of the position of the cam.
        /// </summary>
        public double PositionUpperLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the lower limit of the velocity of the cam.
        /// </summary>
        public double VelocityLowerLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the upper limit of the velocity of the cam.
        /// </summary>
        public double VelocityUpperLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the lower limit of the acceleration of the cam.
        /// </summary>
        public double AccelerationLowerLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the upper limit of the acceleration of the cam.
        /// </summary>
        public double AccelerationUpperLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the lower limit of the jerk of the cam.
        /// </summary>
        public double JerkLowerLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the upper limit of the jerk of the cam.
        /// </summary>
        public double JerkUpperLimit
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets if the cam is periodic. When it changes to be periodic, it will check the point to avoid confliction.
        /// </summary>
        public bool IsPeriodic
        {
            get
            {
                return this._IsPeriodic;
            }
            // Only switching to periodic adjusts the control points; switching back leaves them as
            // they are.
            set
            {
                this._IsPeriodic = value;
                if (this._IsPeriodic)
                {
                    this._ControlPointManager.MakePeriodicEffect();
                }
            }
        }
        /// <summary>
        /// 取得所屬super manager
        /// </summary>
        public ECamManager SuperManager
        {
            get { return this._ECamManager; }
        }
        /// <summary>
        /// 取得Control Point管理員
        /// </summary>
        public IControlPointManager ControlPointDataManager
        {
            get { return this._ControlPointManager; }
        }
        /// <summary>
        /// 取得Tapper group管理者
        /// </summary>
        public ITappetGroupManager TappetGroupDataManager
        {
            get { return this._NodeTappetDataGroupMgr; }
        }
        /// <summary>
        /// 取得Control Point管理員
        /// </summary>
        public NodeControlPointManager ControlPointManager
        {
            get { return this._ControlPointManager; }
        }
        /// <summary>
        /// 取得Tapper group管理者
        /// </summary>
        public NodeTappetGroupManager TappetGroupManager
        {
            get { return this._NodeTappetDataGroupMgr; }
        }
        /// <summary>
        /// 設定undo redo管理者
        /// </summary>
        private CUndoRedoManager _UndoRedoManager = new CUndoRedoManager();

        /// <summary>
        /// 設定undo redo管理者
        /// </summary>
        public CUndoRedoManager UndoRedoManager
        {
            get { return this._UndoRedoManager; }
        }

        /// <summary>
        /// 綁定的ECam Control
        /// </summary>
        public Object BindingControl
        {
            get;
            set;
        }

        /// <summary>
        /// 重新要求view重新讀取data刷新顯示
        /// </summary>
        public void ReloadBindingView()
        {
            // Passes true to every handler of ReloadControlEvent.
            ReloadControl?.Invoke(true);
        }

        /// <summary>
        /// 事件Event，當ECam更動後，重新通知UI
        /// </summary>
        public event Action<bool> ReloadControlEvent
        {
            add { ReloadControl += value; }
            remove { ReloadControl -= value; }
        }
        #endregion

        #region Public methods 公開方法
        /// <summary>
        /// Convert ECamXData object to Xml format, which outer program can call out this method to get the ECamXData Object.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public abstract XmlElement ToXmlElement(XmlDocument document);

        /// <summary>
        /// Renew the ECam group with CAM file from Xml Document, which outer program can call out this method to update the ECamXData object.
        /// </summary>
        /// <param name="element"></param>
        public abstract void FromXmlElement(XmlElement element);

        /// <summary>
        /// 設定物件是否有更動
        /// </summary>
        /// <param name="modifyFlag"></param>
        public void SetModified(bool modifyFlag)
        {
            // Clearing the flag also drops undo/redo history, so a cleared cam cannot undo past
            // this point.
            if (modifyFlag == false)
            {
                //當物件內容被清空過後，Redo/Undo管理員清空
                this.UndoRedoManager.Clear();
            }
            this._IsModify.Value = modifyFlag;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        virtual public void Initialize()
        {
            // Without a manager or properties, the cam keeps its zero defaults.
            if (SuperManager == null || SuperManager.Properties == null)
            {
                return;
            }
            // Throws if Properties is not ECamProperties.
            ECamDefalutSettings defSets = (SuperManager.Properties as ECamProperties).DefaultValueSettings;
            this.MaxMasterPosition = defSets.DefaultMaxMasterPosition;
            this.MinMasterPosition = defSets.DefaultMinMasterPosition;
            this.MaxSlavePosition = defSets.DefaultMaxSlavePosition;
            this.MinSlavePosition = defSets.DefaultMinSlavePosition;
            this.MaxResolution = defSets.DefaultMaxResolution;
            // Set last, so the periodic effect sees control points the manager already holds.
            this.IsPeriodic = defSets.DefaultIsPeriodic;

        }

        /// <summary>
        /// 創建預設的控制點
        /// </summary>
        public void CreateDefaultControlPoints()
        {
            this.DoCreateDefaultControlPoints();
        }

        /// <summary>
        /// 匯入成檔案
        /// </summary>
        public void Import(byte[] data)
        {
            this.DoImport(data);
            // Import always marks the cam modified, even if nothing changed.
            this.SetModified(true);
        }

        /// <summary>
        /// 匯入成檔案 - 參數全用預設值(用預設匯入參數)
        /// </summary>
        public void ImportByNew(byte[] data)
        {
            this.DoImportByNew(data);
            this.SetModified(true);
        }

        /// <summary>
        /// 匯出成檔案
        /// </summary>
        public byte[] Export()
        {
            return this.DoExport();
        }

        internal void SetOnlineState(bool enable)
        {
            this._IsOnline.Value = enable;
        }



        #endregion

        #region Protected methods 提供衍生物件使用方法
        /// <summary>
        /// 創建控制點(衍生物件自行實作)
        /// </summary>
        protected virtual void DoCreateDefaultControlPoints()
        {
        }

        /// <summary>
        /// 檔案匯入(衍生物件自行實作)
        /// </summary>
        /// <param name="data"></param>
        protected virtual void DoImport(byte[] data)
        {
            ECamDataFile fileMgr = new ECamDataFile(this);
            fileMgr.Import(data, false);
        }

        /// <summary>
        /// 檔案匯入 - 清空所有參數成預設(衍生物件自行實作)
        /// </summary>
        /// <param name="data"></param>
        protected virtual void DoImportByNew(byte[] data)
        {
            ECamDataFile fileMgr = new ECamDataFile(this);
            fileMgr.Import(data, true);
            
        }

        /// <summary>
        /// 檔案匯出(衍生物件自行實作)
        /// </summary>
        /// <returns></returns>
        protected virtual byte[] DoExport()
        {
            ECamDataFile fileMgr = new ECamDataFile(this);
            return fileMgr.Export();
        }

        /// <summary>
        /// 釋放物件(衍生物件自行實作)
        /// </summary>
        protected virtual void DoDispose()
        {
        }
        #endregion

        #region Private methods 私有方法
        /// <summary>
        /// 將修改狀態至為true
        /// </summary>
        private void UpdateIsModify(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any undo/redo change marks the cam modified.
            SetModified(true);
        }
        #endregion
    }
}
