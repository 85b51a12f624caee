/*
 * Lists the refreshable description-file formats and the version parts whose numeric codes select
 * a version bump.
 */
namespace RefreshIndexTable
{
    public enum FileFormat
    {
        DDF = 0,
        EDS_CANopen = 1,
        EDS_EIP = 2
    }

    public enum IndexVersionItem
    {
        NONE = 0,
        MAJOR,  // Minor will be 0
        MINOR,  // unused
        BUILD,  // unused
        REVISION,
    }
}
