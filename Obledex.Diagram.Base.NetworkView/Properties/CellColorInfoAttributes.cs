using System;

namespace Obledex.Diagram.Base.NetworkView.Properties
{
    /// <summary>The text colour, by its name (a known colour), that a cell fore-colour value stands for.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FontInfoAttribute : Attribute
    {
        public string Color { get; set; }
    }

    /// <summary>The background colour, by its name (a known colour), that a cell back-colour value stands for.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BackColorInfoAttribute : Attribute
    {
        public string Color { get; set; }
    }
}
