/*
 * Represents one extension-card slot of a module as a bindable object that starts as a dummy and
 * becomes real once SetCardData supplies a device description. Product name, description, version,
 * code and image are copied from that description. SaveXml appends a FuncCard element holding the
 * slot index, dummy flag and the identifiers needed to find the description again. LoadXml uses
 * those identifiers to rebuild the description and pass it through SetCardData.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Model
{
    public class VfdCardBase : NotifyPropertyChangedModel, ICard, IDisposable
    {
        /// <summary>
        /// Placeholder image shown for an empty slot.
        /// </summary>
        private const string dummyModuleImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultModuleImg.png";

        private bool disposedValue;

        public event System.Action CardChanged;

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

        /// <summary>
        /// Null for an empty slot; set by the constructor or SetCardData and cleared on dispose.
        /// </summary>
        public IDeviceDescription DeviceDescription { get; private set; }

        /// <summary>
        /// Slot position, 0 to CardAmount-1 when ModuleBase creates the card, and fixed for the
        /// card's life.
        /// </summary>
        public uint Index { get; private set; }

        public string ExtensionNo
        {
            get
            {
                return this.GetProperty(() => this.ExtensionNo);
            }
            set
            {
                this.SetProperty(() => this.ExtensionNo, value);
            }
        }

        public HWProductFunction CardType { get; private set; }

        public string ProductName
        {
            get
            {
                return this.GetProperty(() => this.ProductName);
            }
            set
            {
                this.SetProperty(() => this.ProductName, value);
            }
        }

        public string ProductDescription
        {
            get
            {
                return this.GetProperty(() => this.ProductDescription);
            }
            set
            {
                this.SetProperty(() => this.ProductDescription, value);
            }
        }

        /// <summary>
        /// The constructor sets this to true even when given a description; only SetCardData and
        /// LoadXml change it.
        /// </summary>
        public bool IsDummy { get; private set; }

        public string DDFVersion
        {
            get
            {
                return this.GetProperty(() => this.DDFVersion);
            }
            set
            {
                this.SetProperty(() => this.DDFVersion, value);
            }
        }

        public string FullProductCode { get; private set; }

        /// <summary>
        /// Element and attribute names shared by SaveXml and LoadXml, so the two sides stay in
        /// step.
        /// </summary>
        private readonly string XmlName_FuncCard = "FuncCard";

        private readonly string XmlName_Index = "Index";

        private readonly string XmlName_IsDummy = "IsDummy";

        private readonly string XmlName_PartNumber = "PartNumber";

        private readonly string XmlName_FullProductCode = "FullProductCode";

        private readonly string XmlName_DDFVersion = "DDFVersion";
        public VfdCardBase(uint idx, IDeviceDescription cardDdf = null)
        {
            this.Index = idx;
            this.CardType = HWProductFunction.None;
            // Dummy by default; a description passed here fills the product data but leaves
            // IsDummy true.
            this.IsDummy = true;

            if (cardDdf == null)
            {
                this.ModuleImage = new BitmapImage(new Uri(dummyModuleImagePath, UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.DeviceDescription = cardDdf;
                this.IntialRealCardData();
            }
        }

        /// <summary>
        /// Does nothing when no description is set; otherwise fills every product field, using the
        /// same fallback to LanguageType.ab as the module when no culture is available.
        /// </summary>
        private void IntialRealCardData()
        {
            if (this.DeviceDescription != null)
            {
                var currentCulture = UIFrameworkManager.LanguageManager?.CurrentCulture;

                var language = currentCulture != null ? TypeHelper.ToLanguage(currentCulture.Name) : LanguageType.ab;

                this.ProductDescription = this.DeviceDescription.Product.GetProdDescrName(language);
                this.ProductName = this.DeviceDescription.Product.ProdType;
                this.CardType = this.DeviceDescription.Product.ProductFunction;
                this.ModuleImage = DeviceDescription.GetImage(ImageType.Small);

                DDFVersion = DeviceDescription.CurrentVersion;
                FullProductCode = DeviceDescription.QIPCode;
            }
        }

        /// <summary>
        /// Always returns true; a null ddf still clears IsDummy, while IntialRealCardData leaves
        /// the product fields as they were.
        /// </summary>
        public bool SetCardData(IDeviceDescription ddf)
        {
            this.DeviceDescription = ddf;
            this.IsDummy = false;

            this.IntialRealCardData();

            return true;
        }

        #region Xml save & load

		public void SaveXml(XElement srcXml)
        {
            // Null strings are written as empty attributes, so a card with no description saves
            // empty PartNumber, FullProductCode and DDFVersion.
            var tmpCardXml = new XElement(this.XmlName_FuncCard,
                                          new XAttribute(this.XmlName_Index, this.Index),
                                          new XAttribute(this.XmlName_IsDummy, this.IsDummy),
                                          new XAttribute(this.XmlName_PartNumber, this.ProductName ?? string.Empty),
                                          new XAttribute(this.XmlName_FullProductCode, this.FullProductCode ?? string.Empty),
                                          new XAttribute(this.XmlName_DDFVersion, this.DDFVersion ?? string.Empty));
            srcXml.Add(tmpCardXml);
        }

        public void LoadXml(XElement srcXml)
        {
            var tmpVal = true;

            // An unparsable IsDummy value leaves the card unchanged; Index and PartNumber are
            // never read back.
            if (bool.TryParse(srcXml.Attribute(this.XmlName_IsDummy).Value, out tmpVal))
            {
                this.IsDummy = tmpVal;

                if (!this.IsDummy)
                {
                    // A real card needs both its FullProductCode and DDFVersion attributes to be
                    // present.
                    var fullProdCode = srcXml.Attribute(this.XmlName_FullProductCode).Value;
                    var version = srcXml.Attribute(this.XmlName_DDFVersion).Value;

                    // The first four characters of the full code are split from the rest; e.g.
                    // "ABCDVFD005" gives "ABCD" and "VFD005". A code shorter than four characters
                    // makes Substring throw.
                    var tmpDDF = PelreLin.DranoVel.Product.DDF.DeviceDescription.CreateDDFByFullProductCode(fullProdCode.Substring(0, 4), fullProdCode.Substring(4), version);
                    this.SetCardData(tmpDDF);
                }
            }
        }
        #endregion

        #region Dispose Pattern

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only drops the image and description references; the flag turns repeat calls
                // into no-ops.
                this.ModuleImage = null;
                this.DeviceDescription = null;
                disposedValue = true;
            }
        }

		/// <summary>
		/// Explicit interface path, so the cleanup is reached only through an IDisposable
		/// reference.
		/// </summary>
		void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
