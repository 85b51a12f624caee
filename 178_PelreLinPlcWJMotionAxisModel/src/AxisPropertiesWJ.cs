/*
 * Extends the base axis settings with PLC communication and encoder defaults: master ID, baud
 * rate, sync time, work mode, an EtherCAT flag and a fixed default encoder resolution. Apart from
 * SyncProcuderTime, these values can be changed only from within the same assembly. GetAxisTypes
 * gives callers the selectable axis kinds as id and localized-name pairs.
 */
using PelreLin.Component.Common.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public class AxisPropertiesWJ : AxisProperties
    {
        /// <summary>
        /// These defaults stay in place until code in this assembly assigns MasterID or BaudRate,
        /// because both setters are internal.
        /// </summary>
        private ushort _MasterID = 0x70;
        private ushort _BaudRate = 0x06;
        /// <summary>
        /// Unlike the other settings, this one has a public setter, and it accepts any value
        /// without a range check.
        /// </summary>
        private uint _SyncProcuderTime = 4;
        /// <summary>
        /// The numeric values here are the ids that GetAxisTypes hands out, so renumbering a member
        /// changes what callers receive.
        /// </summary>
        public enum SingleAxisType
        {
            /// <summary>
            /// The Display name is looked up in ResourceAxis to get culture-specific text, while
            /// the Description text is fixed.
            /// </summary>
            [DescriptionAttribute("Servo"), Display(Name = "Servo_Axis", ResourceType = typeof(ResourceAxis))]
            Servo_Axis	= 0,
            [DescriptionAttribute("Virtual"), Display(Name = "Virtual_Axis", ResourceType = typeof(ResourceAxis))]
            Virtual_Axis = 1,
            [DescriptionAttribute("Encoder"), Display(Name = "Encoder_Axis", ResourceType = typeof(ResourceAxis))]
            Encoder_Axis = 2
        };
         /// <summary>
        /// The type of plc servo encoder to be used
        /// </summary>
        public enum EncoderMode
        {
            /// <summary>
            /// These members take the implicit values 0 to 3 in order, so inserting a member shifts
            /// the values of those after it.
            /// </summary>
            IncreamentalEncoder1,
            IncreamentalEncoder2,
            AbsoluteEncoder,
            DataSource
        };

       private ushort _WorkMode = 2;
        private bool _IsEtherCatMachine = false;
        /// <summary>
        /// There is no setter for this value, so every instance reports 1280000.
        /// </summary>
        private uint _EncoderTypeDefaultResolution = 1280000;
        public AxisPropertiesWJ(string deviceName) : base(deviceName)
        {
        }
        public bool IsEtherCatMachine
        {
            get
            {
                return _IsEtherCatMachine;
            }
            internal set
            {
                _IsEtherCatMachine = value;
            }
        }
        public uint EncoderTypeDefaultResolution
        {
            get
            {
                return _EncoderTypeDefaultResolution;
            }
        }
        public ushort MasterID
        {
            get
            {
                return _MasterID;
            }
            internal set
            {
                _MasterID = value;
            }
        }
        public ushort BaudRate
        {
            get
            {
                return _BaudRate;
            }
            internal set
            {
                _BaudRate = value;
            }
        }
        public uint SyncProcuderTime
        {
            get
            {
                return _SyncProcuderTime;
            }
            set
            {
                _SyncProcuderTime = value;
            }
        }
        internal ushort WorkMode
        {
            get
            {
                return _WorkMode;
            }
            set
            {
                _WorkMode = value;
            }
        }
        /// <summary>
        /// A new list is built on each call, in the order Servo, Virtual, Encoder, pairing each id
        /// with its display text in the current culture, e.g. (1, the text for Virtual_Axis).
        /// </summary>
        public override IEnumerable<Tuple<int, string>> GetAxisTypes()
        {
            return new List<Tuple<int, string>>()
                {
                    new Tuple<int, string> ((int)SingleAxisType.Servo_Axis, EnumHelper<SingleAxisType>.GetDisplayValueWithCulture(SingleAxisType.Servo_Axis)),
                    new Tuple<int, string> ((int)SingleAxisType.Virtual_Axis, EnumHelper<SingleAxisType>.GetDisplayValueWithCulture(SingleAxisType.Virtual_Axis)),
                    new Tuple<int, string> ((int)SingleAxisType.Encoder_Axis, EnumHelper<SingleAxisType>.GetDisplayValueWithCulture(SingleAxisType.Encoder_Axis))
                };
        }
    }
}
