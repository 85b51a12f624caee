/*
 * Declares a character trie that stores words, each of whose nodes can carry an ITrieNodeItem. It
 * offers string-based add, remove, lookup and count operations. Lower-level overloads take a start
 * node, a character array, a node stack or a text buffer. GetWords also collects, through a
 * collection passed by ref, the nodes that matched alongside the returned words.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    public interface ITrie<T> where T : class
    {
        bool MatchCaseOption { get; }
        ITrieNode<T> rootTrieNode { get; }
        void AddWord(ITrieNodeItem instance);
        void AddWord(string word, ITrieNodeItem instance);
        void AddWord(ITrieNode<T> trieNode, char[] word, ITrieNodeItem instance);

        int RemoveWord(string word);
        int RemoveWord(Stack<ITrieNode<T>> trieNodes);

        void RemovePrefix(string prefix);
        void RemovePrefix(Stack<ITrieNode<T>> trieNodes);

        ICollection<string> GetWords(ref ObservableCollection<ITrieNode<T>> matchedNodes);
        ICollection<string> GetWords(string prefix, ref ObservableCollection<ITrieNode<T>> matchedNodes);
        void GetWords(ITrieNode<T> trieNode, ICollection<string> words, System.Text.StringBuilder buffer, ref ObservableCollection<ITrieNode<T>> matchedNodes);

        bool HasWord(string word);
        bool HasPrefix(string prefix);

        int WordCount(string word);

        ICollection<string> GetLongestWords();
        ICollection<string> GetShortestWords();

        void Clear();
        int Count();
        int UniqueCount();

        ITrieNode<T> GetTrieNode(string prefix);
        Stack<ITrieNode<T>> GetTrieNodesStack(string s, bool isWord);

        void Trim(Stack<ITrieNode<T>> trieNodes);
        void GetCount(ITrieNode<T> trieNode, Wrapped<int> count, bool isUnique);
    }
}
