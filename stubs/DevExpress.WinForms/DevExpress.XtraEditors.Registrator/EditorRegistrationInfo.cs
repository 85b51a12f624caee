// Stand-in for DevExpress XtraEditors.Registrator: the registry of editor classes by name, so an editor creates the settings object of its own kind.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DevExpress.XtraEditors.Registrator
{
    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, object painter, bool designTimeVisible, Image image)
        {
            Name = name;
            EditorType = editorType;
            RepositoryType = repositoryType;
        }

        public string Name { get; }

        public Type EditorType { get; }

        public Type RepositoryType { get; }
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();

        public List<EditorClassInfo> Editors { get; } = new List<EditorClassInfo>();

        /// <summary>A new settings object of the editor registered under the name, or null.</summary>
        public object CreateRepositoryItem(string editorName)
        {
            EditorClassInfo info = Editors.LastOrDefault(e => e.Name == editorName);
            return info == null ? null : Activator.CreateInstance(info.RepositoryType);
        }
    }
}
