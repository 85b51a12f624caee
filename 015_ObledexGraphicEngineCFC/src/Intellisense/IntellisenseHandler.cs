namespace Obledex.GraphicEngine.CFC.Intellisense
{
    using System;
    using System.Collections.Generic;
    using Obledex.GraphicEngine.CFC.UiComponent;
    using PelreLin.DranoVel.Tag.Type;

    /// <summary>
    /// Completion in the editor's text fields: the application lists the identifiers that fit the
    /// data types a field takes, and hears when a text is confirmed with Enter.
    /// </summary>
    public class IntellisenseHandler
    {
        public Func<string, IEnumerable<BaseType>, IEnumerable<ISuggestedItem>> GetSpecifyDataTypeIdentifierSuggestedListEvt { get; set; }

        public Action<IComboBoxElement, string, IEnumerable<BaseType>> OnComboboxKeyPressEnterEvt { get; set; }

        internal IEnumerable<ISuggestedItem> GetSpecifyDataTypeIdentifierSuggestedList(string text, IEnumerable<BaseType> dataTypes)
            => GetSpecifyDataTypeIdentifierSuggestedListEvt?.Invoke(text, dataTypes) ?? new List<ISuggestedItem>();

        internal void OnComboboxKeyPressEnter(IComboBoxElement element, string text, IEnumerable<BaseType> dataTypes)
            => OnComboboxKeyPressEnterEvt?.Invoke(element, text, dataTypes);
    }

    /// <summary>One completion entry; FullName is the text put into the field.</summary>
    public class SuggestedItem : ISuggestedItem
    {
        public SuggestedItem(string name, string description, ImgId imageId)
        {
            Name = name;
            Description = description;
            ImageId = imageId;
            FullName = name;
        }

        public ImgId ImageId { get; }

        public string Name { get; }

        public string Description { get; }

        public string FullName { get; set; }
    }
}
