// Stand-in for DevExpress XtraEditors.Repository: the settings of an editor, shared by the editor and by in-place editors of grids and trees.
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool readOnly;
        int initCount;
        bool changedInInit;

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler Click;
        public event System.Windows.Forms.MouseEventHandler MouseDown;
        internal event EventHandler PropertiesChanged;

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>How the editor looks while it is disabled.</summary>
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public bool AllowFocused { get; set; } = true;
        public bool AutoHeight { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public DevExpress.XtraEditors.Controls.EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { if (readOnly == value) return; readOnly = value; OnPropertiesChanged(); }
        }

        /// <summary>Property changes between BeginInit and EndInit reach the editor once, at EndInit.</summary>
        public void BeginInit() => initCount++;

        public void EndInit()
        {
            if (initCount == 0 || --initCount > 0 || !changedInInit) return;
            changedInInit = false;
            OnPropertiesChanged();
        }

        protected void OnPropertiesChanged()
        {
            if (initCount > 0) { changedInInit = true; return; }
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseClick(object editor) => Click?.Invoke(editor, EventArgs.Empty);

        internal void RaiseMouseDown(object editor, System.Windows.Forms.MouseEventArgs e) => MouseDown?.Invoke(editor, e);

        internal void RaiseEditValueChanged(object editor) => EditValueChanged?.Invoke(editor, EventArgs.Empty);

        internal void RaiseEditValueChanging(object editor, ChangingEventArgs e) => EditValueChanging?.Invoke(editor, e);
    }
}
