namespace PelreLin.DranoVel.Communication.Application
{
    using PelreLin.DranoVel.Communication.Connector;
    using PelreLin.DranoVel.Communication.Protocol;

    /// <summary>
    /// Interface of Communication
    /// </summary>
    public interface ICommunication
    {
	    /// <summary>
	    /// Gets the protocol object.
	    /// </summary>
	    /// <value>The protocol.</value>
		IProtocol Protocol { get; }

	    /// <summary>
	    /// Gets the connector object.
	    /// </summary>
	    /// <value>The connector.</value>
		IConnector Connector { get; }
    }
}
