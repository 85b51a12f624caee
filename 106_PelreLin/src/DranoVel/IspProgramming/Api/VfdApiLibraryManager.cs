/*
 * Extends ApiLibraryManager for VFD programs by filling the inherited alias2ApiName table, which
 * maps operator symbols written in a program to API instruction names.
 */
using PelreLin.DranoVel.Programming.Library.Api;

namespace PelreLin.DranoVel.IspProgramming.Api
{
    public class VfdApiLibraryManager : ApiLibraryManager
    {
        public VfdApiLibraryManager():base()
        { }

        /// <summary>
        /// Sixteen entries: each of the four arithmetic signs appears plain, with a D prefix, with
        /// a P suffix, or with both, and maps to a name with the same prefix and suffix.
        /// </summary>
        protected override void Init_Alias2ApiName()
        {
            alias2ApiName.Add("+", "ADD");
            alias2ApiName.Add("-", "SUB");
            alias2ApiName.Add("*", "MUL");
            alias2ApiName.Add("/", "DIV");

            alias2ApiName.Add("D+", "DADD");
            alias2ApiName.Add("D-", "DSUB");
            alias2ApiName.Add("D*", "DMUL");
            alias2ApiName.Add("D/", "DDIV");

            alias2ApiName.Add("+P", "ADDP");
            alias2ApiName.Add("-P", "SUBP");
            alias2ApiName.Add("*P", "MULP");
            alias2ApiName.Add("/P", "DIVP");

            alias2ApiName.Add("D+P", "DADDP");
            alias2ApiName.Add("D-P", "DSUBP");
            alias2ApiName.Add("D*P", "DMULP");
            alias2ApiName.Add("D/P", "DDIVP");
        }
    }
}
