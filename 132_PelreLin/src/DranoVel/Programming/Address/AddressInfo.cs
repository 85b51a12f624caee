/*
 * Describes one device address location: its location string, the numeric ranges it accepts, and
 * the flags that decide what callers may do with it, such as edit, monitor, force, trigger,
 * comment, group or DUT use. Ranges in the main list are split by IsRetained. GetRangeCollection
 * and the register edit helpers see only the non-retained ones, unless a bank range collection has
 * been assigned, in which case those helpers defer to it. The validation helpers check numbers and
 * bit positions against the ranges. DeepCopy gives a copy whose range lists can be changed without
 * touching the original.
 */
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Address
{
    public class AddressInfo
    {
        /// <summary>
        /// Holds every range of this location, retained and non-retained; IsWithinRange,
        /// GetRangeCollection and the retain text built by AddressManager filter it by
        /// Range.IsRetained.
        /// </summary>
        private List<Range> rangeCollection = new List<Range>();

        /// <summary>
        /// Can only be set from outside. When non-null it replaces the main ranges in
        /// GetRegEditRanges and GetRegEditBoundText, and DeepCopy shares this same instance with
        /// the copy.
        /// </summary>
        private BankRangeCollection bankRangeCollection;

        private List<Range> groupRangeCollection = new List<Range>();

        private List<Range> dotRangeCollection = new List<Range>();

        /// <summary>
        /// userAvailable, varTableEditAvailable, canDot and monitorable start true; every other
        /// flag starts false until the owner sets it.
        /// </summary>
        private bool userAvailable = true;

        private bool varTableEditAvailable = true;

        private bool editAvailable;

        private bool usageAvailable;

        private bool commentAvailable;

        private bool variableReferenceAddress;

        private bool canDot = true;

        private AccessRight accessRight;

        private SizeUnit sizeUnit;

        private bool isReferenceAddressInEipTable;

        private bool isReferenceAddressInOpcuaTable;

        private bool isReferenceAddressInCTable;

        private bool canForceOnAndOff = false;

        private bool canSetOnAndOff = false;

        private bool canTrigger = false;

        private bool autoAssignAddress;

        private bool isSupportGroup;

        private bool isAllowDut;

        private bool monitorable = true;

        private bool isSystenDefaultComment;

        private bool isDeviceDisplayOct = false;

        private string location;

        public List<Range> RangeCollection
        {
            get { return this.rangeCollection; }
            set { this.rangeCollection = value; }
        }

        /// <summary>
        /// Builds a new list on each read holding only ranges with IsRetained false. Adding to the
        /// result does not change this info, though the Range objects in it are the same ones.
        /// </summary>
        public List<Range> GetRangeCollection
        {
            get { return this.rangeCollection.Where(r => !r.IsRetained).ToList(); }
        }

        public List<Range> GroupRangeCollection
        {
            get { return this.groupRangeCollection; }
            set { this.groupRangeCollection = value; }
        }

        public string Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        public bool CanSetOnAndOff
        {
            get { return this.canSetOnAndOff; }
            set { this.canSetOnAndOff = value; }
        }

        public bool CanTrigger
        {
            get { return this.canTrigger; }
            set { this.canTrigger = value; }
        }

        public bool IsSupportGroup
        {
            get { return this.isSupportGroup; }
            set { this.isSupportGroup = value; }
        }

        public bool IsSystenDefaultComment
        {
            get { return this.isSystenDefaultComment; }
            set { this.isSystenDefaultComment = value; }
        }

        public bool Monitorable
        {
            get { return this.monitorable; }
            set { this.monitorable = value; }
        }

        public bool CanForceOnAndOff
        {
            get { return this.canForceOnAndOff; }
            set { this.canForceOnAndOff = value; }
        }

        public bool UserAvailable
        {
            get { return this.userAvailable; }
            set { this.userAvailable = value; }
        }

        public bool VarTableEditAvailable
        {
            get { return this.varTableEditAvailable; }
            set { this.varTableEditAvailable = value; }
        }

        public bool EditAvailable
        {
            get { return this.editAvailable; }
            set { this.editAvailable = value; }
        }

        public bool UsageAvailable
        {
            get { return this.usageAvailable; }
            set { this.usageAvailable = value; }
        }

        public bool CommentAvailable
        {
            get { return this.commentAvailable; }
            set { this.commentAvailable = value; }
        }

        public bool CanEditComment { get; set; }

        public bool VariableReferenceAddress
        {
            get { return this.variableReferenceAddress; }
            set { this.variableReferenceAddress = value; }
        }

        public bool CanDot
        {
            get { return this.canDot; }
            set { this.canDot = value; }
        }

        public bool AutoAssignAddress
        {
            get { return this.autoAssignAddress; }
            set { this.autoAssignAddress = value; }
        }

        public bool IsAllowDut
        {
            get { return this.isAllowDut; }
            set { this.isAllowDut = value; }
        }

        public List<Range> DotRangeCollection
        {
            get { return this.dotRangeCollection; }
            set { this.dotRangeCollection = value; }
        }

        public BankRangeCollection BankRangeCollection
        {
            set { this.bankRangeCollection = value; }
        }

        public AccessRight AccessRight
        {
            get { return this.accessRight; }
            set { this.accessRight = value; }
        }

        public SizeUnit SizeUnit
        {
            get { return this.sizeUnit; }
            set { this.sizeUnit = value; }
        }

        /// <summary>
        /// True when the whole location is flagged for system default comments, or when any
        /// non-retained range is a special register; unlike IsSpecialCommentRegister, retained
        /// ranges are not looked at here.
        /// </summary>
        public bool IsContainSystenDefaultComment
        {
            get
            {
                if (this.IsSystenDefaultComment)
                {
                    return true;
                }

                if (this.GetRangeCollection.Any(i => i.IsSpecialRegister))
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsReferenceAddressInEipTable
        {
            get { return this.isReferenceAddressInEipTable; }
            set { this.isReferenceAddressInEipTable = value; }
        }

        public bool IsReferenceAddressInOpcuaTable
        {
            get { return this.isReferenceAddressInOpcuaTable; }
            set { this.isReferenceAddressInOpcuaTable = value; }
        }

        public bool IsDeviceDisplayOct
        {
            get { return this.isDeviceDisplayOct; }
            set { this.isDeviceDisplayOct = value; }
        }

        public bool IsReferenceAddressInCTable
        {
            get { return this.isReferenceAddressInCTable; }
            set { this.isReferenceAddressInCTable = value; }
        }

        public AddressInfo AliasAddressInfo { get; set; }

        /// <summary>
        /// isRetain null checks every range; true checks only retained ranges; false, the default,
        /// checks only non-retained ones. The number stays text and each Range decides containment
        /// itself.
        /// </summary>
        public bool IsWithinRange(string number, bool? isRetain = false)
        {
            if (isRetain == null)
            {
                return this.rangeCollection.Any(r => r.IsWithinRange(number));
            }
            else
            {
                return this.rangeCollection.Where(r => isRetain.Value == r.IsRetained).Any(r => r.IsWithinRange(number));
            }
        }

        /// <summary>
        /// Scans all ranges, retained ones included, for a special register range whose inclusive
        /// bounds hold the number; for example 5 matches a special range 0 to 10 and 11 does not.
        /// </summary>
        public bool IsSpecialCommentRegister(int length)
        {
            foreach (Range range in this.RangeCollection)
            {
                if (range.IsSpecialRegister && length >= range.LowerBound && length <= range.UpperBound)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes a bit position as text. The empty string means no bit was given and passes.
        /// Otherwise the text must be at most two characters, parse to 15 or less and equal its own
        /// integer form, so "05" fails because it prints back as "5", and "16" fails the limit.
        /// Text that gets through is accepted when any range, retained or not, accepts it.
        /// </summary>
        public bool DecimalPlaceValueIsWithinRange(string bit)
        {
            if (bit == string.Empty)
            {
                return true;
            }

            if (bit.Length <= 2 && Convert.ToInt32(bit) <= 15)
            {
                if (bit == Convert.ToInt32(bit).ToString())
                {
                    foreach (Range range in this.rangeCollection)
                    {
                        if (range.DecimalPlaceValueIsWithinRange(bit))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Without a bank range collection the isReadTransfer flag has no effect and the
        /// non-retained ranges are returned.
        /// </summary>
        public List<Range> GetRegEditRanges(bool isReadTransfer = true)
        {
            if (this.bankRangeCollection != null)
            {
                return this.bankRangeCollection.GetRangeCollection(isReadTransfer);
            }
            else
            {
                return this.GetRangeCollection;
            }
        }

        public string GetRegEditBoundText(bool isReadTransfer)
        {
            if (this.bankRangeCollection != null)
            {
                return this.bankRangeCollection.GetBoundText(isReadTransfer, this.location);
            }
            else
            {
                // Without a bank collection the text comes from the first range of the full list,
                // retained or not, so at least one range must exist; location R with bounds 0 and
                // 99 gives "R0 ~ R99".
                return this.location + this.rangeCollection[0].LowerBound.ToString() + " ~ " + this.location + this.rangeCollection[0].UpperBound.ToString();
            }
        }

        public void AppendXml(XElement source)
        {
        }

        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Deeps the copy.
        /// </summary>
        /// <returns>
        /// The <see cref="AddressInfo"/>.
        /// </returns>
        public AddressInfo DeepCopy()
        {
            // MemberwiseClone copies every flag and the location, plus the references to the bank
            // range collection and AliasAddressInfo, which stay shared with the original.
            AddressInfo addressInfoCopy = (AddressInfo)this.MemberwiseClone();

            // The three range lists are replaced before filling because after MemberwiseClone they
            // still point at the original's lists, and adding to them would change the original.
            addressInfoCopy.RangeCollection = new List<Range>();

            addressInfoCopy.GroupRangeCollection = new List<Range>();

            addressInfoCopy.DotRangeCollection = new List<Range>();

            foreach (Range range in this.rangeCollection)
            {
                addressInfoCopy.RangeCollection.Add(range.DeepCopy());
            }

            foreach (Range range in this.groupRangeCollection)
            {
                addressInfoCopy.GroupRangeCollection.Add(range.DeepCopy());
            }

            foreach (Range range in this.dotRangeCollection)
            {
                addressInfoCopy.DotRangeCollection.Add(range.DeepCopy());
            }

            return addressInfoCopy;
        }
    }
}
