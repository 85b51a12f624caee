/*
 * Holds one row of device table data as four text values plus one boolean flag, exposed as plain
 * read-write properties, with a parameterless constructor and a filling constructor.
 */
namespace OscilloscopeBase.Model.DataClass
{
    /// <summary>
    /// 指令信息类
    /// </summary>
    public class DeviceTableData
    {
        /// <summary>
        /// All string fields start as empty strings and the flag as false, so a default-constructed
        /// instance reads as blank, not null, until a setter assigns another value.
        /// </summary>
        private string id = "";
        private string addr = "";
        private string dataType = "";
        private string comment = "";
        private bool isAutoAllocRegister = false;

        //--------属性------------
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Addr
        {
            get { return addr; }
            set { addr = value; }
        }

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public bool IsAutoAllocRegister
        {
            get { return isAutoAllocRegister; }
            set { isAutoAllocRegister = value; }
        }

        //------------构造方法------------
        public DeviceTableData()
        {

        }

        /// <summary>
        /// The last parameter, isAutoAllocDevice, sets IsAutoAllocRegister. When comment and the
        /// flag are omitted, they default to an empty string and false.
        /// </summary>
        public DeviceTableData(string id, string addr, string dataType, string comment = "", bool isAutoAllocDevice = false)
        {
            this.ID = id;
            this.Addr = addr;
            this.DataType = dataType;
            this.Comment = comment;
            this.IsAutoAllocRegister = isAutoAllocDevice;
        }
    }
}
