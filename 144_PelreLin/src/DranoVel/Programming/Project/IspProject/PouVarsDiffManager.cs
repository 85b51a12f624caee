/*
 * Tracks which function-block POUs have had variables added, removed, renamed or retyped since a
 * baseline, so ladder worksheets can ask whether a POU changed. The constructor subscribes to the
 * program, FB and function POU collections and to the notify center's variable events.
 * RecordFbList sets the baseline by marking every current FB name false. Later variable events
 * flip a recorded name to true, and IsModified reports that flag. Newly added POUs with a ladder
 * worksheet get IsModified as their IsMatchInitial callback.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class PouVarsDiffManager
    {
        private ProjectNotifyCenter center;
        private ProgrammingProject project;
        /// <summary>
        /// Keyed by FB POU name; true means a variable of that FB changed since the last
        /// RecordFbList. Names never recorded are never marked.
        /// </summary>
        private Dictionary<string, bool> fbList;

        public PouVarsDiffManager(ProjectNotifyCenter center, ProgrammingProject project)
        {
            this.center = center;
            this.project = project;
            fbList = new Dictionary<string, bool>();
            this.project.PouManager.GetProgramPouList().CollectionChanged += PouCollectionChanged;
            this.project.PouManager.GetFbPouList().CollectionChanged += PouCollectionChanged;
            this.project.PouManager.GetFunctionPouList().CollectionChanged += PouCollectionChanged;
            center.VariableModified += VariableModified;
            center.VarAddRemove += VarAddRemoveModifiedEvent;
        }

        /// <summary>
        /// 变量添加删除参数替换，用于将变量窗口中被修改过的变量所在的FB挂在修改列表中。用于isp的速算。
        /// </summary>
        private void VarAddRemoveModifiedEvent(object sender, VarAddRemoveEventArgs args)
        {
            // Only local-scope changes count, and only for FBs already recorded; unknown owners
            // are ignored, not added.
            if (args.Scope == Scope.Local && fbList.ContainsKey(args.Owner))
            {
                fbList[args.Owner] = true;
            }
        }

        public void RecordFbList()
        {
            foreach (var item in project.PouManager.GetFbPouList())
            {
                if (fbList.ContainsKey(item.Name))
                {
                    // Existing entries are reset rather than the map being cleared, so names of
                    // FBs no longer in the list keep their old flag.
                    fbList[item.Name] = false;
                }
                else
                {
                    fbList.Add(item.Name, false);
                }
            }
        }

        private void PouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU item in e.NewItems)
                {
                    // The callback is assigned only when unset, so one already set is not
                    // replaced.
                    if (item.CodeWorkSheet is LDWorkSheet ldWorkSheet && ldWorkSheet.IsMatchInitial == null)
                    {
                        ldWorkSheet.IsMatchInitial = IsModified;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {

                }
            }
        }

        /// <summary>
        /// Unrecorded names return false, e.g. a program POU, which RecordFbList never adds.
        /// </summary>
        public bool IsModified(string pouName)
        {
            if (fbList.ContainsKey(pouName))
            {
                return fbList[pouName];
            }
            return false;
        }

        private void VariableModified(object sender, VariableModifiedEventArgs args)
        {
            // Only Name and DataType edits mark the owning FB, found through VarWorkSheetName;
            // other property changes leave the flag unchanged.
            if (args.PropertyName == "Name" || args.PropertyName == "DataType")
            {
                if (fbList.ContainsKey(args.Variable.VarWorkSheetName))
                {
                    fbList[args.Variable.VarWorkSheetName] = true;
                }
            }
        }
    }
}
