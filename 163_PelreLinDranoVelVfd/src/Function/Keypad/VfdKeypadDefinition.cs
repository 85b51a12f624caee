/*
 * Keypad enums, all ushort-backed: error codes with display-text keys, HOA mode, execution and
 * operation command codes, motor direction settings, direction and drive status, and frequency
 * source.
 */
using System;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
  #region KeypadForm class

  public enum keypadErrors : ushort
  {
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_None")]
    None = 0,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_UnKnown")]
    UnKnown = 1,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_CommunicaitonError")]
    CommunicaitonError = 2,
    /// <summary>
    /// From here the values are implicit and continue from 2, so HOA_Off is 3 and
    /// ExecutionCommandNotWork is 11; inserting a member shifts every later value.
    /// </summary>
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_HOA_Off")]
    HOA_Off,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_CmdCannotControlledByCommAuto")]
    CmdCannotControlledByCommAuto,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_CmdCannotControlledByCommHand")]
    CmdCannotControlledByCommHand,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_FrequencyCannotControlledByCommAuto")]
    FrequencyCannotControlledByCommAuto,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_FrequencyCannotControlledByCommHand")]
    FrequencyCannotControlledByCommHand,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_ProhibitRev")]
    ProhibitRev,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_ProhibitFwd")]
    ProhibitFwd,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_InvalidCommand")]
    InvalidCommand,
    [LanguageKey("CMS_KEYPAD_ERR_ENUM_ExecutionCommandNotWork")]
    ExecutionCommandNotWork
  }

  public enum DeviceFequencyType : ushort
  { 
    Generic,
    HighSpeed
  }
  public enum HOAMode : ushort
  {
    Off,
    Hand,
    Auto
  }
  
	public enum ExecutionCommand : ushort
	{
		NoFunction = 0x00,
		Stop = 0x01,
		Run = 0x02,
    Jog = 0x03,
		/// <summary>
		/// Run codes use 0x00 to 0x03 while Forward and Reverse use 0x10 and 0x20, so a run code
		/// and a direction occupy different bits; for example, Run | Forward gives 0x12.
		/// </summary>
		Forward = 0x10,
		Reverse = 0x20
	}
	/// <summary>
	/// Each member is its own bit, so commands combine: Reset | Auto is 0x12 and Hand | Auto is
	/// 0x18, while bits 0x01 and 0x04 have no member.
	/// </summary>
	[Flags]
	public enum OperataionCommand : ushort
	{
		Reset = 0x02,
		Hand = 0x08,
		Auto = 0x10
	}
  /// <summary>
  /// These ProhibitRev and ProhibitFwd values are 1 and 2, and are separate from the keypadErrors
  /// members of the same names.
  /// </summary>
  public enum MotorSttingDirection : ushort
  {
    EnableFwdRev,
    ProhibitRev,
    ProhibitFwd
  }

  public enum DirectionStatus : ushort
  { 
    Forward,
    ReverseToForward,
    ForwardToReverse,
    Reverse
  }

  /// <summary>
  /// Same order and values as OperationStatus, from stop at 0 to run at 3, but a separate type, so
  /// converting between them needs a cast.
  /// </summary>
  public enum DriveStatus : ushort
  { 
    Stop,
    Stopping,
    Standby,
    Run
  }

  public enum SourceOfFrequency : ushort
  {
    DigitalKeypad,
    RS485SerialCommunication,
    AnalogInput,
    UpDownTermial,
    PlusInputWODirectionCmd,
    PlusInputWithDirectionCmd,
    CANOpenCard,
    /// <summary>
    /// No member has value 7; this one is pinned to 8, while the SourceOfOperation member of the
    /// same name is 5.
    /// </summary>
    CommunicationCardExcludeCANOpen = 8
  }

  #endregion
}
