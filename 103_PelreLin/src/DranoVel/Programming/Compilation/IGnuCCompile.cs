using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Compilation
{
    /// <summary>
    /// Contract for the project-side services the C compiler calls back into. Through it the
    /// compiler checks whether an address is already used by tags, by the C global variable table
    /// or as an auto variable address. It reads and records the RAM and ROM usage of C resources
    /// against their maximum sizes and looks up or creates program units, including the placeholder
    /// units that carry address map information. It also reads the source lock state, the optimize
    /// level and the table and identifier names. Several checks return an int code rather than a
    /// bool, so callers must treat the result as a status value and not as a plain yes or no. The
    /// usage setters return a Boolean, so a size can be refused and callers should check the result
    /// before relying on the stored value. GetPouListHandler returns every unit by default and only
    /// active ones when passed true.
    /// </summary>
    public interface IGnuCCompile
    {
        /// <summary>
        /// ISs the address has been used handler.
        /// </summary>
        /// <param name="address">The address.</param>
        int IsAddressHasBeenUsedHandler(string address, bool isForceScanAddressUsage);

        /// <summary>
        /// ISs the address used in C global variable table handler.
        /// </summary>
        /// <param name="address">The address.</param>
        int IsAddressUsedInCGlobalVariableTableHandler(string address);

        /// <summary>
        /// Determines whether [is VALID auto variable address in tag handler] [the specified address].
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>
        ///   <c>true</c> if [is VALID auto variable address in tag handler] [the specified address]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidAutoVarAddressInTagHandler(string address);

        /// <summary>
        /// Gets the C resource list handler.
        /// </summary>
        List<POU> GetCResourceListHandler();

        /// <summary>
        /// Gets the C fake pou for address map handler.
        /// </summary>
        /// <param name="pouName">Name of the pou.</param>
        POU GetCFakePouForAddressMapHandler(string pouName);

        /// <summary>
        /// Gets the pou list handler.
        /// </summary>
        List<POU> GetPouListHandler(Boolean isPOUActiveOnly = false);

        /// <summary>
        /// ISs the C resource file name conflict2 POU name handler.
        /// </summary>
        /// <param name="CfileName">Name of the cfile.</param>
        /// <param name="checkType">Type of the check.</param>
        int IsCResourceFileNameConflict2POUNameHandler(string CfileName, int checkType);

        /// <summary>
        /// Gets the GNU_C_ resource_ global variable usage handler.
        /// </summary>
        long GetGNU_C_Resource_GlobalVariableUsageHandler();

        /// <summary>
        /// Sets the GNU_C_ resource_ global variable usage handler.
        /// </summary>
        /// <param name="size">The size.</param>
        Boolean SetGNU_C_Resource_GlobalVariableUsageHandler(long size);

        /// <summary>
        /// Gets the GNU_C_ BIN file_ ROM_ usage handler.
        /// </summary>
        long GetGNU_C_BIN_FILE_ROM_UsageHandler();

        /// <summary>
        /// Sets the GNU_C_ BIN file_ ROM_ usage handler.
        /// </summary>
        /// <param name="size">The size.</param>
        Boolean SetGNU_C_BIN_FILE_ROM_UsageHandler(long size);

        /// <summary>
        /// C_s the RA m_ max_ size handler.
        /// </summary>
        long C_RAM_Max_SizeHandler();


        /// <summary>
        /// C_s the RO m_ max size E handler.
        /// </summary>
        long C_ROM_MaxSizeEHandler();

        /// <summary>
        /// Determines whether [is GNU_C_ source code locked handler].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is GNU_C_ source code locked handler]; otherwise, <c>false</c>.
        /// </returns>
        Boolean IsGNU_C_SourceCodeLockedHandler();


        /// <summary>
        /// Gets the GNU_C_ compiler optimize level handler.
        /// </summary>
        String GetGNU_C_CompilerOptimizeLevelHandler();

        /// <summary>
        /// Adds the _ C resource pou handler.
        /// </summary>
        /// <param name="lang">The lang.</param>
        /// <param name="pouName">Name of the pou.</param>
        /// <param name="pouContent">Content of the pou.</param>
        POU Add_CResourcePouHandler(ProgrammingLanguage lang, String pouName, String pouContent);

        /// <summary>
        /// Adds the C fake pou for address map information handler.
        /// </summary>
        /// <param name="lang">The lang.</param>
        /// <param name="pouName">Name of the pou.</param>
        /// <param name="pouContent">Content of the pou.</param>
        POU Add_CFakePouForAddressMapInfoHandler(ProgrammingLanguage lang, String pouName, String pouContent);


        /// <summary>
        /// ISs the exist C fake pou for address map info handler.
        /// </summary>
        /// <param name="pouName">Name of the pou.</param>
        Boolean IsExistCFakePouForAddressMapInfoHandler(String pouName);

        /// <summary>
        /// Finds the corresponding POU handler.
        /// </summary>
        /// <param name="pouReferenceName">Name of the pou reference.</param>
        String FindCorrespondingPOUHandler(String pouReferenceName);

        /// <summary>
        /// Finds the corresponding POU type handler.
        /// </summary>
        /// <param name="pouReferenceName">Name of the pou reference.</param>
        PouType FindCorrespondingPOUTypeHandler(String pouReferenceName);



        /// <summary>
        /// Gets the name of the C global var table handler.
        /// </summary>
        String GetCGlobalVarTableNameHandler();

        /// <summary>
        /// Gets the name of the identified handler.
        /// </summary>
        String GetIdentifiedNameHandler();

        /// <summary>
        /// Determines whether [is enable C pou active function handler].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is enable C pou active function handler]; otherwise, <c>false</c>.
        /// </returns>
        Boolean IsEnableCPouActiveFunctionHandler();
    }
}
