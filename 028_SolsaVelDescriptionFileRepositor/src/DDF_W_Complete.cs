/*
 * DB.RemoveDdf deletes these rows when DeviceId matches the removed DDF device's Id.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Complete
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public int IsComplete { get; set; }
    }
}
