using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FileManager
{
    /// <summary>
    /// List view type enumeration.
    /// </summary>
    public enum ViewModuleType
    {
        /// <summary>
        /// Values run 0 to 3 by position; reordering members changes them.
        /// </summary>
        VendorGroup,
        FileGroup,
        Device,
        ErrorGroup
    }
}
