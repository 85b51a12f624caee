/*
 * Models a hardware module as a bindable object built from a device description, or as a
 * placeholder when none is given. For a real module the constructor copies product data out of the
 * description, then creates one VfdAxis per product axis and one empty VfdCardBase per
 * extension-card slot read from the description's install limit. SetRealModule later loads a
 * description into an existing module and asks the AddRealModuleEvent subscriber to accept it,
 * while ResetCards rebuilds the card slots. The module subscribes to the global language-changed
 * event when constructed and must be disposed to unsubscribe and to dispose its axes and cards.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Model
{
    public abstract class ModuleBase : NotifyPropertyChangedModel, IModule, IDisposable
    {
		/// <summary>
		/// Pack URI of the placeholder image shown while the module has no device description.
		/// </summary>
		private const string dummyModuleImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultModuleImg.png";

		/// <summary>
		/// Set once Dispose(bool) has run, so any later dispose call does nothing.
		/// </summary>
		protected bool disposedValue;

        #region Save & Load Xml

		/// <summary>
		/// Subclasses decide the XML layout; the base class gives no implementation of its own.
		/// </summary>
		public abstract void SaveXml(XElement srcXml);

		public abstract void LoadXml(XElement srcXml);

		#endregion Save & Load Xml

		#region Property
		/// <summary>
		/// Kept in the base model's property store, so setting it raises change notification; a
		/// placeholder gets the default image, a real module the small image from its description.
		/// </summary>
		public BitmapImage ModuleImage
		{
			get
			{
				return this.GetProperty(() => this.ModuleImage);
			}
			set
			{
				this.SetProperty(() => this.ModuleImage, value);
			}
		}

		public IDeviceDescription DeviceDescription { get; private set; }
		/// <summary>
		/// A new value for every instance; the public setter lets a caller overwrite it.
		/// </summary>
		public Guid ID { get; set; } = Guid.NewGuid();

		/// <summary>
		/// Copied into each VfdAxis when the axis is created, so later changes don't reach existing
		/// axes.
		/// </summary>
		public uint SlotIndex { get; protected set; }

		/// <summary>
		/// Within this class it is set only by the language-change handler, so it stays null until
		/// the language first changes.
		/// </summary>
		public string ExtensionNo
		{
			get
			{
				return this.GetProperty(() => this.ExtensionNo);
			}
			protected set
			{
				this.SetProperty(() => this.ExtensionNo, value);
			}
		}

		public HWProductFunction ModuleType
		{
			get
			{
				return this.GetProperty(() => this.ModuleType);
			}

			protected set
			{
				this.SetProperty(() => this.ModuleType, value);
			}
		}

		public double Transparency
		{
			get
			{
				return this.GetProperty(() => this.Transparency);
			}
			set
			{
				this.SetProperty(() => this.Transparency, value);
			}
		}

		public bool IsDummyModule { get; set; }

		/// <summary>
		/// Taken from the product's axis count for a real module and left at 0 for a placeholder.
		/// </summary>
		public uint AxisAmount { get; private set; }

        /// <summary>
        /// Filled by InitialAxes and set to null on dispose, after which AxisList returns null.
        /// </summary>
        private List<IAxis> axisList = new List<IAxis>();
		public IEnumerable<IAxis> AxisList
		{
			get
			{
				return this.axisList;
			}
		}

        public uint CardAmount { get; protected set; }

        /// <summary>
        /// Observable so views bound to CardList see ResetCards clear and refill it.
        /// </summary>
        private ObservableCollection<ICard> cardList = new ObservableCollection<ICard>();
		public IEnumerable<ICard> CardList
		{
			get
			{
				return this.cardList;
			}
		}

		/// <summary>
		/// 100 for a placeholder and 150 for a real module; Height is 100 for both.
		/// </summary>
		public int Width { get; set; }
		public int Height { get; set; }

		public string DDFVersion
		{
			get
			{
				return this.GetProperty(() => this.DDFVersion);
			}
			protected set
			{
				this.SetProperty(() => this.DDFVersion, value);
			}
		}

		public string ProductDescription
		{
			get
			{
				return this.GetProperty(() => this.ProductDescription);
			}

			protected set
			{
				this.SetProperty(() => this.ProductDescription, value);
			}
		}

		/// <summary>
		/// Product Name, EX: VFD005V21A
		/// </summary>
		public string ProductName
		{
			get
			{
				return this.GetProperty(() => this.ProductName);
			}

			protected set
			{
				this.SetProperty(() => this.ProductName, value);
			}
		}

		public uint PowerComsumption { get; private set; }

        /// <summary>
        /// 4 characters company code + module name
        /// </summary>
		public string FullProductCode { get; private set; }

		public string ModuleAxesNames { get; private set; }

		public Action OpenParameterView { get; set; }

		public Action OpenCardSettingView { get; set; }

		#endregion Property

		/// <summary>
		/// Invoked by SetRealModule without a null check, so a subscriber must exist there; the
		/// handler's result becomes that method's return value.
		/// </summary>
		public event Func<IModule, bool> AddRealModuleEvent;

		protected ModuleBase(IDeviceDescription ddf)
		{
			if (ddf == null)
			{
				// With no description the module has no axes or cards, since AxisAmount and
				// CardAmount stay 0.
				this.IsDummyModule = true;
				this.ModuleType = HWProductFunction.None;
				this.ModuleImage = new BitmapImage(new Uri(dummyModuleImagePath, UriKind.RelativeOrAbsolute));
				this.Width = 100;
			}
			else
			{
				this.Width = 150;
				// InitialRealModule already builds axes and cards, so the count checks below skip
				// a second build; e.g. 2 axes leave axisList.Count at 2 and InitialAxes is not
				// called again.
				this.InitialRealModule(ddf);

				// 初始化實體模組軸(不會隨 Card 而變化)
				if (this.AxisAmount > 0 && this.axisList.Count == 0)
				{
					this.InitialAxes();
				}

				// 如果 CardAmount == 0，表示不需要初始卡片部分
				if (this.CardAmount > 0 && this.cardList.Count == 0)
				{
					InitialCards();
				}
			}

			// Both kinds of module end here: fully opaque, height 100, then subscribed to language
			// changes, which Dispose(bool) removes.
			this.Transparency = 1.0;
			this.Height = 100;

			// 註冊語系改變cb
			UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
		}

		#region Initial Data

        // 初始化實體模組軸(不會隨 Card 而變化)
        protected void InitialAxes()
		{
			// Creates axes with member numbers 0 to AxisAmount-1, each sharing this module's
			// description and slot index, and appends them without clearing the list.
			for (var axisIdx = 0; axisIdx < this.AxisAmount; axisIdx++)
			{
                var axis = new VfdAxis(this.DeviceDescription, this.SlotIndex, axisIdx);

                this.axisList.Add(axis);
			}
		}

        protected void InitialCards()
        {
            // Adds one dummy card per slot, indexed 0 to CardAmount-1; ResetCards clears the list
            // first, while other callers append.
            for (uint idx = 0; idx < this.CardAmount; idx++)
            {
                var card = new VfdCardBase(idx);

                this.cardList.Add(card);
            }
        }

        /// <summary>
        /// Real module need initial these value or properties
        /// </summary>
        /// <param name="ddf"></param>
        protected void InitialRealModule(IDeviceDescription ddf)
        {
            // Falls back to LanguageType.ab when there is no language manager or no current
            // culture.
            var currentCulture = UIFrameworkManager.LanguageManager?.CurrentCulture;
            var language = currentCulture != null ? TypeHelper.ToLanguage(currentCulture.Name) : LanguageType.ab;

            this.IsDummyModule = false;
            this.DeviceDescription = ddf;
            this.DDFVersion = ddf.CurrentVersion;
            this.ProductDescription = ddf.Product.GetProdDescrName(language);
            this.ProductName = ddf.Product.ProdType;
            this.ModuleType = ddf.Product.ProductFunction;
            this.ModuleImage = ddf.GetImage(ImageType.Small);
            this.FullProductCode = ddf.QIPCode;
            this.AxisAmount = (uint)ddf.Product.ProdAxisNum;

            // The slot count comes from the ExtCard attribute under InstallLimit, read only when
            // ddf is the concrete DeviceDescription and has a parser; otherwise table stays empty.
            var table = "";
            var ddf8 = ddf as DeviceDescription;	// 正常應該使用DeviceDescription裡的很多函數，然而設計為interface，先開放給Setting可執行此功能
            ddf8?.Parser?.GetValueofAttrByXpath(ddf.CurrentVersion, "//Product//OrigVersion//InstallLimit", "ExtCard", out table, LanguageType.ab);

            var val = 0u;
            // An empty or non-numeric value leaves CardAmount unchanged; e.g. "2" gives two card
            // slots.
            if (uint.TryParse(table, out val))
            {
                this.CardAmount = val;
            }

            this.PowerComsumption = (uint)ddf.Product.CurrentConsumption;

            // Builds axes and cards from the counts just read; both calls append to the existing
            // lists.
            this.InitialAxes();
            this.InitialCards();
        }

        public bool SetRealModule(IDeviceDescription ddf)
        {
            var result = false;

            // 如果是新建專案初始化，不用再複寫
            if (this.ModuleType != HWProductFunction.Project)
            {
                // For any module type except Project, the description is read again and the
                // subscriber decides whether to accept it; a Project module returns true
                // unchanged.
                this.InitialRealModule(ddf);

                result = this.AddRealModuleEvent(this);
            }
            else
            {
                result = true;
            }

            return result;
        }

        public void ResetCards()
        {
            // Clearing first leaves exactly CardAmount fresh dummy cards, so any card data set
            // earlier is discarded.
            this.cardList.Clear();
            this.InitialCards();
        }
		#endregion Initial Data

		private void LanguageManager_LanguageChanged(object sender, EventArgs e)
		{
			// Builds the slot label from the localized HWC_TBL_SLOT_NO text; e.g. slot 3 gives
			// that text followed by "# 3".
			this.ExtensionNo = $"{UIFrameworkManager.LanguageManager.GetString("HWC_TBL_SLOT_NO")}" + $"# {this.SlotIndex}";
		}

		#region Dispose Pattern

		/// <summary>
		/// A call through a ModuleBase reference reaches this method, which runs the same full
		/// cleanup as IDisposable.Dispose.
		/// </summary>
		public void Dispose()
		{
			// Clears DeviceDescription before the shared cleanup, which clears it again.
			this.DeviceDescription = null;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				// Unsubscribing removes the global language manager's reference to this module.
				UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;

				this.OpenParameterView = null;
				this.OpenCardSettingView = null;
				this.AddRealModuleEvent = null;

				this.DeviceDescription = null;
				this.ModuleImage = null;

				// Each axis and card is disposed before its list is cleared and set to null.
				if (this.AxisList != null)
				{
					foreach (IAxis dispElm in this.AxisList)
					{
						dispElm.Dispose();
					}

					this.axisList.Clear();
					this.axisList = null;
				}

				if (this.CardList != null)
				{
					foreach (ICard dispElm in this.CardList)
					{
						dispElm.Dispose();
					}

					this.cardList.Clear();
					this.cardList = null;
				}

				disposedValue = true;
			}
		}

		/// <summary>
		/// Reached through an IDisposable reference; runs the same cleanup but skips the early
		/// DeviceDescription reset.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
