/*
 * Turns a numeric access code and a pair of one-based decimal addresses into a DataModel. The
 * model adds bit or word length, read-only or read-write access, and the same range as zero-based
 * hex strings. SetDataModelByAccessCode holds the only logic, and any code it doesn't list yields
 * an all-INVALID model.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// data model access type of method code
    /// </summary>
    public enum AccessCode
    {
        /// <summary>
        /// These values equal the leading digit that AddressInfo takes from DecAddr1: the "4" in
        /// "40001" selects HOLDINGREGISTERS.
        /// </summary>
        DISCRETEINPUTS = 1,
        COILS = 0,
        INPUTREGISTERS = 3,
        HOLDINGREGISTERS = 4,
        INVALID = 5
    };

    /// <summary>
    /// the protocol data length
    /// </summary>
    public enum DataLength
    {
        BIT = 0,
        WORD = 1,
        INVALID = 2
    }

    /// <summary>
    /// read command to protocol 
    /// </summary>
    public enum AccessType
    {
        READONLY = 0,
        READWRITE = 1,
        INVALID = 2
    }

    public static class RegisterDataModel
    {
        /// <summary>
        /// default(DataModel) reads as COILS, BIT and READONLY with null hex strings, because each
        /// enum's zero member comes first. An AddressInfo keeps that default when its DecAddr
        /// attributes don't parse.
        /// </summary>
        public struct DataModel
        {
            public AccessCode AccessCode;
            public DataLength DataLength;
            public AccessType AccessType;      // read/write
            public string HexAddress_Begin;
            public string HexAddress_End;
            public int DecAddress_Begin;
            public int DecAddress_End;

            public DataModel(AccessCode code, DataLength length, AccessType type, string hexB, string hexE, int decB, int decE)
            {
                this.AccessCode = code;
                this.DataLength = length;
                this.AccessType = type;
                this.HexAddress_Begin = hexB;
                this.HexAddress_End = hexE;
                this.DecAddress_Begin = decB;
                this.DecAddress_End = decE;
            }
        }

        /// <summary>
        /// The hex strings are each address minus one in uppercase hex, so decB 1 gives "0" and 256
        /// gives "FF"; a negative address gives "-1".
        /// </summary>
        static public DataModel SetDataModelByAccessCode(int accessCode, int decB, int decE)
        {
            string strB = decB < 0 ? "-1" : (decB - 1).ToString("X");
            string strE = decE < 0 ? "-1" : (decE - 1).ToString("X");

            // The cast accepts any int, so 2, 5 and every unlisted value reach default.
            switch ((AccessCode)accessCode)
            {
                case AccessCode.DISCRETEINPUTS:
                    {
                        return new RegisterDataModel.DataModel(AccessCode.DISCRETEINPUTS, DataLength.BIT, AccessType.READONLY, strB, strE, decB, decE);
                    }

                case AccessCode.COILS:
                    {
                        return new RegisterDataModel.DataModel(AccessCode.COILS, DataLength.BIT, AccessType.READWRITE, strB, strE, decB, decE);
                    }

                case AccessCode.INPUTREGISTERS:
                    {
                        return new RegisterDataModel.DataModel(AccessCode.INPUTREGISTERS, DataLength.WORD, AccessType.READONLY, strB, strE, decB, decE);
                    }

                // Holding registers are mapped as READWRITE here, the same as coils.
                case AccessCode.HOLDINGREGISTERS:
                    {
                        return new RegisterDataModel.DataModel(AccessCode.HOLDINGREGISTERS, DataLength.WORD, AccessType.READWRITE, strB, strE, decB, decE);
                    }

                // The inputs are discarded and all four addresses become -1.
                default:
                    {
                        return new RegisterDataModel.DataModel(AccessCode.INVALID, DataLength.INVALID, AccessType.INVALID, "-1", "-1", -1, -1);
                    }
            }
        }
    }
}
