namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// ECamControlPoint屬性
    /// </summary>
    public class ECamControlPointProperties
    {
        /// <summary>
        /// 第一個和最後一個控制點的X軸座標是否為固定值
        /// </summary>
        public bool IsFixedMasterPosition
        {
            get;
            set;
        }
        /// <summary>
        /// 最大控制點數
        /// </summary>
        public int MaxCpNumber
        {
            get;
            set;
        } = 40;
        /// <summary>
        /// 最小控制點數
        /// </summary>
        public int MinCpNumber
        {
            get;
            set;
        } = 2;
    }

    /// <summary>
    /// ECam Default值設定
    /// </summary>
    public class ECamDefalutSettings
    {
        /// <summary>
        /// 預設最大主運動軸位置
        /// </summary>
        public double DefaultMaxMasterPosition
        {
            get;
            set;
        } = 360.0;
        /// <summary>
        /// 預設最小主運動軸位置
        /// </summary>
        public double DefaultMinMasterPosition
        {
            get;
            set;
        }
        /// <summary>
        /// 預設最大副運動軸位置
        /// </summary>
        public double DefaultMaxSlavePosition
        {
            get;
            set;
        } = 360.0;
        /// <summary>
        /// 預設最小副運動軸位置
        /// </summary>
        public double DefaultMinSlavePosition
        {
            get;
            set;
        }
        /// <summary>
        /// 預設時間軸最大解析度
        /// </summary>
        public int DefaultMaxResolution
        {
            get;
            set;
        } = 2047;
        /// <summary>
        /// 預設是否週期性
        /// </summary>
        public bool DefaultIsPeriodic
        {
            get;
            set;
        }
    }

	/// <summary>
	/// ECamEditorSettingProperties
	/// </summary>
	public class ECamEditorSetttingProperties
	{
		public bool IsSupportWarningArea
		{
			get;
			set;
		}
		/// <summary>
		/// Is Undo Button Visible in toolbar
		/// </summary>
		public bool IsUndoButtonVisible
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Is Redo Button Visible in toobar
		/// </summary>
		public bool IsRedoButtonVisible
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Is Jerk button visible
		/// </summary>
		public bool IsJerkButtonVisible
		{
			get;
			set;
		} = true;
	}

	/// <summary>
	/// Resolution屬性
	/// </summary>
	public class ECamResolutionProperties
    {
        /// <summary>
        /// 是否支援時間軸解析度
        /// </summary>
        public bool IsSupportResolutionFeature
        {
            get;
            set;
        }
        /// <summary>
        /// ECam最大解析度
        /// </summary>
        public int Max
        {
            get;
            set;
        } = 2047;
        /// <summary>
        /// ECam最小解析度
        /// </summary>
        public int Min
        {
            get;
            set;
        } = 1;
    }

    /// <summary>
    /// Tappetgroup屬性
    /// </summary>
    public class ECamTappetGroupProperties
    {
        /// <summary>
        /// 是否支援Tappet group
        /// </summary>
        public bool Enable
        {
            get
            {
                // Group support is on when at least one group is allowed; the default of 1 enables
                // it.
                return this.MaxTpGroup >= 1;
            }
        }

        /// <summary>
        /// 最大Tappet group數量
        /// </summary>
        public int MaxTpGroup
        {
            get;
            set;
        } = 1;
        
        /// <summary>
        /// 最小Tappet group數量
        /// </summary>
        public int MinTpGroup
        {
            get;
            set;
        } = 1;
    }


    /// <summary>
    /// TappetPoint屬性
    /// </summary>
    public class ECamTappetPointProperties
    {
        /// <summary>
        /// 是否支援Tappet
        /// </summary>
        public bool Enable
        {
            get
            {
                // Tappets are off until a nonzero maximum is configured; negative values count as
                // enabled.
                return this.MaxTpNumber != 0;
            }
        }

        /// <summary>
        /// 最大Tappet數量
        /// </summary>
        public int MaxTpNumber
        {
            get;
            set;
        }
    }


}
