namespace PelreLin.DranoVel.Communication.Connector
{
    using System.Windows.Forms;

    /// <summary>
    /// Interface of Connector
    /// </summary>
    public interface IConnector : IConnectorBase
    {
        /// <summary>
        /// connector name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Setup Form
        /// </summary>
        Form SetupForm { get; }

        /// <summary>
        /// Operation Form
        /// </summary>
        Form OperationForm { get; }
    }
}
