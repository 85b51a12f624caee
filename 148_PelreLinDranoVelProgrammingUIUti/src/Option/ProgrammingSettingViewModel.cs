/*
 * Edits the per-language edit modes (LD, ST, SFC, CFC, FBD, IL, C, DUT, MT), an inline block alias
 * and a keep-online-editor flag as bound properties held by ViewModelBase. It moves these values
 * between XML, the shared ProgrammingSettingOption.Instance() and a private LoadedSettings
 * snapshot. LoadXml fills the bound properties and writes the previous modes straight into the
 * shared instance, then pushes the bound values into both the shared instance and the snapshot.
 * SaveChanges repeats that push, and CancelChanges copies the snapshot back into the shared
 * instance and the bound properties. A ldEditMode of None makes the LD getter, the push and
 * AppendXml run SetDefault first.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using System.Collections.Generic;
using System.Xml.Linq;
using System;
using System.Linq;
using NumericPattern = PelreLin.DranoVel.Programming.Utility.StringPattern.NumericPattern;
using ProgrammingMode_LD = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_LD;
using ProgrammingMode_ST = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_ST;
using ProgrammingMode_SFC = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_SFC;
using ProgrammingMode_CFC = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_CFC;
using ProgrammingMode_FBD = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_FBD;
using ProgrammingMode_IL = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_IL;
using ProgrammingMode_C = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_C;
using ProgrammingMode_DUT = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_DUT;
using ProgrammingMode_MT = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingMode_MT;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public class ProgrammingSettingViewModel : ViewModelBase, IOptionEditorViewModel
    {
        /// <summary>
        /// Backing copy of the LD mode kept apart from the bound property; None here means
        /// defaults have not been applied yet, and every read path checks it first.
        /// </summary>
        private ProgrammingMode_LD ldEditMode;

        public string PageName
        {
            get { return "BOP_EDIT"; }
        }

        public string PagePath
        {
            get { return "PRG_SET_PROGRAMMING"; }
        }

        #region PropertyBinding
        /// <summary>
        /// The setter never touches ldEditMode, so a value set here by binding does not clear the
        /// None state; only LoadXml and SetDefault do. Until one of them runs, the first read calls
        /// SetDefault, which overwrites every bound property, not just LD.
        /// </summary>
        public ProgrammingMode_LD LDEditMode
        {
            get
            {
                if (ldEditMode == ProgrammingMode_LD.None)
                {

                    SetDefault();
                }
                return GetProperty(() => LDEditMode);
            }
            set
            {
                SetProperty(() => LDEditMode, value);
            }
        }

        /// <summary>
        /// Unlike LD, the remaining mode getters run no None check, so reading them never triggers
        /// SetDefault.
        /// </summary>
        public ProgrammingMode_ST STEditMode
        {
            get { return GetProperty(() => STEditMode); }
            set { SetProperty(() => STEditMode, value); }
        }

        public ProgrammingMode_SFC SFCEditMode
        {
            get { return GetProperty(() => SFCEditMode); }
            set { SetProperty(() => SFCEditMode, value); }
        }

        public ProgrammingMode_CFC CFCEditMode
        {
            get { return GetProperty(() => CFCEditMode); }
            set { SetProperty(() => CFCEditMode, value); }
        }

        public ProgrammingMode_FBD FBDEditMode
        {
            get { return GetProperty(() => FBDEditMode); }
            set { SetProperty(() => FBDEditMode, value); }
        }

        public ProgrammingMode_IL ILEditMode
        {
            get { return GetProperty(() => ILEditMode); }
            set { SetProperty(() => ILEditMode, value); }
        }

        public ProgrammingMode_C CEditMode
        {
            get { return GetProperty(() => CEditMode); }
            set { SetProperty(() => CEditMode, value); }
        }

        public ProgrammingMode_DUT DUTEditMode
        {
            get { return GetProperty(() => DUTEditMode); }
            set { SetProperty(() => DUTEditMode, value); }
        }

        public ProgrammingMode_MT MTEditMode
        {
            get { return GetProperty(() => MTEditMode); }
            set { SetProperty(() => MTEditMode, value); }
        }

        /// <summary>
        /// Copied to the option's InlineBlockAlias and saved as the InlineSTAlias attribute;
        /// AppendXml needs it non-null because an XAttribute cannot take a null value.
        /// </summary>
        public string InlineSTAlias
        {
            get { return GetProperty(() => InlineSTAlias); }
            set { SetProperty(() => InlineSTAlias, value); }
        }

        /// <summary>
        /// Saved as the IsKeepOnlineEditorOption attribute; when that attribute is missing on load,
        /// the shared option's DefaultKeepOnlineEditorOption is used.
        /// </summary>
        public bool IsKeepOnlineEditorOption
        {
            get { return GetProperty(() => IsKeepOnlineEditorOption); }
            set { SetProperty(() => IsKeepOnlineEditorOption, value); }
        }
        #endregion

        #region variables
        /// <summary>
        /// Snapshot of the last loaded or saved values, a separate object from the shared
        /// Instance(), and the source CancelChanges restores from; previous modes are never written
        /// into it.
        /// </summary>
        ProgrammingSettingOption LoadedSettings = new ProgrammingSettingOption();
        #endregion

        #region ctor
        public ProgrammingSettingViewModel()
        {

        }
        #endregion

        #region interface implementation

        /// <summary>
        /// Commits the bound values to the shared option, then records the same values in the
        /// snapshot so a later CancelChanges returns to them.
        /// </summary>
        public void SaveChanges()
        {
            SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
            SetProgrammingOptionItem(LoadedSettings);
        }

        public void CancelChanges()
        {
            // Undoes edits made since the last load or save by copying the snapshot into the
            // shared option and onto the bound properties; the previous modes on the shared option
            // stay as they are.
            LoadProgrammingOptionItem(LoadedSettings, ProgrammingSettingOption.Instance());
        }
        #endregion

        #region private methods
        /// <summary>
        /// Copies the bound values onto the given option. If LD is still None, SetDefault runs
        /// first and replaces every bound value with defaults, so anything set through binding
        /// before that is lost. Previous modes are not copied, because they live only on the shared
        /// instance.
        /// </summary>
        private void SetProgrammingOptionItem(ProgrammingSettingOption optionitem)
        {
            if (ldEditMode == ProgrammingMode_LD.None)
            {
                SetDefault();
            }
            optionitem.LDEditMode = LDEditMode;
            optionitem.STEditMode = STEditMode;
            optionitem.SFCEditMode = SFCEditMode;
            optionitem.CFCEditMode = CFCEditMode;
            optionitem.FBDEditMode = FBDEditMode;
            optionitem.ILEditMode = ILEditMode;
            optionitem.CEditMode = CEditMode;
            optionitem.DUTEditMode = DUTEditMode;
            optionitem.MTEditMode = MTEditMode;

            optionitem.InlineBlockAlias = InlineSTAlias;
            optionitem.IsKeepOnlineEditorOption = IsKeepOnlineEditorOption;
            optionitem.InlineBlockAliasChangedHandler(InlineSTAlias);
        }

        /// <summary>
        /// Copies src into dest field by field, then into the bound properties so the view shows
        /// the restored values. The keep-online flag is copied only to the bound property, not to
        /// dest.
        /// </summary>
        private void LoadProgrammingOptionItem(ProgrammingSettingOption src, ProgrammingSettingOption dest)
        {
            dest.LDEditMode = src.LDEditMode;
            dest.STEditMode = src.STEditMode;
            dest.SFCEditMode = src.SFCEditMode;
            dest.CFCEditMode = src.CFCEditMode;
            dest.FBDEditMode = src.FBDEditMode;
            dest.ILEditMode = src.ILEditMode;
            dest.CEditMode = src.CEditMode;
            dest.DUTEditMode = src.DUTEditMode;
            dest.MTEditMode = src.MTEditMode;

            dest.InlineBlockAlias = src.InlineBlockAlias;
            dest.InlineBlockAliasChangedHandler(src.InlineBlockAlias);
            //GUI
            LDEditMode = src.LDEditMode;
            STEditMode = src.STEditMode;
            SFCEditMode = src.SFCEditMode;
            CFCEditMode = src.CFCEditMode;
            FBDEditMode = src.FBDEditMode;
            ILEditMode = src.ILEditMode;
            CEditMode = src.CEditMode;
            DUTEditMode = src.DUTEditMode;
            MTEditMode = src.MTEditMode;
            InlineSTAlias = src.InlineBlockAlias;
            IsKeepOnlineEditorOption = src.IsKeepOnlineEditorOption;
        }
        #endregion

        /// <summary>
        /// Adds the settings as attributes on the given element, taking current modes from the
        /// bound properties and previous modes from the shared option. XElement.Add throws if an
        /// attribute of the same name is already present, so source must not hold these attributes
        /// yet. Enums are written as their names and bools as true or false, which are the forms
        /// LoadXml reads back.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement parent = source;
            var Instance = ProgrammingSettingOption.Instance();

            // Runs before any attribute is built, so an unset LD is written as the defaults rather
            // than None. SetDefault also resets the shared previous modes that are read just
            // below.
            if (ldEditMode == ProgrammingMode_LD.None)
            {
                SetDefault();
            }
            parent.Add(
                new XAttribute("LDEditMode", LDEditMode),
                new XAttribute("STEditMode", STEditMode),
                new XAttribute("SFCEditMode", SFCEditMode),
                new XAttribute("CFCEditMode", CFCEditMode),
                new XAttribute("FBDEditMode", FBDEditMode),
                new XAttribute("ILEditMode", ILEditMode),
                //PreviousMode
                new XAttribute("LDPreviousEditMode", Instance.LDPreviousEditMode),
                new XAttribute("STPreviousEditMode", Instance.STPreviousEditMode),
                new XAttribute("SFCPreviousEditMode", Instance.SFCPreviousEditMode),
                new XAttribute("CFCPreviousEditMode", Instance.CFCPreviousEditMode),
                new XAttribute("FBDPreviousEditMode", Instance.FBDPreviousEditMode),
                new XAttribute("ILPreviousEditMode", Instance.ILPreviousEditMode),

                new XAttribute("CEditMode", CEditMode),
                new XAttribute("CPreviousEditMode", Instance.CPreviousEditMode),

                new XAttribute("MTEditMode", MTEditMode),
                new XAttribute("MTPreviousEditMode", Instance.MTPreviousEditMode),

                new XAttribute("DUTEditMode", DUTEditMode),
                new XAttribute("DUTPreviousEditMode", Instance.DUTPreviousEditMode),

                new XAttribute("InlineSTAlias", InlineSTAlias),
                new XAttribute("IsKeepOnlineEditorOption", IsKeepOnlineEditorOption)
                );
        }


        /// <summary>
        /// Reads source into the bound properties and into the shared option's previous modes, then
        /// pushes the result to the shared option and the snapshot. A missing mode attribute
        /// reaches GetCorrespondingEnumValue as null, because Convert.ToString of a null string
        /// returns null.
        /// </summary>
        public void LoadXml(XElement source)
        {
            XElement parent = source;

            // load Edit Mode info
            List<string> names = Enum.GetNames(typeof(ProgrammingMode_LD)).ToList<string>(); ;
            // Also sets the backing field, which clears the None state. If the loaded value is
            // itself None, the push at the end runs SetDefault and every loaded value is replaced
            // with defaults.
            LDEditMode = ldEditMode = (ProgrammingMode_LD)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("LDEditMode")?.Value));
            // The name list built from ProgrammingMode_LD also maps ST, SFC, CFC, FBD, IL, C and
            // DUT; the number it yields is cast to each of those enums as is.
            STEditMode = (ProgrammingMode_ST)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("STEditMode")?.Value));
            SFCEditMode = (ProgrammingMode_SFC)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("SFCEditMode")?.Value));
            CFCEditMode = (ProgrammingMode_CFC)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("CFCEditMode")?.Value));
            FBDEditMode = (ProgrammingMode_FBD)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("FBDEditMode")?.Value));
            ILEditMode = (ProgrammingMode_IL)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("ILEditMode")?.Value));

            // Previous modes bypass the bound properties and go straight to the shared option, so
            // the snapshot never receives them.
            var Instance = ProgrammingSettingOption.Instance();
           
            Instance.LDPreviousEditMode = (ProgrammingMode_LD)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("LDPreviousEditMode")?.Value));
            Instance.STPreviousEditMode = (ProgrammingMode_ST)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("STPreviousEditMode")?.Value));
            Instance.SFCPreviousEditMode = (ProgrammingMode_SFC)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("SFCPreviousEditMode")?.Value));
            Instance.CFCPreviousEditMode = (ProgrammingMode_CFC)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("CFCPreviousEditMode")?.Value));
            Instance.FBDPreviousEditMode = (ProgrammingMode_FBD)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("FBDPreviousEditMode")?.Value));
            Instance.ILPreviousEditMode = (ProgrammingMode_IL)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("ILPreviousEditMode")?.Value));

            CEditMode = (ProgrammingMode_C)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("CEditMode")?.Value));
            Instance.CPreviousEditMode = (ProgrammingMode_C)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("CPreviousEditMode")?.Value));

            DUTEditMode = (ProgrammingMode_DUT)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("DUTEditMode")?.Value));
            Instance.DUTPreviousEditMode = (ProgrammingMode_DUT)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("DUTPreviousEditMode")?.Value));

            #region For MT Editor
            // MT is the only mode mapped with its own enum's names, so the list is rebuilt before
            // its two attributes are read.
            names = Enum.GetNames(typeof(ProgrammingMode_MT)).ToList<string>();
            MTEditMode = (ProgrammingMode_MT)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("MTEditMode")?.Value));
            Instance.MTPreviousEditMode = (ProgrammingMode_MT)NumericPattern.GetCorrespondingEnumValue(names, Convert.ToString(parent.Attribute("MTPreviousEditMode")?.Value));
            #endregion

            // An absent attribute falls back to the shared option's default alias.
            if (parent.Attribute("InlineSTAlias") != null)
            {
                InlineSTAlias = parent.Attribute("InlineSTAlias").Value.ToString();
            }
            else
            {
                InlineSTAlias = ProgrammingSettingOption.Instance().DefaultInlineBlockAlias;
            }

            // Convert.ToBoolean accepts true or false in any letter case and throws
            // FormatException for any other text, which aborts the load before the push below.
            if (parent.Attribute("IsKeepOnlineEditorOption") != null)
            {   
                IsKeepOnlineEditorOption = Convert.ToBoolean(parent.Attribute("IsKeepOnlineEditorOption")?.Value);
            }
            else
            {
                IsKeepOnlineEditorOption = ProgrammingSettingOption.Instance().DefaultKeepOnlineEditorOption;
            }

          
            // Pushes the loaded values to the shared option and to the snapshot, so a
            // CancelChanges afterwards returns to what was loaded.
            SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
            SetProgrammingOptionItem(LoadedSettings);

        }

        /// <summary>
        /// Current modes default to modeSymbol and previous modes to modeNumbericEx, the latter
        /// written straight into the shared option; the alias and flag come from the shared
        /// option's defaults. Setting ldEditMode clears the None state, so the None checks will not
        /// run this again. The snapshot is not touched.
        /// </summary>
        public void SetDefault()
        {
            LDEditMode = ldEditMode = ProgrammingMode_LD.modeSymbol;
            STEditMode = ProgrammingMode_ST.modeSymbol;
            SFCEditMode = ProgrammingMode_SFC.modeSymbol;
            CFCEditMode = ProgrammingMode_CFC.modeSymbol;
            FBDEditMode = ProgrammingMode_FBD.modeSymbol;
            ILEditMode = ProgrammingMode_IL.modeSymbol;

            var Instance = ProgrammingSettingOption.Instance();
            Instance.LDPreviousEditMode = ProgrammingMode_LD.modeNumbericEx;
            Instance.STPreviousEditMode = ProgrammingMode_ST.modeNumbericEx;
            Instance.SFCPreviousEditMode = ProgrammingMode_SFC.modeNumbericEx;
            Instance.CFCPreviousEditMode = ProgrammingMode_CFC.modeNumbericEx;
            Instance.FBDPreviousEditMode = ProgrammingMode_FBD.modeNumbericEx;
            Instance.ILPreviousEditMode = ProgrammingMode_IL.modeNumbericEx;

            CEditMode = ProgrammingMode_C.modeSymbol;
            Instance.CPreviousEditMode = ProgrammingMode_C.modeNumbericEx;

            DUTEditMode = ProgrammingMode_DUT.modeSymbol;
            Instance.DUTPreviousEditMode = ProgrammingMode_DUT.modeNumbericEx;
            MTEditMode = ProgrammingMode_MT.modeSymbol;
            Instance.MTPreviousEditMode = ProgrammingMode_MT.modeNumbericEx;

            InlineSTAlias = Instance.DefaultInlineBlockAlias;
            IsKeepOnlineEditorOption = Instance.DefaultKeepOnlineEditorOption;
        }

    }
}
