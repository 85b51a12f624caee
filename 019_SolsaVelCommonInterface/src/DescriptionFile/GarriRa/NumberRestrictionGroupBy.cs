/*
 * Picks how number restrictions group devices; NotDefined is the zero default.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public enum NumberRestrictionGroupBy
    {
        NotDefined = 0,
        ProfileNo = 1,
        DeviceGroupName = 2,
        NoRestriction = 3
    }
}
