/*
 * Holds one node of a tree whose Comment raises change notifications through the base model's
 * GetProperty/SetProperty. Children hold nested nodes. The TryGet methods find a direct child by
 * exact Name match, so callers walk down one level at a time.
 */
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.IO;
using System;
using PelreLin.DranoVel.Programming.UI.Utility.Function;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    public class InstructionWizardTreeNode : NotifyPropertyChangedModel, IInstructionWizardTreeNode
    {
        public ObservableCollection<IInstructionWizardTreeNode> Children { get; set; }
        
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public ApiInfo ApiInfo { get; set; }
        public string HelpPath { get; set; }

        public string Comment
        {
            get { return GetProperty(() => Comment); }
            set { SetProperty(() =>Comment, value); }
        }

        public string ToolTip
        {
            get
            {
                // Reading ToolTip has a side effect: when HelpPath names an existing folder, that
                // folder becomes the process working directory, which changes how relative paths
                // resolve everywhere else. The text returned is simply Comment.
                if (Directory.Exists(HelpPath))
                {
                    Directory.SetCurrentDirectory(HelpPath);
                }
                return Comment;
            }
        }

        public InstructionWizardTreeNode(string name, string displayName, string comment = "", ApiInfo apiInfo = null, string HelpPath = "")
        {
            Name = name;
            DisplayName = displayName;
            Comment = comment;
            ApiInfo = apiInfo;
            // The parameter shadows the property, so "this." is needed; without it the parameter
            // would be assigned to itself and the property would stay null.
            this.HelpPath = HelpPath;
            // A null comment becomes an empty string, and only non-empty text goes through
            // MarkdownUtil.MarkdownGetLibFolder.
            Comment = Comment == null ? "" : Comment;
            if (Comment != "")
            {
                Comment = MarkdownUtil.MarkdownGetLibFolder(Comment);
            }
            Children = new ObservableCollection<IInstructionWizardTreeNode>();
        }

        public void SetApiInfo(ApiInfo apiInfo)
        {
            ApiInfo = apiInfo;
        }

        public bool TryGetChildNode(ApiInfo apiInfo, out IInstructionWizardTreeNode childNode)
        {
            childNode = null;
            // A null apiInfo gives a null name, which the name lookup rejects, so the result is
            // false and childNode is null.
            if (TryGetChildNodeByName(apiInfo?.Name, out childNode))
            {
                return true;
            }
            return false;
        }

        public bool TryGetChildNodeByName(string apiInfoName, out IInstructionWizardTreeNode childNode)
        {
            childNode = null;
            if (!string.IsNullOrWhiteSpace(apiInfoName))
            {
                // The comparison is ordinal and case-sensitive, and only direct children are
                // searched; if two children share a name, the first one added wins.
                childNode = Children.FirstOrDefault(x => x.Name.Equals(apiInfoName));
                if (childNode != null)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
