/*
 * Creates the repository manager for each description file type, then loads all of their catalogs
 * in parallel on the thread pool before the constructor returns. ESIFileManager builds its own
 * device tree synchronously while it is being created, before these parallel loads start.
 */
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using System.Threading.Tasks;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class FileManagerResource
    {
        #region property
        public DdfRepository DdfRepository { get; private set; }
        public CANEDSFileManager CANEDSFileManager { get; private set; }
        public EIPEDSFileManager EIPEDSFileManager { get; private set; }
        public ESIFileManager ESIFileManager { get; private set; }
        public EtherCATCustomizedSettingManager EtherCATCustomizedSettingManager { get; private set; }
        #endregion
        public FileManagerResource()
        {
            DdfRepository = new DdfRepository();
            CANEDSFileManager = new CANEDSFileManager();
            EIPEDSFileManager = new EIPEDSFileManager();
            ESIFileManager = new ESIFileManager();
            EtherCATCustomizedSettingManager = new EtherCATCustomizedSettingManager();

            // The five loads run concurrently and are then waited on in turn. A load that threw
            // surfaces from Wait as an AggregateException, which ends the constructor.
            var task1 = Task.Run(() => DdfRepository.GetDeviceRepositoryFromDb());
            var task2 = Task.Run(() => ESIFileManager.GetCategoryListFromIndexFile());
            var task3 = Task.Run(() => EIPEDSFileManager.GetCategoryListFromIndexFile());
            var task4 = Task.Run(() => CANEDSFileManager.GetCategoryListFromIndexFile());
            var task5 = Task.Run(() => EtherCATCustomizedSettingManager.GetCategoryListFromIndexFile());
            task1.Wait();
            task2.Wait();
            task3.Wait();
            task4.Wait();
            task5.Wait();
        }
    }
}
