/*
 * Labels each slice SampleDataTask cuts from received bytes: scope frame, ack or NA.
 */
namespace MNTR_Library
{
    internal enum CropDataType
    {
        Scope = 0,
        Ack = 1,
        NA = 2
    }
}
