/*
 * Holds the options of one find or replace request: search and replacement text, the match-case,
 * whole-word, regular-expression and wildcard flags, direction, document and program scope modes,
 * action mode and device lists. DeepCopy produces a snapshot whose lists can be changed without
 * touching the source, while the ProgrammingLookAtInfo object stays shared between the two.
 * SetSearchDirection is only a method form of assigning SearchDirection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 查找替换信息实现
    /// </summary>
    public class FindReplaceInfo : IFindReplaceInfo
    {
        /// <summary>
        /// 初始化查找替换程序的信息
        /// </summary>
        public FindReplaceInfo()
        {
            // Created here because the setter is private; outside this class the instance can be
            // read and mutated but not swapped, so every FindReplaceInfo starts with its own
            // non-null ProgrammingLookAtInfo.
            this.ProgrammingLookAtInfo = new ProgrammingLookAtInfo();
        }

        /// <summary>
        /// 待查找的关键字
        /// </summary>
        public string FindEditorValue { get; set; }

        /// <summary>
        /// 是否匹配大小写
        /// </summary>
        public bool IsCheckedMatchCase { get; set; }

        /// <summary>
        /// 是否匹配整词
        /// </summary>
        public bool IsCheckedMatchWholeWord { get; set; }

        /// <summary>
        /// 是否使用正则表达式
        /// </summary>
        public bool IsCheckedUserRegularExpressions { get; set; }

        /// <summary>
        /// 是否使用通配符
        /// </summary>
        public bool IsCheckedWildcards { get; set; }

        /// <summary>
        /// 替换值 
        /// </summary>
        public string ReplaceEditorValue { get; set; }

        /// <summary>
        /// 获取或设置查找下一个时的方向
        /// </summary>
        public SearchDirection SearchDirection { get; set; }

        /// <summary>
        /// 获取或设置查找文档的模式信息
        /// </summary>
        public SearchDocumentMode SearchDocumentMode { get; set; }

        /// <summary>
        /// 获取或设置查找程序逻辑的模式信息
        /// </summary>
        public ProgrammingLookAtMode ProgrammingLookAtMode { get; set; }

        /// <summary>
        /// 获取或设置执行查找的模式
        /// </summary>
        public FindReplaceActionMode ActionMode { get; set; }

        /// <summary>
        /// 当前分机
        /// </summary>
        public string CurrentDevice { get; set; }

        /// <summary>
        /// May be null; DeepCopy keeps null as null and otherwise copies the sequence into a new
        /// list.
        /// </summary>
        public IEnumerable<string> ProjectDevices { get; set; }

        public ProgrammingLookAtInfo ProgrammingLookAtInfo { get; private set; }

        /// <summary>
        /// Not carried over by DeepCopy, so a copy starts with CurrentMatch null.
        /// </summary>
        public Match CurrentMatch { get; set; }

        /// <summary>
        /// 批量替换涉及的寄存器对
        /// </summary>
        public List<Tuple<string, string>> BatchRegisterPairs { get; set;  } = new List<Tuple<string, string>>();
        /// <summary>
        /// 深度拷贝当前对象信息
        /// </summary>
        /// <returns></returns>
        public IFindReplaceInfo DeepCopy()
        {
            // ToList gives the copy its own ProjectDevices and BatchRegisterPairs lists, so adding
            // or removing entries in one object leaves the other alone; the tuples inside are
            // immutable and can be shared. ProgrammingLookAtInfo, by contrast, is the same
            // instance in both objects, so edits made through either one are seen by both.
            var infoCloned = new FindReplaceInfo
            {
                FindEditorValue = this.FindEditorValue,
                IsCheckedMatchCase = this.IsCheckedMatchCase,
                IsCheckedMatchWholeWord = this.IsCheckedMatchWholeWord,
                IsCheckedUserRegularExpressions = this.IsCheckedUserRegularExpressions,
                IsCheckedWildcards = this.IsCheckedWildcards,
                ReplaceEditorValue = this.ReplaceEditorValue,
                SearchDirection = this.SearchDirection,
                SearchDocumentMode = this.SearchDocumentMode,
                ProgrammingLookAtMode = this.ProgrammingLookAtMode,
                ActionMode = this.ActionMode,
                CurrentDevice = this.CurrentDevice,
                ProjectDevices = this.ProjectDevices?.ToList(),
                ProgrammingLookAtInfo = this.ProgrammingLookAtInfo,
                BatchRegisterPairs=this.BatchRegisterPairs?.ToList()
            };

            return infoCloned;
        }

        /// <summary>
        /// 设置查找方向
        /// </summary>
        /// <param name="Direction"></param>
        public void SetSearchDirection(SearchDirection Direction)
        {
            this.SearchDirection = Direction;
        }
    }
}
