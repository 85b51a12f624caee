/*
 * Holds a CFC worksheet as three observable lists (blocks, variables and comments) and writes them
 * back out as XML. Every change to the block list renumbers ExecutionOrderId from list position,
 * so blocks read in file order get ids 1, 2, 3. Both XML writers emit all blocks, then all
 * variables, then all comments into the given element.
 */
using System;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    [Export(typeof(CFCWorkSheet))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CFCWorkSheet:ICodeWorkSheet
    {
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private ObservableCollection<Block> cfcBlockList = new ObservableCollection<Block>();

        public ObservableCollection<Block> CfcBlockList
        {
            get
            {
                return cfcBlockList;
            }
        }

        private ObservableCollection<IFBDObject> cfcVariableList = new ObservableCollection<IFBDObject>();

        public ObservableCollection<IFBDObject> CfcVariableList
        {
            get
            {
                return cfcVariableList;
            }
        }

        private ObservableCollection<Comment> cfcCommentList = new ObservableCollection<Comment>();

        public ObservableCollection<Comment> CfcCommentList
        {
            get
            {
                return cfcCommentList;
            }
        }

        public CFCWorkSheet()
        {
            // Hooked at construction, so every later add, remove or move of a block updates the
            // ids, including the adds made while reading a file.
            cfcBlockList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(BlockListCollectionChanged);
        }
        #region  ICodeWorkSheet 成员

        public ProgrammingLanguage CodeLanguage
        {
            get { return ProgrammingLanguage.CFC; }
        }

        /// <summary>
        /// Writes the same content in the same order as AppendXml: blocks, then variables, then
        /// comments. Each object appends its own child elements to source.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            foreach (Block block in cfcBlockList)
            {
                block.AppendXml(source);
            }

            foreach (IFBDObject variable in cfcVariableList)
            {
                variable.AppendXml(source);
            }

            foreach (Comment comment in cfcCommentList)
            {
                comment.AppendXml(source);
            }
        }

        public void AppendXml(XElement source)
        {
            foreach (Block block in cfcBlockList)
            {
                block.AppendXml(source);
            }

            foreach (IFBDObject variable in cfcVariableList)
            {
                variable.AppendXml(source);
            }

            foreach (Comment comment in cfcCommentList)
            {
                comment.AppendXml(source);
            }
        }

        public void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// Setting the event to null drops every subscriber at once. Dispose does the same.
        /// </summary>
        public void CleanProjectModifiedEvent()
        {
            this.ProjectModified = null;
        }

        /// <summary>
        /// Copying a CFC sheet is not supported, so callers get NotSupportedException instead of a
        /// copy.
        /// </summary>
        public ICodeWorkSheet DeepCopy()
        {
            throw new NotSupportedException();
        } 

        public object DataSource { get; set; }

        /// <summary>
        /// A CFC sheet is written the same way for a block instance, so the flag changes nothing.
        /// </summary>
        public void SetFbInstanceFlag(bool isFbInstance)
        {
        }

        public void Dispose()
        {
            this.ProjectModified = null;
        }

        #endregion


        /// <summary>
        /// Renumbers the whole list on any change, starting at 1 by index. For example, removing
        /// the second of three blocks leaves ids 1 and 2. Inserting at the front gives the new
        /// block id 1 and shifts the rest up by one. Changes to the variable or comment lists don't
        /// trigger this.
        /// </summary>
        private void BlockListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            for (int i = 0; i < cfcBlockList.Count; ++i)
            {
                cfcBlockList[i].ExecutionOrderId = i + 1;
            }
        }

        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
           
        }
    }
}
