using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
  /// <summary>
  /// Value 4 is skipped; the card source is fixed at 5 to match the drive code.
  /// </summary>
  public enum SourceOfOperation : ushort
  {    
    DigitalKeypad,
    ExternalTerminals,
    RS485SerialCommunication,
    CANOpenCard,    
    CommunicationCardExcludeCANOpen = 5
  }
  /// <summary>
  /// Status of CANOpen
  /// </summary>
  public enum CANopenStatus : ushort
  {
    Off,    
    Slave,
    Master
  }

  /// <summary>
  /// State of PLC
  /// </summary>
  public enum PlcStatus : ushort
  {
    Disable,
    Run,
    Stop,
    Enable
  }

  /// <summary>
  /// Run LED
  /// </summary>
  public enum CANopenRunLEDStatus : ushort
  {
    Off,
    SingleFlash,
    Flashing,
    On,
  }

  /// <summary>
  /// ERR LED
  /// </summary>
  public enum CANopenErrorLEDStatus : ushort
  {
    Off,
    SingleFlash,
    DoubleFlash,
    TripleFlash,
    On,
  }

  /// <summary>
  /// Properties hold the last values read; the Get methods read fresh values from the drive.
  /// </summary>
  public interface IVfdKeypad
  {
    /// <summary>
    /// Previous condition of operation and frequency source
    /// </summary>
    bool OperationControlledByCommunication { get; }

    /// <summary>
    /// Previous condition of operation and frequency source
    /// </summary>
    bool FrequencyByCommunication { get; }

    /// <summary>
    /// Setting value for frequency (CMS-INV100, Page66)
    /// </summary>
    float Frequency { get; set; }
    
    /// <summary>
    /// Monitoring status whether read (CMS-VFD100, Page99)
    /// </summary>
    float OutputFrequency { get; }
    
    /// <summary>
    /// Monitoring status whether read (CMS-VFD100, Page99)
    /// </summary>
    float Voltage { get; }
    
    /// <summary>
    /// Monitoring status whether read (CMS-VFD100, Page99)
    /// </summary>
    float Current { get; }
    
    /// <summary>
    /// CANopen status (CMS-INV100, Page68)
    /// </summary>
    CANopenStatus CANopenState { get; }
    
    /// <summary>
    /// PLC Status (CMS-INV100, Page68)
    /// </summary>
    PlcStatus PLCState { get; }
    
    /// <summary>
    /// CANopen status of Run LED (CMS-INV100, Page68)
    /// </summary>
    CANopenRunLEDStatus RunLedState { get; }
    
    /// <summary>
    /// CANopen status of Error LED (CMS-INV100, Page68)
    /// </summary>
    CANopenErrorLEDStatus ErrorLedState { get; }
    
    /// <summary>
    /// Auto Mode / Hand Mode
    /// </summary>
    HOAMode AutoHandMode { get; }

    /// <summary>
    /// Commands return false on failure and give a keypad error, so a refusal such as HOA off can
    /// be shown to the user.
    /// </summary>
    bool Run(out KeypadErrInfo error);
    bool Stop(out KeypadErrInfo error);
    bool Jog(out KeypadErrInfo error);
    bool Forward(out KeypadErrInfo error);
    bool Reverse(out KeypadErrInfo error);
    /// <summary>
    /// Reset reports a Modbus exception instead of a keypad error.
    /// </summary>
    bool Reset(out TalmetorModbusExceptionType exceptionType);
    bool GetFrequency(out double frequency, out TalmetorModbusExceptionType exceptionType);
    bool SetFrequency(double frequency, out KeypadErrInfo error);  
    bool GetSettingFrequencyInformation(out SetFrequencyInfo settingInfo, out TalmetorModbusExceptionType exceptionType);
    bool GetOutputFrequency(out double outputFrequency, out TalmetorModbusExceptionType exceptionType);
    bool GetVoltage(out double voltage, out TalmetorModbusExceptionType exceptionType);
    bool GetCurrent(out double current, out TalmetorModbusExceptionType exceptionType);
    /// <summary>
    /// isHex tells the caller to show value in hexadecimal instead of as a decimal number.
    /// </summary>
    bool GetUserDisplay(out double value, out string unit, out TalmetorModbusExceptionType exceptionType, out bool isHex);
    bool GetCANopenState(out CANopenStatus state, out TalmetorModbusExceptionType exceptionType);
    bool GetPLCState(out PlcStatus state, out TalmetorModbusExceptionType exceptionType);
    bool GetRunLedState(out CANopenRunLEDStatus state, out TalmetorModbusExceptionType exceptionType);
    bool GetErrorLedState(out CANopenErrorLEDStatus state, out TalmetorModbusExceptionType exceptionType);
    bool GetMonitoringStatus(out MonitoringStatus status, out TalmetorModbusExceptionType exceptionType); 
  }
}
