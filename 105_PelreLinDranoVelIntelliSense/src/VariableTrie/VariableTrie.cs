using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    /// <summary>  
    /// <style> 
    /// A Variable Trie(prefix tree) is a tree data structure used to quickly locate Variables within a set.  
    /// Each Variable segment is stored along a path to its corresponding Variable, with each subsequent letter added to the Variable segment forming a new branch from the trie root node if necessary.  
    /// For example, the Variable "VirtualPlant10" would be stored from the root node in the path "V"->"i"->"r"->"t"->"u"->"a" ->"l"->"P"->"l"->"a" ->"n"->"t"->"1"->"0".  
    /// The Variable "Test" would be stored in the path "T"->"e"->"s"->"t".  
    /// Given this data structure, the lookup for a Variable of length k is O(k).  
    /// Thus it is independent from the total number of Variables in the trie, giving it a clear advantage over the typical binary search tree.  
    /// </style> 
    /// </summary> 
    public class VariableTrie
    {
        /// <summary>
        /// TrieNode 를 말함
        /// </summary>
        VariableTrieNode rootTrieNode;  //rootNode
        /// <summary>
        /// Variable worksheet을 말함
        /// </summary>
        VarWorkSheet workSheet;

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>
        public VarWorkSheet VarWorkSheet
        {
            get { return this.workSheet; }
        }


        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>
        public bool IsCaseSensitive
        {
            get;
            set;
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>
        public VariableTrie(VarWorkSheet workSheet)
        {
            // With a null worksheet, no root is created and no events are attached.
            if (workSheet != null)
            {
                this.workSheet = workSheet;
                // The root's character is never compared, because every lookup starts below it.
                this.rootTrieNode = new VariableTrieNode(' ', null);

                //Trie에 Variable Data 삽입
                foreach (Variable item in workSheet.VariableWorkSheet)
                    AddWord(item.Name, item);

                // The handler is attached after the initial fill, so the existing variables are
                // indexed once by the loop and not again by events.
                workSheet.VariableWorkSheet.CollectionChanged += VarWorkSheet_CollectionChanged;
            }
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>   /// <param name="word">TrieNode를 만들기 위한 String Data</param>
        private VariableTrieNode GetTrieNode(string word)
        {
            bool isBlank = false;
            VariableTrieNode trieNode = rootTrieNode;
            foreach (char c in word)
            {
                // Leading spaces are skipped, but a space after the first non-space character ends
                // the lookup with null. An empty or all-space word returns the root itself.
                if (c == ' ')
                {
                    if (isBlank)
                    {
                        trieNode = null;
                        break;
                    }
                    continue;
                }
                isBlank = true;
                trieNode = trieNode.GetChild(c);

                if (trieNode == null)
                {
                    break;
                }
            }
            return trieNode;
        }


        // ------------------------------------------------------------------------------------------------------
        // AddWord Method

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>   /// <param name="word">Variable Name data</param>  /// <param name="variable">Variable data</param>
        public void AddWord(string word, Variable variable)
        {
            // A null name or null variable leaves the trie unchanged and attaches no handler.
            if (word == null) return;
            if (variable == null) return;


            // Case is folded only at insert time, so changing IsCaseSensitive later does not
            // re-key entries already in the trie. Every lookup must fold the same way or it will
            // miss them.
            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            AddWord(rootTrieNode, word?.ToCharArray(), variable);
            // This subscribes on every call, so each path that adds a variable must first remove
            // it through RemoveWord, which unsubscribes.
            variable.VariableNameChanged += VarName_Changed;

        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary> 
        /// <param name="trieNode">문자열에 맞는 TrieNode</param>  /// <param name="word">Variable Name data</param>  /// <param name="variable">Variable data</param>
        private void AddWord(VariableTrieNode trieNode, char[] word, Variable variable)
        {
            foreach (char c in word)
            {
                VariableTrieNode child = trieNode.GetChild(c);
                if (child == null)
                {
                    child = new VariableTrieNode(c, null);
                    trieNode.SetChild(child);
                }
                trieNode = child;
            }
            // The count is kept alongside the list, so WordCount tracks how many inserts reached
            // this node.
            trieNode.Variables.Add(variable);
            trieNode.WordCount++;

            if (variable != null)
            {
                trieNode.Variable = variable;
                // The node keeps the variable's own Name, so GetWords returns names in their
                // original case even though the path is upper-cased. With several variables on one
                // node, the last one added wins here.
                trieNode.Name = variable.Name;
            }

        }
        // ------------------------------------------------------------------------------------------------------
        // RemoveWord Method

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Removes complete Variable mound by Variable Parameter</para>    
        /// </summary>   /// <param name="variable">Variable to be removed</param> 
        public int RemoveWord(Variable variable, string oldVarName = "")
        {
            if (variable == null)
                throw new ArgumentNullException("variable");

            string word = variable.Name;

            // A non-empty oldVarName is used during a rename, when variable.Name already holds the
            // new name and the node still sits under the old path.
            if (oldVarName != "")
                word = oldVarName;

            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            if (GetTrieNode(word)?.Variables.Contains(variable) == true)
            {
                // The handler is detached only when the variable was actually held by the node.
                VariableTrieNode node = GetTrieNode(word);
                node.Variables.Remove(variable);
                variable.VariableNameChanged -= VarName_Changed;

                // Another variable of the same name keeps the node a word, shown by that variable.
                if (node.Variables.Any())
                {
                    node.WordCount--;
                    node.Variable = node.Variables.Last();
                    node.Name = node.Variable.Name;
                    return 1;
                }
            }

            // With no variable of that name left, this zeroes the whole node's count and trims
            // the path, even if the variable was not in the node's list.
            return this.RemoveWord(GetTrieNodesStack(word));
        }


        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>   
        /// <param name="trieNodes">TrieNodes Stack</param>
        private int RemoveWord(Stack<VariableTrieNode> trieNodes)
        {
            // An empty stack means the word's path was not found.
            if (!trieNodes.Any())
                return 0;

            // The returned value is the count before it is reset to zero, and 0 when the path does
            // not exist.
            int value = trieNodes.Peek().WordCount;

            trieNodes.Peek().WordCount = 0;

            Trim(trieNodes);

            return value;
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Removes complete Variable mound by Variable name in string</para>    
        /// </summary>   /// <param name="word">Variable to be removed</param> 
        public int RemoveWord(string word)
        {
            if (word == null)
                throw new ArgumentNullException("word");

            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            return this.RemoveWord(GetTrieNodesStack(word));
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Removes all Variables with given prefix</para>    
        /// </summary>   /// <param name="prefix">Variable Name data</param> 
        public void RemovePrefix(string prefix)
        {
            if (prefix == null)
                throw new ArgumentNullException("prefix");

            if (!this.IsCaseSensitive)
                prefix = prefix.ToUpper();

            // An empty prefix gives a stack holding only the root, so the whole trie is cleared.
            this.RemovePrefix(GetTrieNodesStack(prefix, false));
        }

        private void RemovePrefix(Stack<VariableTrieNode> trieNodes)
        {
            if (trieNodes.Any())
            {
                trieNodes.Peek().Clear();
                Trim(trieNodes);
            }
        }

        private void Trim(Stack<VariableTrieNode> trieNodes)
        {
            // The bottom entry of the stack is the root, so the root is never removed.
            while (trieNodes.Count > 1)
            {
                VariableTrieNode trieNode = trieNodes.Pop();
                VariableTrieNode parent = trieNodes.Peek();

                // Trimming stops at the first node that still marks a word, has children or holds
                // variables. Nodes above it are shared with other names.
                if (trieNode.IsWord || trieNode.GetChildren().Any() || trieNode.Variables.Any())
                    break;

                parent.RemoveChild(trieNode.Character);
            }
        }
        // ------------------------------------------------------------------------------------------------------

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>   /// <param name="s">Variable Name data</param>
        private Stack<VariableTrieNode> GetTrieNodesStack(string s, bool isWord = true)
        {
            // The stack holds the root plus one node per character. For example, "AB" gives root,
            // A, B with B on top.
            Stack<VariableTrieNode> trieNodes = new Stack<VariableTrieNode>(s.Length + 1);
            VariableTrieNode trieNode = rootTrieNode;

            trieNodes.Push(trieNode);

            foreach (char c in s)
            {
                trieNode = trieNode.GetChild(c);

                if (trieNode == null)
                {
                    // A broken path returns an empty stack, and callers treat that as "not
                    // present". This walk does not skip spaces the way GetTrieNode does.
                    trieNodes.Clear();
                    break;
                }

                trieNodes.Push(trieNode);
            }

            return trieNodes;
        }
        // ------------------------------------------------------------------------------------------------------
        // Get Methods

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>  
        public ICollection<string> GetWords(ref ObservableCollection<VariableTrieNode> matchedNodes)
        {
            return this.GetWords("", ref matchedNodes);
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>  /// <param name="prefix">Variable Name prefix</param>
        public ICollection<string> GetWords(string prefix, ref ObservableCollection<VariableTrieNode> matchedNodes)
        {
            if (prefix == null)
                throw new ArgumentNullException("prefix");

            if (!this.IsCaseSensitive)
                prefix = prefix.ToUpper();

            List<string> words = new List<string>();
            StringBuilder buffer = new StringBuilder();
            buffer.Append(prefix);
            // A null node, meaning no matching prefix, leaves both lists empty. An empty prefix
            // starts at the root and lists every name.
            this.GetWords(this.GetTrieNode(prefix), words, buffer, ref matchedNodes);

            return words;
        }


        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>   /// <param name="trieNode">파라미터로 받은 TrieNode를 통해 데이터를 찾음</param>   /// <param name="words">Return Value - keyword match하는 String자료 리스트</param>   /// <param name="buffer">String 자료형을 Char단위로 잘라 저장하는 String 자료형</param>
        private void GetWords(VariableTrieNode trieNode, ICollection<string> words, StringBuilder buffer, ref ObservableCollection<VariableTrieNode> matchedNodes)
        {
            if (trieNode == null)
                return;

            if(trieNode.IsWord)
            {
				// matchedNodes receives the matching nodes in the same order as the names added to
				// words.
				matchedNodes.Add(trieNode);
                words.Add(trieNode.Name);
            }

            foreach (VariableTrieNode node in trieNode.GetChildren())
            {
                buffer.Append(node.Character);
                GetWords(node, words, buffer, ref matchedNodes);
                buffer.Length--;
            }
        }
        // ------------------------------------------------------------------------------------------------------
        // Has Method

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary> 
        public bool HasWord(Variable variable, string oldVarName = "")
        {
            if (variable == null)
                throw new ArgumentNullException("variable");

            string word = variable.Name;

            if (oldVarName != "")
                word = oldVarName;

            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            VariableTrieNode node = GetTrieNode(word);

            if (node == null)
                return false;

            // Variables are matched by GlobalId rather than by reference, so another instance with
            // the same GlobalId also counts as present.
            return node.Variables.Any(x => x.GlobalId == variable.GlobalId);
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>  
        public bool HasWord(string word)
        {
            if (word == null)
                throw new ArgumentNullException("word");

            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            VariableTrieNode node = GetTrieNode(word);

            if (node == null)
                return false;

            return node.IsWord;
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Checks if trie contains any Variable starting with given prefix.</para>    
        /// </summary>  
        public bool HasPrefix(string prefix)
        {
            if (prefix == null)
                throw new ArgumentNullException("prefix");

            if (!this.IsCaseSensitive)
                prefix = prefix.ToUpper();

            // An empty prefix resolves to the root, so this is true even for an empty trie.
            return this.GetTrieNode(prefix) != null;
        }

        /// <summary>                                                                                                                                                                  
        /// <para summary>Method</para>                                                                                                                                                                  
        /// </summary>                                                                                                                                                                  
        public int WordCount(string word)
        {
            if (word == null)
                throw new ArgumentNullException("word");

            if (!this.IsCaseSensitive)
                word = word.ToUpper();

            return this.GetTrieNode(word)?.WordCount ?? 0;
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Returns sum of Variable counts for that whole trie, including Variable duplicates.</para>    
        /// </summary>
        public int Count()
        {
            Wrapped<int> count = new Wrapped<int>(0);
            // Wrapped lets every recursive call add to one shared counter.
            GetCount(this.rootTrieNode, count, false);
            return count.Value;
        }

        /// <summary>    
        /// <para summary>Method</para>    
        /// <para>Returns count for unique Variables that the trie contains.</para>    
        /// </summary>
        public int UniqueCount()
        {
            Wrapped<int> count = new Wrapped<int>(0);
            GetCount(this.rootTrieNode, count, true);
            return count.Value;
        }

        /// <summary>                                                                                                                                 
        /// <para summary>Method</para>                                                                                                                                 
        /// </summary>                             
        private void GetCount(VariableTrieNode trieNode, Wrapped<int> count, bool isUnique)
        {
            if (trieNode.IsWord)
                count.Value += isUnique ? 1 : trieNode.WordCount;

            foreach (VariableTrieNode node in trieNode.GetChildren())                                                                                                                                             
                GetCount(node, count, isUnique);                                                                                                                                             
        }

        // ------------------------------------------------------------------------------------------------------
        // Return Words Method

        /// <summary>                                                                                                 
        /// <para summary>Method</para>                                                                                                 
        /// <para>Returns longest Variable(s) of the trie.</para>                                                                                                 
        /// </summary>
        public ICollection<string> GetLongestWords()
        {
            List<string> longestWords = new List<string>();
            StringBuilder buffer = new StringBuilder();
            Wrapped<int> length = new Wrapped<int>(0);
            this.GetLongestWords(this.rootTrieNode, longestWords, buffer, length);
            return longestWords;
        }

        /// <summary>                                                                                                                                                
        /// <para summary>Method</para>                                                                                                                                                
        /// </summary>                                                                                                                                                
        private void GetLongestWords(VariableTrieNode trieNode, ICollection<string> longestWords, StringBuilder buffer, Wrapped<int> length)
        {
            if (trieNode.IsWord)
            {
                // A longer word discards all earlier results, and ties are kept. For example,
                // "AB", "CD" and "E" give "AB" and "CD".
                if (buffer.Length > length.Value)
                {
                    longestWords.Clear();
                    length.Value = buffer.Length;
                }

                if (buffer.Length == length.Value)
                    longestWords.Add(buffer.ToString());
            }

            foreach (VariableTrieNode node in trieNode.GetChildren())                                                                                                               
            {  
                buffer.Append(node.Character);                                                                                                          
                GetLongestWords(node, longestWords, buffer, length);                                                                                                          
                // This drops the character appended before the recursive call, so the buffer
                // matches this node's path again for the next child.
                buffer.Length--; 
            }                                                                                                               
        }

        /// <summary>                                                                                                 
        /// <para summary>Method</para>                                                                                                 
        /// <para>Returns shortest Variable(s) of the trie.</para>                                                                                                 
        /// </summary>
        public ICollection<string> GetShortestWords()
        {
            List<string> shortestWords = new List<string>();
            StringBuilder buffer = new StringBuilder();
            // Starting at int.MaxValue ensures the first word found always sets the length. An
            // empty trie returns an empty list.
            Wrapped<int> length = new Wrapped<int>(int.MaxValue);
            this.GetShortestWords(this.rootTrieNode, shortestWords, buffer, length);
            return shortestWords;
        }

        /// <summary>                                                                                                                                                
        /// <para summary>Method</para>                                                                                                                                                
        /// </summary>                                                                                                                                                
        private void GetShortestWords(VariableTrieNode trieNode, ICollection<string> shortestWords, StringBuilder buffer, Wrapped<int> length)
        {
            if (trieNode.IsWord)
            {
                if (buffer.Length < length.Value)
                {
                    shortestWords.Clear();
                    length.Value = buffer.Length;
                }

                if (buffer.Length == length.Value)
                    shortestWords.Add(buffer.ToString());
            }

            foreach (VariableTrieNode node in trieNode.GetChildren())                                                                                                               
            {                                                                                                           
                buffer.Append(node.Character);                                                                                                          
                GetShortestWords(node, shortestWords, buffer, length);                                                                                                          
                buffer.Length--;                                                                                                           
            }                                                                                                               
        }

        // ------------------------------------------------------------------------------------------------------
        // Clear Method

        /// <summary>    
        /// <para summary>Method</para>    
        /// </summary>
        public void Clear()
        {
            rootTrieNode.Clear();
        }

        public void VarName_Changed(object sender, NameChangedEventArgs e)
        {
            if (e == null)
                return;

            string oldName = e.OldItem;
            // The entry is only moved when the variable is found under its old name, so a rename
            // of a variable the trie never held is ignored.
            if (this.HasWord(sender as Variable, oldName))
            {
                // RemoveWord runs before AddWord so that the old path is trimmed and the handler
                // is detached before AddWord attaches it again. This leaves exactly one
                // subscription per variable.
                var temp = sender as Variable;
                this.RemoveWord(temp, oldName);
                this.AddWord(e.NewItem, temp);
            }
        }

        public void VarWorkSheet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Events from any sender other than a variable collection are ignored.
            if (sender is ObservableCollection<Variable> == false)
                return;

            if (e == null)
                return;

            // Only Add and Remove are handled. Replace, Move and Reset leave the trie unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable variable in e.NewItems)
                {
                    // The HasWord guard keeps a variable with an already-indexed GlobalId from
                    // being inserted twice under its name.
                    if (!this.HasWord(variable))
                        this.AddWord(variable.Name, variable);
                }
            }

            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable variable in e.OldItems)
                {
                    if (this.HasWord(variable))
                        this.RemoveWord(variable);
                }
            }
        }
    }
}
