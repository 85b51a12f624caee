/*
 * Wraps an ILibraryInformation object as a library entry whose descriptive properties read and
 * write straight through to that object, and re-raises each PropertyChanged it fires as this
 * object's own notification. The constructor subscribes to the information object,
 * UpdateLibraryInformation moves that subscription to a replacement, and Dispose removes it, so
 * only the current information object drives notifications. Child libraries live in an optional
 * ILibraryManager that backs LibraryNode and the explicit node add and remove methods. ParseXml
 * fills the properties from a library element's attributes and GenerateXml writes them back out.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Ioc;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    /// <summary>
    /// library class
    /// </summary>
    public class Library : LibraryBase, ILibraryObject
    {
        #region private

        /// <summary>
        /// May be null when the constructor's optional argument is omitted; LibraryNode then yields
        /// null and the node add and remove methods cannot be used.
        /// </summary>
        private ILibraryManager dependentLibraries;

        private bool isEnabled;

        private ILibraryInformation information;

        protected bool _isDisposed;
        #endregion

        #region constructor

        public Library(ILibraryInformation information,
            ILibraryManager dependentLibraries = null) : base()
        {
            this.dependentLibraries = dependentLibraries;
            this.information = information;

            // This subscription is what turns changes on the information object into notifications
            // from this library; Dispose and UpdateLibraryInformation detach it again.
            this.information.PropertyChanged += InformationPropertyChanged;

            // Assigned through the property so the change goes through base.Set rather than only
            // storing the field.
            this.IsEnabled = true;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Runs the cleanup with disposing set to true, then SuppressFinalize tells the runtime
            // not to queue a finalizer for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless, so the handler is detached only
            // once.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.information.PropertyChanged -= this.InformationPropertyChanged;
            }
            _isDisposed = true;
        }

        #endregion

        #region override

        /// <summary>
        /// A title of "Lib", version "1.0" and company "Acme" gives "Lib, 1.0 (Acme)".
        /// </summary>
        public override string Name => $"{this.Title}, {this.Version} ({this.Company})";

        public string LibraryListItemDispalyName
        {
            // For a default library the version is replaced by an asterisk, so the same values
            // give "Lib, * (Acme)".
            get => this.IsDefault ? $"{this.Title}, * ({this.Company})" : $"{this.Title}, {this.Version} ({this.Company})";
            set
            {
            }
        }

        public override string DisplayName => this.Title;

        #endregion

        #region LibraryInfomation
        public bool IsCompiled
        {
            get => information.IsCompiled;
            set => information.IsCompiled = value;
        }
        public bool IsSupportNameSpace
        {
            get => information.IsSupportNameSpace;
            set => information.IsSupportNameSpace = value;
        }
        public bool IsDefault
        {
            get => information.IsDefault;
            set => information.IsDefault = value;
        }
        public string Author
        {
            get => information.Author;
            set => information.Author = value;
        }
        public string Company
        {
            get => information.Company;
            set => information.Company = value;
        }
        public string Title
        {
            get => information.Title;
            set => information.Title = value;
        }
        public override string Comment
        {
            get => information.Comment;
            set => information.Comment = value;
        }
        public string NameSpace
        {
            get => information.NameSpace;
            set => information.NameSpace = value;
        }
        public string DefaultNameSpace
        {
            get => information.DefaultNameSpace;
            set => information.DefaultNameSpace = value;
        }
        public string FilePath
        {
            get => information.FilePath;
            set => information.FilePath = value;
        }
        public string PlaceHolder
        {
            get => information.PlaceHolder;
            set => information.PlaceHolder = value;
        }
        public string Series
        {
            get => information.Series;
            set => information.Series = value;
        }
        public bool CanNotUninstall
        {
            get => information.CanNotUninstall;
            set => information.CanNotUninstall = value;
        }
        public string Version
        {
            get => information.Version;
            set => information.Version = value;
        }
        public string DeviceType
        {
            get => information.DeviceType;
            set => information.DeviceType = value;
        }

        #endregion
        /// <summary>
        /// The null-conditional returns null instead of throwing when there is no dependency
        /// manager.
        /// </summary>
        public ReadOnlyObservableCollection<ILibraryObject> LibraryNode => dependentLibraries?.Libraries;

        /// <summary>
        /// DependentLibraries
        /// </summary>
        public ILibraryManager DependentLibraries => this.dependentLibraries;


        /// <summary>
        /// IsEnabled
        /// </summary>
        public bool IsEnabled
        {
            get => this.isEnabled;
            // base.Set stores the value and raises the change notification for this property.
            set => base.Set(ref isEnabled, value);
        }

        /// <summary>
        /// Information
        /// </summary>
        public ILibraryInformation Information => this.information;

        /// <summary>
        /// UpdateInformation
        /// </summary>
        /// <param name="newInformation"></param>
        public void UpdateLibraryInformation(ILibraryInformation newInformation)
        {
            // The handler comes off the old object before the swap, so later edits to the replaced
            // information no longer raise notifications here.
            this.information.PropertyChanged -= this.InformationPropertyChanged;
            newInformation.PropertyChanged += this.InformationPropertyChanged;

            this.information = newInformation;
        }

        /// <summary>
        /// InformationPropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InformationPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // The property name is passed through unchanged, so a change to Title on the
            // information object is raised as Title on this library, matching the pass-through
            // property of the same name.
            this.RaisePropertyChanged(e.PropertyName);
        }


        void ILibraryObject.AddLibraryNode(ILibraryObject node)
        {
            // Requires a dependency manager from the constructor; with a null manager this call
            // throws NullReferenceException.
            dependentLibraries.AddLibrary(node);
        }

        void ILibraryObject.RemoveLibraryNode(ILibraryObject node)
        {
            dependentLibraries.RemoveLibrary(node);
        }


        public virtual bool ParseXml(XElement xml)
        {
            var result = false;

            // A null element leaves every property untouched and returns false.
            if (xml != null)
            {
                Name = xml.Attribute("name")?.Value;
                // A missing attribute yields null through the null-conditional, so absent
                // attributes clear the matching property rather than keep its old value.
                Author = xml.Attribute("author")?.Value;
                Company = xml.Attribute("company")?.Value;
                NameSpace = xml.Attribute("nameSpace")?.Value;
                Series = xml.Attribute("series")?.Value;
                // The explicit XAttribute cast parses text such as "true" or "false" and throws
                // FormatException on other text; only an absent attribute falls back to false.
                CanNotUninstall = (xml.Attribute("canNotUninstall") != null ? (bool)xml.Attribute("canNotUninstall") : false);
                Version = xml.Attribute("version")?.Value;
                Title = xml.Attribute("title")?.Value;
                Comment = xml.Attribute("comment")?.Value;
                PlaceHolder = xml.Attribute("placeHolder")?.Value;
                IsCompiled = (xml.Attribute("isCompiled") != null ? (bool)xml.Attribute("isCompiled") : false);

                // Id changes only when the attribute holds a parseable Guid; a missing or
                // malformed id keeps the current Id.
                if(Guid.TryParse(xml.Attribute("id")?.Value, out Guid id))
                {
                    Id = id;
                }

                // True means only that an element was supplied, not that any particular attribute
                // was present.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// XAttribute rejects null values, so null string properties fall back to empty.
        /// Booleans are written as "true" or "false", which ParseXml reads back.
        /// </summary>
        public virtual XElement GenerateXml()
        {
            var result = new XElement("library");
            // Name is built by string interpolation and is never null, so it needs no empty-string
            // fallback.
            result.Add(new XAttribute("name", Name));
            result.Add(new XAttribute("company", Company != null ? Company : string.Empty));
            result.Add(new XAttribute("author", Author != null ? Author : string.Empty));
            result.Add(new XAttribute("nameSpace", NameSpace != null ? NameSpace : string.Empty));
            result.Add(new XAttribute("series", Series != null ? Series : string.Empty));
            // Passing the bool directly writes "true" or "false", the form the cast in ParseXml
            // accepts.
            result.Add(new XAttribute("canNotUninstall", CanNotUninstall));
            result.Add(new XAttribute("version", Version != null ? Version : string.Empty));
            result.Add(new XAttribute("title", Title != null ? Title : string.Empty));
            result.Add(new XAttribute("comment", Comment != null ? Comment : string.Empty));
            result.Add(new XAttribute("filePath", FilePath != null ? FilePath : string.Empty));
            result.Add(new XAttribute("placeHolder", PlaceHolder != null ? PlaceHolder : string.Empty));
            result.Add(new XAttribute("isCompiled", IsCompiled));
            // The Guid is written in its standard string form, which Guid.TryParse in ParseXml
            // reads back.
            result.Add(new XAttribute("id", Id));

            return result;
        }
    }
}
