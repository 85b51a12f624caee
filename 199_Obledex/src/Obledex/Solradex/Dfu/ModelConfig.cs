/*
 * Describes one device model for updating: display name, numeric id, update model family and FPGA
 * zone size.
 */
namespace Obledex.Solradex.Dfu
{
    public class ModelConfig
    {
        public enum DfuModels
        {
            A3_M_L_F,
            A3_E,
        }

        public string Name { get; set; }
        public int Id { get; set; }
        public DfuModels DfuModel { get; set; }

        public uint FpgaZoneSize { get; set; }
    }
}
