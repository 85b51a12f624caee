/*
 * Builds a fresh connector from an existing one's settings. A COMMGR connector copies its own
 * communication parameters. A Modbus master over TCP is rebuilt with the same slave id, IP, port,
 * read timeout and resend count.
 */
namespace Auxiliary
{
    using System;
    using SolsaVel.Common.Communication.Connector;

    /// <summary>
    /// クローンを作成するためのクラス
    /// </summary>
    internal static class ConnectorCloner
    {
        /// <summary>
        /// 入力したコネクタのプロパティを使用して、COMMGR/TCP の新しいコネクタを作成する.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>The cloned connector.</returns>
        public static IConnector Clone(IConnector connector)
        {
            if (connector is COMMGR COMMGR)
            {
                return COMMGR.CloneCommunicationParameters();
            }

            if (connector is ModbusMaster master)
            {
                // Any other input falls through to the ArgumentException below, including a Modbus
                // master on another transport, a null connector or any other connector type.
                if (master.Connector is TcpClientConnector tcpConnector)
                {
                    return ModbusMaster.GetModbusTCP(master.SlaveId, tcpConnector.IP, tcpConnector.Port, tcpConnector.ReadTimeout, master.TryResendCount);
                }
            }

            throw new ArgumentException("LC Wizard currently only supports communication via COMMGR or standalone TCP", nameof(connector));
        }
    }
}
