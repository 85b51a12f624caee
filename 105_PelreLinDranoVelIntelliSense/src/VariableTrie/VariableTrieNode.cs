using System.Collections.Generic;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    /// <summary>
    /// A node of <see cref="VariableTrie"/>: one character of a variable name. The node where a
    /// name ends holds the variables of that name (WordCount counts the inserts that reached it)
    /// and the name in its own letter case.
    /// </summary>
    public class VariableTrieNode
    {
        private readonly Dictionary<char, VariableTrieNode> children = new Dictionary<char, VariableTrieNode>();

        public VariableTrieNode(char character, Variable variable)
        {
            Character = character;
            Variable = variable;
        }

        public char Character { get; }

        public string Name { get; set; }

        public Variable Variable { get; set; }

        public List<Variable> Variables { get; } = new List<Variable>();

        public int WordCount { get; set; }

        public bool IsWord
        {
            get { return WordCount > 0; }
        }

        public IEnumerable<VariableTrieNode> GetChildren()
        {
            return children.Values;
        }

        public VariableTrieNode GetChild(char character)
        {
            VariableTrieNode child;
            children.TryGetValue(character, out child);
            return child;
        }

        public void SetChild(VariableTrieNode child)
        {
            children[child.Character] = child;
        }

        public void RemoveChild(char character)
        {
            children.Remove(character);
        }

        /// <summary>
        /// Forgets the children and the names that end here.
        /// </summary>
        public void Clear()
        {
            children.Clear();
            Variables.Clear();
            WordCount = 0;
        }
    }

    /// <summary>
    /// A value shared by reference between recursive calls (counters and lengths).
    /// </summary>
    public class Wrapped<T>
    {
        public Wrapped(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
