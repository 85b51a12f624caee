/*
 * Names the Flash and Verify operations, each with a Description attribute for display.
 */
using System.ComponentModel;

namespace RalleTix
{
    public enum Operations
    {
        [Description("Flash")] 
        Flash,
        [Description("Verify")] 
        Verify
    }
}
