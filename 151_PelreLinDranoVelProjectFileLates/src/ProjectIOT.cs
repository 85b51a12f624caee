using System.Collections.Generic;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// The IIoT function card of a hardware configuration as the project file keeps it (123's
    /// FftpParameterSetting): its parameters, log tables and OPC UA certificates. Written as XML by
    /// XmlSerializer, so every member is a public settable property.
    /// </summary>
    public class Project_IOT
    {
        public Project_ParameterSetting ProjectParameterSetting { get; set; }
        public Project_LogInformation ProjectLogInformation { get; set; }
        public Project_CertificationManagement ProjectCertificationManagement { get; set; }
    }

    public class Project_LogInformation
    {
        public List<Project_LogTable> ProjectLogTables { get; set; } = new List<Project_LogTable>();
    }

    public class Project_LogTable
    {
        public int ID { get; set; }
        public List<Project_LogRowData> ProjectLogRowDataList { get; set; } = new List<Project_LogRowData>();
    }

    public class Project_LogRowData
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public RegisterType RegisterType { get; set; }
        public ushort RegisterAddress { get; set; }
        public Format DataType { get; set; }
        public ushort DecimalPlaces { get; set; }
    }

    /// <summary>
    /// The register area a log row reads. Kept and shown by name; the number is what the card's
    /// log table download carries.
    /// </summary>
    public enum RegisterType
    {
        HoldingRegister,
        Flag
    }

    /// <summary>
    /// How a log row's register value is decoded: width, sign and word/byte order (abcd = as read).
    /// </summary>
    public enum Format
    {
        Signed_16b_abcd,
        Signed_16b_cdab,
        Unsigned_16b,
        Unsigned_16b_reversed,
        Float_32b_cdab,
        Float_32b_dabc,
        Flag
    }

    /// <summary>
    /// The IIoT parameter field types that open their own setting view; the numbers are those of
    /// the description file's FieldType (PasswordParameterCustom, CertificateParameterCustom).
    /// </summary>
    public enum IndustrialInternetOnThingsDataType
    {
        CustomPasswordType = 139,
        FileType = 140
    }
}
