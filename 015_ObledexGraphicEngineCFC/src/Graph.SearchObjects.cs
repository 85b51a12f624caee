namespace Obledex.GraphicEngine.CFC
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using SolsaVel.Programming.CFC.GraphicObject;

    /// <summary>
    /// A block run under a condition variable: the Tab search selects it by its block, or, while
    /// the condition has no tag yet, by the graphic that stands for the condition.
    /// </summary>
    public class ConditionBlock : Block
    {
        public string CondVarTag { get; set; } = string.Empty;

        public object CondVarGraphic { get; set; }
    }

    /// <summary>
    /// A library variable shown as output variables: the Tab search selects the variable graphic
    /// of any of them.
    /// </summary>
    public class LibraryVariable : BaseGraphObject
    {
        private readonly DisplayOutVariableList _outVariables = new DisplayOutVariableList();

        public DisplayOutVariableList GetDisplayOutVariables() => _outVariables;

        /// <summary>Stored by the output variables it shows, not by itself.</summary>
        public override void AppendXml(XElement source)
        {
        }

        public override void ParseXml(XElement source)
        {
        }
    }

    /// <summary>The output variables a library variable shows, by name.</summary>
    public class DisplayOutVariableList : List<KeyValuePair<string, IBaseGraphObject>>
    {
        public int IndexOf(Func<KeyValuePair<string, IBaseGraphObject>, bool> match) => FindIndex(x => match(x));
    }
}
