/*
 * Internal holder for a drive's series code, firmware text and its DDF product identity fields,
 * all kept as plain strings.
 */
using PelreLin.DranoVel.Vfd.Product;

namespace PelreLin.DranoVel.Vfd.Device
{
  internal struct VfdDeviceInfor
  {
    internal VfdSeriesIdCode SeriesIdCode;
    internal string FirmwareVersionText;

    // DDF
    internal string DDF_CurrentVersion;
    internal string DDF_ProductCode;
    internal string DDF_ProductClass;
    internal string DDF_ProductCategory;
    internal string DDF_ProductSeries;
    internal string DDF_ProductSubseries;
    internal string DDF_ProductType;
  }
}
