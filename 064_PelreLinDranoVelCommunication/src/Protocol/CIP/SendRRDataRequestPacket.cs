/*
 * Builds the request body as a 4-byte interface handle, then a 2-byte timeout, both in the
 * machine's byte order via BitConverter, then the common packet's own bytes.
 */
using System;
using System.Collections.Generic;


namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
  public class SendRRDataRequestPacket
  {

    #region ATTRIBUTES
    public UInt32 InterfaceHandle { get; protected set; }
    public UInt16 Timeout { get; protected set; }
    public CommonPacket CommonPacket { get; protected set; }
    #endregion


    public SendRRDataRequestPacket( CommonPacket commonPacket = null, UInt16 timeout = 0 )
    {
      InterfaceHandle = 0;
      Timeout = timeout;
      CommonPacket = commonPacket;
    }

    public byte[] ToByteArray()
    {
      var _result = new List< byte >();

      _result.AddRange( BitConverter.GetBytes( InterfaceHandle ) );
      _result.AddRange( BitConverter.GetBytes( Timeout ) );
      // A null CommonPacket adds nothing, so the result is just the 6 header bytes.
      _result.AddRange( CommonPacket?.ToByteArray() ?? new byte[ 0 ] );

      return _result.ToArray();
    }

  }
}
