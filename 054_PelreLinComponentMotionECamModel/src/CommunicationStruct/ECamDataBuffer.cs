/*
 * Wraps an ECamData as communication data: the name and Id are read live from the wrapped cam, and
 * the constructor tags the buffer with a two-byte program type. CommBuffer and the two checksums
 * are plain settable slots with no logic here.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model.CommunicationStruct
{
    public class ECamDataBuffer : ICommData
    {
        public byte[] ProgramType { get; } = new byte[2];

        private ECamData mECamData;

        public ECamDataBuffer(ECamData camData)
        {
            mECamData = camData;

            ProgramType[0] = 3;
            // The Id fills the second byte only when it is at most 255, so Id 7 gives {3, 7} while
            // Id 300 leaves the second byte at 0, giving {3, 0}.
            if (Id <= 255)
                ProgramType[1] = (byte)Id;
        }

        public byte[] CommBuffer { get; set; }

        public uint HeaderCheckSum { get; set; }

        public uint RawDataCheckSum { get; set; }

        public string IdentifierName 
        {
            get
            {
                return mECamData.IdentifierName.RString;
            }
        }

        public int Id 
        {
            get
            {
                return mECamData.Id.Value;
            }
        }


    }
}
