using System;
using System.Windows.Forms;

namespace PelreLin.DIAStudio.Interface
{
    /// <summary>
    /// Extends IDisposable, so whoever holds an instance must dispose it.
    /// </summary>
    public interface IProductInformation: IDisposable
    {
        /// <summary>
        /// Get/Set Device name
        /// </summary>
        string Name { set; get; }

        /// <summary>
        /// Read-only, unlike the name properties above.
        /// </summary>
        int TypeCode { get; }
        /// <summary>
        /// Get internal element object
        /// </summary>
        object ElementObject
        {
            // Typed as object, so callers must cast to the concrete element type.
            get;
        }
        /// <summary>
        /// Get/Set Connector name
        /// </summary>
        string ConnectorName
        {
            set;
            get;
        }
        /// <summary>
        /// Get/Set Series name
        /// </summary>
        string SeriesName
        {
            set;
            get;
        }
        /// <summary>
        /// Get/Set productor name
        /// </summary>
        string ProductorName
        {
            set;
            get;
        }
        /// <summary>
        /// product information change event
        /// </summary>
        event EventHandler ProductChangeded;

        string[] GetDeviceInformation();

        string[] GetSubDeviceType(string deviceType);

        string[] GetConnectorName(string deviceType);

        /// <summary>
        /// This is public through the interface, so any holder can call it, not only the
        /// implementer.
        /// </summary>
        void OnProductChanged();
    }
}
