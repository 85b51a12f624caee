using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// The General settings. Each setting is held by its row, so a value edited through a row
    /// (the settings page's grid) is the value the property reads.
    /// </summary>
    public sealed partial class GeneralInfo
    {
        private readonly Dictionary<EnvironmentSettingGeneralInfo, IGeneralRow> _rows = new Dictionary<EnvironmentSettingGeneralInfo, IGeneralRow>();

        public bool NeedToAttachmentFileWhenSaving
        {
            get => GetValue<bool>(EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving);
            set => AddRow(EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving, value);
        }

        public bool EnablePromptConfirmation
        {
            get => GetValue<bool>(EnvironmentSettingGeneralInfo.EnablePromptConfirmation);
            set => AddRow(EnvironmentSettingGeneralInfo.EnablePromptConfirmation, value);
        }

        public bool EnableLastFormPosition
        {
            get => GetValue<bool>(EnvironmentSettingGeneralInfo.EnableLastFormPosition);
            set => AddRow(EnvironmentSettingGeneralInfo.EnableLastFormPosition, value);
        }

        public EnvironmentSettingThemeStyle Skin
        {
            get => GetValue<EnvironmentSettingThemeStyle>(EnvironmentSettingGeneralInfo.Skin);
            set => SetComboboxRow(EnvironmentSettingGeneralInfo.Skin, value);
        }

        public UiDisplayMode DisplayMode
        {
            get => GetValue<UiDisplayMode>(EnvironmentSettingGeneralInfo.DisplayMode);
            set => SetComboboxRow(EnvironmentSettingGeneralInfo.DisplayMode, value);
        }

        /// <summary>
        /// The value a setting starts with.
        /// </summary>
        public object GetRowDefault(EnvironmentSettingGeneralInfo item)
        {
            switch (item)
            {
                case EnvironmentSettingGeneralInfo.EnablePromptConfirmation:
                case EnvironmentSettingGeneralInfo.EnableLastFormPosition:
                    return true;
                case EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving:
                    return false;
                case EnvironmentSettingGeneralInfo.Skin:
                    return EnvironmentSettingThemeStyle.Light;
                case EnvironmentSettingGeneralInfo.DisplayMode:
                    return UiDisplayMode.Standard;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The setting's row (made with its current value when missing).
        /// </summary>
        public IGeneralRow AddRow(EnvironmentSettingGeneralInfo item)
        {
            return GetOrAddRow(item);
        }

        /// <summary>
        /// Sets an on/off setting.
        /// </summary>
        public void AddRow(EnvironmentSettingGeneralInfo item, bool value)
        {
            GetOrAddRow(item).Value = value;
        }

        /// <summary>
        /// The setting's row as a choice among the items given, holding the current value.
        /// </summary>
        public IGeneralRow AddComboboxRow<T>(EnvironmentSettingGeneralInfo item, List<T> displayItemList)
        {
            var current = GetOrAddRow(item);
            var row = new GeneralComboboxRow<T>(item, default(EnvironmentSettingThemeStyle), default(EnvironmentSettingThemeStyle), displayItemList)
            {
                Value = current.Value,
                DefaultValue = current.DefaultValue,
            };
            _rows[item] = row;
            return row;
        }

        /// <summary>
        /// Sets a setting chosen among items (theme, display mode).
        /// </summary>
        public void SetComboboxRow(EnvironmentSettingGeneralInfo item, object value)
        {
            GetOrAddRow(item).Value = value;
        }

        /// <summary>
        /// The setting's row; null when it has none yet.
        /// </summary>
        public IGeneralRow GetGeneralRowByName(EnvironmentSettingGeneralInfo item)
        {
            return _rows.TryGetValue(item, out var row) ? row : null;
        }

        private IGeneralRow GetOrAddRow(EnvironmentSettingGeneralInfo item)
        {
            if (!_rows.TryGetValue(item, out var row))
            {
                row = new GeneralRow(item, GetRowDefault(item), GetRowDefault(item));
                _rows[item] = row;
            }
            return row;
        }

        /// <summary>
        /// The row's value as the setting's type; an enum edited as its number or name is read
        /// back as the enum.
        /// </summary>
        private T GetValue<T>(EnvironmentSettingGeneralInfo item)
        {
            object value = GetOrAddRow(item).Value;
            if (value is T typed)
            {
                return typed;
            }
            if (typeof(T).IsEnum && value != null)
            {
                return value is string name ? (T)System.Enum.Parse(typeof(T), name) : (T)System.Enum.ToObject(typeof(T), value);
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
