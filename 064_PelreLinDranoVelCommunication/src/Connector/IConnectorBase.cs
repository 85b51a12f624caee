namespace PelreLin.DranoVel.Communication.Connector
{
    using PelreLin.DIAStudio.Handler;
    using System;

    /// <summary>
    /// Interface of ConnectorBase
    /// </summary>
    public interface IConnectorBase
    {
        /// <summary>
        /// Gets a value indicating whether connector is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets connector type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets connector description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// open connector
        /// </summary>
        void Open();

        /// <summary>
        /// close connector
        /// </summary>
        void Close();

        /// <summary>
        /// Reset connector's connection (some compound connectors including ServerSocket and Timer will disconnect and reconnect again)
        /// </summary>
        void ResetConnect();

        /// <summary>
        /// send data by connector
        /// </summary>
        /// <param name="buffer"> buffer data</param>
        /// <param name="length"> the length of data buffer</param>
        /// <param name="offset">buffer offset</param>
        void Send(byte[] buffer, int length, int offset = 0);

        /// <summary>
        /// send data by connector
        /// </summary>
        /// <param name="data"> data buffer</param>
        void Send(byte[] data);

        /// <summary>
        /// Receive passing bytes data to specify channel.
        /// </summary>
        /// <returns>return a buffer data of received.</returns>
        byte[] Receive();

        /// <summary>
        /// Receive passing bytes data to specify channel.
        /// </summary>
        /// <param name="buffer">received buffer data</param>
        /// <param name="offset">buffer offset</param>
        /// <returns>return a buffer data of received.</returns>
        int Receive(out byte[] buffer, int offset);

        /// <summary>
        /// Clear buffer of channel.
        /// </summary>
        void ClearBuffer();

        /// <summary>
        /// connector dispose.
        /// </summary>
        void Dispose();

        /// <summary>
        /// events of connector opened
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// events of connector closed
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// events of connector data sended
        /// </summary>
        event BytesEventHandler DataSended;

        /// <summary>
        /// events of connector data receiving
        /// </summary>
        event BytesEventHandler DataReceiving;

        /// <summary>
        /// events of connector data received
        /// </summary>
        event BytesEventHandler DataReceived;
    }
}
