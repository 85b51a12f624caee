/*
 * Maps an instruction name and pin name pair to the completion search logic for that pin, with
 * IspGraphicLang for any pair not in the table. The table is built on first access to Dictionary
 * and reused afterward. CanAddSymbol is true for the default and HC pointer pins, and false for
 * SFC name and step pins.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    public static class IspApiSearchLogicMapping
    {
        private static Dictionary<Tuple<string, string>, SearchLogicType> dictionary;
        public static Dictionary<Tuple<string, string>, SearchLogicType> Dictionary
        {
            get
            {
                if (IspApiSearchLogicMapping.dictionary == null)
                {
                    IspApiSearchLogicMapping.dictionary = new Dictionary<Tuple<string, string>, SearchLogicType>();

                    // SFCRUN.In (S1) Usage: SFCName
                    IspApiSearchLogicMapping.dictionary.Add(new Tuple<string, string>("SFCRUN", "S1"), SearchLogicType.OnlySFCName);

                    // SFCRUN.Step (S3) Usage: Step Variables
                    IspApiSearchLogicMapping.dictionary.Add(new Tuple<string, string>("SFCRUN", "S3"), SearchLogicType.OnlyStepVariable);

                    // SFCSTOP.Name (S1)
                    IspApiSearchLogicMapping.dictionary.Add(new Tuple<string, string>("SFCSTP", "S1"), SearchLogicType.OnlySFCName);

                    // SFCPAUSE.Name (S1)
                    IspApiSearchLogicMapping.dictionary.Add(new Tuple<string, string>("SFCPSE", "S1"), SearchLogicType.OnlySFCName);

                    // DCNT.HC_Pointer (S1)
                    IspApiSearchLogicMapping.dictionary.Add(new Tuple<string, string>("DCNT", "S1"), SearchLogicType.OnlyHCPointer);
                }

                return IspApiSearchLogicMapping.dictionary;
            }
        }
        public static SearchLogicType GetSearchLogicType(string apiName, string pinName)
        {
            // Tuple equality compares its strings by value, so this new tuple finds the stored
            // entry; ("DCNT","S1") matches, while ("dcnt","S1") falls to the default.
            Tuple<string, string> key = new Tuple<string, string>(apiName, pinName);

            if (Dictionary.ContainsKey(key))
            {
                // The backing field is already filled, because the Dictionary property was read on
                // the line above.
                return IspApiSearchLogicMapping.dictionary[key];
            }

            return SearchLogicType.IspGraphicLang;
        }

        public static bool CanAddSymbol(string apiName, string pinName)
        {
            var type = GetSearchLogicType(apiName, pinName);
            // ("SFCRUN","S1") maps to OnlySFCName and gives false; ("DCNT","S1") and any pair not
            // in the table give true.
            return type == SearchLogicType.IspGraphicLang || type == SearchLogicType.OnlyHCPointer;
        }
    }
}
