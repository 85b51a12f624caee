/*
 * Runs a find-and-replace over the canvas as an undoable step. The constructor makes two deep
 * copies of the request: one used as given for execute, and one with the find and replace values
 * swapped, including each batch register pair, for undo. Each run clears Results and refills it
 * from what ReplaceAll returns, and the content is marked modified only when that list is not
 * empty.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ReplaceAllUndoableAction : AbstractUndoableAction
    {
        private GraphicProgCanvasData mainGraphicProgCanvas;
        private IFindReplaceInfo exeInfo;
        private IFindReplaceInfo unexeInfo;
        /// <summary>
        /// Public list holding the results of the most recent execute or undo.
        /// </summary>
        public System.Collections.Generic.List<IFindResultInfo> Results = new System.Collections.Generic.List<IFindResultInfo>();

        public ReplaceAllUndoableAction(GraphicProgCanvasData mainCanvas, IFindReplaceInfo info) : base()
        {
            mainGraphicProgCanvas = mainCanvas;
            exeInfo = info.DeepCopy();
            unexeInfo = info.DeepCopy();

            // The swap applies only when the copy is a FindReplaceInfo. Otherwise unexeInfo stays
            // an unswapped copy of the request.
            if (unexeInfo is FindReplaceInfo)
            {
                (unexeInfo as FindReplaceInfo).FindEditorValue = info.ReplaceEditorValue;
                (unexeInfo as FindReplaceInfo).ReplaceEditorValue = info.FindEditorValue;
                // Each pair is reversed into a new list. Example: a pair (X, Y) becomes (Y, X).
                var temp = new System.Collections.Generic.List<Tuple<string, string>>();
                foreach (var item in (unexeInfo as FindReplaceInfo).BatchRegisterPairs)
                {
                    temp.Add(new Tuple<string, string>(item.Item2, item.Item1));
                }
                (unexeInfo as FindReplaceInfo).BatchRegisterPairs = temp;
            }
        }

        protected override void ExecuteCore()
        {
            Results.Clear();
            var temp = mainGraphicProgCanvas.ReplaceAll(exeInfo);
            Results.AddRange(temp);
            if (Results.Count > 0)
            {
                mainGraphicProgCanvas.OnContentModifiedByOperation();
            }
        }

        protected override void UnExecuteCore()
        {
            Results.Clear();
            var temp = mainGraphicProgCanvas.ReplaceAll(unexeInfo);
            Results.AddRange(temp);
            if (Results.Count > 0)
            {
                mainGraphicProgCanvas.OnContentModifiedByOperation();
            }
        }
    }
}
