/*
 * Parses a response that has the request's layout: the base constructor sets defaults, then every
 * field is overwritten from the byte array, starting at the given offset.
 */
using System;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
  public class SendRRDataResponsePacket : SendRRDataRequestPacket
  {
    #region PUBLIC METHODS

    public SendRRDataResponsePacket( byte[] response, int offset = 0 ) : base()
    {
      ReloadDataFromByteArray( response, offset );
    }

    public void ReloadDataFromByteArray( byte[] response, int offset = 0 )
    {
      InterfaceHandle = BitConverter.ToUInt32( response, offset );
      offset += 4;
      Timeout = BitConverter.ToUInt16( response, offset );
      offset += 2;
      CommonPacket = new CommonPacket();
      // The common packet starts 6 bytes past the original offset, so an offset of 24 reads it
      // from 30.
      CommonPacket.ReloadDataFromByteArray( response, offset );
    }
    #endregion


  }
}
