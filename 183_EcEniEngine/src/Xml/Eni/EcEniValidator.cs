/*
 * Decides whether two ENI buffers describe similar slave configurations. Create parses a buffer
 * into a throwaway file object with schema checking off, and returns null when parsing fails.
 * IsSimilar then compares the two parsed slave lists element by element, in order. For each slave
 * it recurses into the PDO lists, send and receive data, CoE and SoE init commands and hot-connect
 * data, and compares everything else by properties.
 */
using System.Collections;
using System.IO;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// Validator class
    /// </summary>
    public class EcEniValidator
    {
        /// <summary>
        /// Holds the parsed result; only its SlaveList is read after construction.
        /// </summary>
        private readonly EcEniParser _parser;


        private EcEniValidator(EcEniParser parser)
        {
            _parser = parser;
        }


        /// <summary>
        /// Create validator
        /// </summary>
        /// <param name="buffer">Eni buffer</param>
        /// <returns></returns>
        public static EcEniValidator Create(byte[] buffer)
        {
            EcEniEngine.EcEniFile eniFile = new EcEniEngine.EcEniFile(null, null);
            EcEniParser parser = 
                new EcEniParser(eniFile)
                    {
                        NoSchemaCheck = true
                    };

            // A false status from Parse yields null instead of a validator, so callers must check
            // the result before calling IsSimilar.
            bool parserStatusOk = parser.Parse(new MemoryStream(buffer));

            if (!parserStatusOk)
                return null;
            return new EcEniValidator(parser);
        }


        /// <summary>
        /// Accessor
        /// </summary>
        /// <param name="e">The validator to compare with</param>
        /// <returns></returns>
        public bool IsSimilar(EcEniValidator e)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(null != e, "EcEniValidator.IsSimilar: e is null!"))
                return false;
            
            return IsListSimilar(_parser.SlaveList, e._parser.SlaveList);
        }

        private static bool IsListSimilar(IList l1, IList l2)
        {
            // Two missing lists count as similar, but one missing list does not. Lists of
            // different lengths differ, and equal-length lists must match pairwise at the same
            // positions, so the same items in a different order make them differ.
            if (null == l1 && null == l2) return true;
            if (null == l1 || null == l2) return false;
            
            if (l1.Count != l2.Count) return false;

            for (int i = 0; i < l1.Count; i++)
            {
                object o1 = l1[i];
                object o2 = l2[i];
                if (!IsObjectSimilar(o1, o2))
                    return false;
            }
            return true;
        }

        private static bool IsObjectSimilar(object e1, object e2)
        {
            if (null == e1 && null == e2)
                return true;

            if (null == e1 || null == e2)
                return false;
            
            System.Type t1 = e1.GetType();
            System.Type t2 = e2.GetType();

            // Objects of different runtime types are never similar, even when their properties
            // hold the same values.
            if (t1 != t2) return false;

            if (t1 == typeof (EcEniParserSlave))
                if (!IsSimilar((EcEniParserSlave) e1, (EcEniParserSlave) e2))
                    return false;


            if (t1 == typeof (EcEniParserSlave.ProcessDataInfo))
            {
                // BitStart is named as the property to skip when process data entries are
                // compared.
                string propToSkip = "BitStart";
                return EcListHelper.PropertiesEquals(e1, e2, propToSkip);
            }

            
            return EcListHelper.PropertiesEquals(e1, e2, null);
        }




        private static bool IsSimilar(EcEniParserSlave e1, EcEniParserSlave e2)
        {
            // These nested members are named in the skip list given to PropertiesEquals and are
            // compared by the recursive calls below.
            string propListToSkip = "OutputPdoList,InputPdoList,Recv,Send,CoEInitCommands,SoEInitCommands,HotConnect,SlaveToSlaveCopyLinks";

            if (!EcListHelper.PropertiesEquals(e1, e2, propListToSkip))
                return false;

            if (!IsListSimilar(e1.OutputPdoList, e2.OutputPdoList))
                return false;

            if (!IsListSimilar(e1.InputPdoList, e2.InputPdoList))
                return false;

            if (!IsObjectSimilar(e1.Recv,e2.Recv))
                return false;

            if (!IsObjectSimilar(e1.Send, e2.Send))
                return false;

            if (!IsListSimilar(e1.CoEInitCommands, e2.CoEInitCommands))
                return false;

            if (!IsListSimilar(e1.SoEInitCommands, e2.SoEInitCommands))
                return false;

            if (!IsObjectSimilar(e1.HotConnect, e2.HotConnect))
                return false;


            return true;
        }
    }
}
