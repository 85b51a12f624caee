/*
 * Declares a trie node and the items it can hold. A node has one character, children keyed by
 * character, a word flag with a count, and an optional item. ITrieNodeItem asks only for a
 * settable Name.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    public interface ITrieNodeItem
    {
        string Name { get; set; }
    }

    public interface ITrieNode<T> where T : class
    {
        ITrieNodeItem                Instance { get; set; }
        string                               Name { get; set; }
        char                            Character { get; }
        IDictionary<char, ITrieNode<T>> Children { get; set; }
        bool                               IsWord { get; }
        int                             WordCount { get; set; }

        /// <summary>
        /// Listed in the contract even though every object already has both.
        /// </summary>
        bool Equals(object obj);
        int  GetHashCode();

        IEnumerable<ITrieNode<T>> GetChildren();
        ITrieNode<T>              GetChild(char character);
        void                      SetChild(ITrieNode<T> child);
        void                      RemoveChild(char character);
        void                      Clear();
    }
}
