/*
 * Communication data that carries a settable CommBuffer and is tagged with the fixed program type
 * bytes {3, 255}.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model.CommunicationStruct
{
    public class ECamTableBuffer : ICommData
    {

        public byte[] ProgramType { get; } = new byte[2];


        public ECamTableBuffer()
        {

            ProgramType[0] = 3;
            ProgramType[1] = 255;
        }

        public byte[] CommBuffer { get; set; }

    }
}
