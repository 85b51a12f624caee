/*
 * Classifies instruction identifiers for the CFC editor. IsBasicOperator accepts a narrower set
 * when the machine type equals 500, and IsTypeOperator checks a fixed token list. Both methods are
 * static and stateless, and match by exact string equality.
 */
using System.Windows;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.Utils
{
    public class Utilities
    {
        /// <summary>
        /// The only machine type IsBasicOperator special-cases; every other value takes the general
        /// list.
        /// </summary>
        const int DVP15MC_Series = 500;

        public static bool IsBasicOperator(string Ident,int machineType)
        {
            // For machine type 500 only "OUT" counts, so "AND" returns false here but true for any
            // other machine type.
            if(machineType == DVP15MC_Series)
            {

                if (Ident == "OUT")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }


            // Six identifiers qualify; a null Ident matches none and returns false.
            if (Ident == "AND" || Ident == "OR" || Ident == "OUT" || Ident == "RST" || Ident == "FB_NP" || Ident == "FB_PN")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsTypeOperator(string Ident)
        {
            // String equality is ordinal and case-sensitive, so "and" or "d&" return false, as
            // does null.
            if (Ident == "&" || Ident == "|" || Ident == "^" || Ident == "D&" || Ident == "D|" || Ident == "D^" || Ident == "=" || Ident == ">" || Ident == "<" || Ident == "<>" ||
               Ident == "<=" || Ident == ">=" || Ident == "D=" || Ident == "D>" || Ident == "D<" || Ident == "D<>" || Ident == "D<=" || Ident == "D>=" || Ident == "AND" ||
               Ident == "OR" || Ident == "INV" || Ident == "B" || Ident == "/B" || Ident == "DB" || Ident == "/DB" || Ident == "F=" || Ident == "F>" || Ident == "F<" || Ident == "F<>" ||
               Ident == "F<=" || Ident == "F>=" || Ident == "DF=" || Ident == "DF<>" || Ident == "DF>" || Ident == "DF>=" || Ident == "DF<" || Ident == "DF<=" || Ident == "$=" ||
               Ident == "$<>" || Ident == "$>" || Ident == "$>=" || Ident == "$<" || Ident == "$<=" || Ident == "NED" || Ident == "PED" || Ident == "ATMR" || Ident == "Z=" || Ident == "Z>" || Ident == "Z<" || Ident == "Z<>" || Ident == "Z<=" || Ident == "Z>=" || Ident == "DZ=" || Ident == "DZ>" || Ident == "DZ<" || Ident == "DZ<>" || Ident == "DZ<=" || Ident == "DZ>=")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
