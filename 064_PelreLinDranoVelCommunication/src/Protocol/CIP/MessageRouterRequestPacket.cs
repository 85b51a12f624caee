using System;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// Represents a CIP Message Request.
    /// </summary>
    public class MessageRouterRequestPacket
    {
        /// <summary>
        /// Service being executed within one Target.
        /// </summary>
        public CipServiceType Service { get; protected set; }
        /// <summary>
        /// Path of the Instance within the CIP Server receiving this request.
        /// </summary>
        public byte[] RequestPath { get; protected set; }
        /// <summary>
        /// Length of the Request Path.
        /// </summary>
        public byte RequestPathSize
        {
            get
            {
                if (RequestPath == null)
                {
                    return 0;
                }
                else
                {
                    // The size is counted in 16-bit words, rounded up, e.g. a 3-byte path gives 2.
                    return (byte)(RequestPath.Length/2 + RequestPath.Length%2);
                }
            }
        }
        /// <summary>
        /// Request Data associated to the Service requested by this CIP Message.
        /// </summary>
        public byte[] RequestData { get; protected set; }

        /// <summary>
        /// Constructor for the <see cref="MessageRouterRequestPacket"/>.
        /// </summary>
        /// <param name="service">Service which must be executed.</param>
        /// <param name="requestPath">Object Path where the service is requested.</param>
        /// <param name="requestData">Data which must be submitted in this CIP Message.</param>
        public MessageRouterRequestPacket(CipServiceType service, byte[] requestPath, byte[] requestData = null)
        {
            Service = service;
            RequestPath = requestPath;
            RequestData = requestData;
        }
        /// <summary>
        /// Convert the CIP Message Request to an array of bytes.
        /// </summary>
        /// <returns>An array of bytes.</returns>
        public byte[] ToByteArray()
        {
            // The request path is required, and null throws. Request data may be null.
            if (RequestPath == null)
            {
                throw new NullReferenceException("RequestPath cannot be null");
            }

            // The path area is RequestPathSize*2 bytes, so an odd-length path gets one zero pad
            // byte. E.g. a 3-byte path with 5 data bytes gives 2+4+5 = 11 bytes.
            byte[] result = new byte[2 + RequestPathSize * 2 + (RequestData == null ? 0 : RequestData.Length)];
            // The service code is written as a single byte.
            result[0] = (byte)Service;
            result[1] = RequestPathSize;

            // Only the real path bytes are copied, so any pad byte keeps its default 0.
            Array.Copy(RequestPath, 0, result, 2, RequestPath.Length);

            if (RequestData != null)
            {
                // The data starts after the padded path area, not directly after the raw path
                // bytes.
                Array.Copy(RequestData, 0, result, 2 + RequestPathSize * 2, RequestData.Length);
            }
            return result;
        }
    }
}
