// Stand-in for DevExpress Data.Mask: the newer mask settings of a text editor, configured by kind.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.Mask.Internal
{
    /// <summary>The settings an editor holds, one object per kind that was configured.</summary>
    public class MaskSettingsSet
    {
        private readonly Dictionary<Type, object> _settings = new Dictionary<Type, object>();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>Keeps one named mask setting (e.g. "mask", "MaskManagerType").</summary>
        public void Set(string name, object value)
        {
            _values[name] = value;
        }

        public void Configure<T>(Action<T> configure) where T : new()
        {
            if (!_settings.TryGetValue(typeof(T), out object settings))
                _settings[typeof(T)] = settings = new T();
            configure?.Invoke((T)settings);
        }

        public T Get<T>() where T : class => _settings.TryGetValue(typeof(T), out object settings) ? (T)settings : null;
    }

    public class MaskSettings<TMaskType>
    {
        public class Numeric
        {
            public string MaskExpression { get; set; }

            public bool AutoHideDecimalSeparator { get; set; }

            public bool HideInsignificantZeros { get; set; }
        }
    }
}
