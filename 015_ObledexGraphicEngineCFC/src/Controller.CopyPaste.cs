using PelreLin.Component.Common.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Programming.CFC;
using System.Xml.Linq;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using Obledex.GraphicEngine.CFC.UiComponent;
using Dalssoft.DiagramNet;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using Diagram.NET;
#if NETFRAMEWORK
using System.Runtime.ExceptionServices;
#endif


namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : SolsaVel.Common.Utility.PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        public void Copy(bool isCut = false)
        {
            if (_cfcGraphicControl.Designer.IsEditing() && _cfcGraphicControl.Designer.FocusEditor is IEditFunction function)
            {
                function.Copy();
                return;
            }

            if (!CanCopy)
            {
                return;
            }

            ResetInitialState();

            List<IFBDObject> fBDObjects = new List<IFBDObject>();
            Rectangle copyRect = Rectangle.Empty;
            foreach (BaseElement element in _cfcGraphicControl.Designer.Document.SelectedElements)
            {
                if (element is CAVFBGraphic blockGraphic)
                {
                    fBDObjects.Add(blockGraphic.Block);
                }
                else if (element is CAVVariableInGraphic inVarGraphic)
                {
                    fBDObjects.Add(inVarGraphic.InVariable);
                }
                else if (element is CAVVariableOutGraphic outVarGraphic)
                {
                    fBDObjects.Add(outVarGraphic.OutVariable);
                }
                else if (element is CAVCommentGraphic commentGraphic)
                {
                    fBDObjects.Add(commentGraphic.Comment.DeepCopy());
                }

                if (copyRect == Rectangle.Empty)
                {
                    copyRect = element.GetRectangle();
                }
                else
                {
                    copyRect = Rectangle.Union(copyRect, element.GetRectangle());
                }
            }

            if (fBDObjects.Any())
            {
                XDocument doc = new XDocument();
                XElement body = new XElement("Body");
                doc.Add(body);

                var cfcSheet = new CFCWorkSheetEx();
                cfcSheet.AddAllGraphics(fBDObjects);
                cfcSheet.AppendXml(body);

                string clipboardText = doc.ToString();

                ClipboardInvoke.SetData(CFC_FORMAT, clipboardText);
            }

            if (!isCut)
            {
                UpdateButtonStatus();
            }
        }

        public void Cut()
        {
            if (_cfcGraphicControl.Designer.IsEditing() && _cfcGraphicControl.Designer.FocusEditor is IEditFunction function)
            {
                function.Cut();
                return;
            }

            if (!CanCut)
            {
                return;
            }

            Copy(true);
            Delete();
        }

#if NETFRAMEWORK
        [HandleProcessCorruptedStateExceptions]
#endif

        public void Paste()
        {
            string Key = string.Empty;

            try
            {
                var objType = GetClipboardType();
                if (objType.Equals(ClipboardType.Editor) && _cfcGraphicControl.Designer.IsEditing() && _cfcGraphicControl.Designer.FocusEditor is IEditFunction function)
                {
                    function.Paste();
                    return;
                }

                if (!CanPaste)
                {
                    return;
                }

                object data = null;
                var iDataObject = TryGetClipboardDataObject(200);

                if (objType.Equals(ClipboardType.Graphic))
                {
                    data = iDataObject?.GetData(CFC_FORMAT);
                }

                if (data == null)
                {
                    return;
                }

                ClearSelection();

                XDocument doc = XDocument.Parse(data.ToString());
                var cfcSheet = new CFCWorkSheetEx();
                cfcSheet.ParseXml(doc.Root);

                var copyGraphicList = cfcSheet.GetAllGraphics(false).ToList();

                if (copyGraphicList.Count == 0)
                {
                    return;
                }

                var firstElement = copyGraphicList.FirstOrDefault();
                Rectangle copyRect = new Rectangle(firstElement.GraphPosition.X, firstElement.GraphPosition.Y, firstElement.Width, firstElement.Height);

                // calculate rectangle of all copy object.
                foreach (IBaseGraphObject bOElement in copyGraphicList)
                {
                    if (!bOElement.Equals(copyGraphicList.FirstOrDefault()))
                    {
                        copyRect = Rectangle.Union(copyRect, new Rectangle(bOElement.GraphPosition.X, bOElement.GraphPosition.Y, bOElement.Width, bOElement.Height));
                    }
                }

                var copy = new Tuple<Rectangle, List<IBaseGraphObject>>(copyRect, copyGraphicList);

                // find position to paste
                Point mouse = _cfcGraphicControl.Designer.Gsc2Goc(_cfcGraphicControl.Designer.PointToClient(Cursor.Position));

                Point offset = new Point(mouse.X - GetCenterPoint(copy.Item1).X, mouse.Y - GetCenterPoint(copy.Item1).Y);
                if (copy.Item1.X + offset.X < 0)
                {
                    offset.Offset(-1 * (copy.Item1.X + offset.X), 0);
                }
                if (copy.Item1.Y + offset.Y < 0)
                {
                    offset.Offset(0, -1 * (copy.Item1.Y + offset.Y));
                }

                _cfcGraphicControl.Designer.Document.AlignToGrid(ref offset);

                // paste
                var blockList = new List<Block>();
                var variableList = new List<IFBDObject>();
                var commentList = new List<Comment>();
                if (_undoList.IsAllowedToAddUndo)
                {
                    _undoList.StartUndoGroup();
                }

                foreach (IBaseGraphObject graphicItem in copy.Item2)
                {
                    if (graphicItem is Block blockItem)
                    {
                        blockItem.GlobalId = Guid.NewGuid();
                        blockItem.ProjectModiied = _cfcWorkSheet.ProgramModified;
                        blockItem.CommentList?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.GraphPosition.Offset(offset.X, offset.Y);
                        });

                        blockItem.InputVariables?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.ProjectModiied = _cfcWorkSheet.ProgramModified;
                            x.CommentList?.ForEach(y =>
                            {
                                y.GlobalId = Guid.NewGuid();
                                y.GraphPosition.Offset(offset.X, offset.Y);
                            });
                            var removeConnection = x.ConnectionList.Where(y => !copy.Item2.Contains(y.FBDObject)).ToList();
                            x.ConnectionList.RemoveRange(removeConnection);
                        });

                        blockItem.OutputVariables?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.ProjectModiied = _cfcWorkSheet.ProgramModified;
                            x.CommentList?.ForEach(y =>
                            {
                                y.GlobalId = Guid.NewGuid();
                                y.GraphPosition.Offset(offset.X, offset.Y);
                            });
                            var removeConnection = x.ConnectionList.Where(y => !copy.Item2.Contains(y.FBDObject)).ToList();
                            x.ConnectionList.RemoveRange(removeConnection);
                        });

                        blockItem.GraphPosition.Offset(offset.X, offset.Y);
                        blockList.Add(blockItem);
                    }
                    else if (graphicItem is InVariable invItem)
                    {
                        invItem.ProjectModiied = _cfcWorkSheet.ProgramModified;
                        invItem.CommentList?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.GraphPosition.Offset(offset.X, offset.Y);
                        });

                        invItem.ConnectorCommentList?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.GraphPosition.Offset(offset.X, offset.Y);
                        });

                        invItem.GlobalId = Guid.NewGuid();
                        invItem.GraphPosition.Offset(offset.X, offset.Y);

                        var removeConnection = invItem.ConnectionList.Where(y => !copy.Item2.Contains(y.FBDObject)).ToList();
                        invItem.ConnectionList.RemoveRange(removeConnection);

                        variableList.Add(invItem);
                    }
                    else if (graphicItem is OutVariable outvItem)
                    {
                        outvItem.ProjectModiied = _cfcWorkSheet.ProgramModified;
                        outvItem.CommentList?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.GraphPosition.Offset(offset.X, offset.Y);
                        });

                        outvItem.ConnectorCommentList?.ForEach(x =>
                        {
                            x.GlobalId = Guid.NewGuid();
                            x.GraphPosition.Offset(offset.X, offset.Y);
                        });
                        outvItem.GlobalId = Guid.NewGuid();
                        outvItem.GraphPosition.Offset(offset.X, offset.Y);

                        var removeConnection = outvItem.ConnectionList.Where(y => !copy.Item2.Contains(y.FBDObject)).ToList();
                        outvItem.ConnectionList.RemoveRange(removeConnection);

                        if (outvItem.ConnectionList.Count() == 0)
                        {
                            outvItem.ExecutionOrderId = -1;
                        }

                        variableList.Add(outvItem);
                    }
                    else if (graphicItem is Comment comment)
                    {
                        comment.ProjectModiied = _cfcWorkSheet.ProgramModified;
                        comment.GlobalId = Guid.NewGuid();
                        comment.GraphPosition.Offset(offset.X, offset.Y);

                        commentList.Add(comment);
                    }
                }

                _cfcWorkSheet.CfcCommentList.AddRange(commentList);
                _cfcWorkSheet.CfcVariableList.AddRange(variableList);
                _cfcWorkSheet.CfcBlockList.AddRange(blockList);

                if (_undoList.IsAllowedToAddUndo)
                {
                    _undoList.StopUndoGroup(false);
                }

                UpdateBlockStatus(blockList, false);
                UpdateVariableStatus(variableList);

                var modify = _cfcWorkSheet.ProgramModified;
                modify?.InformApplicationDataChanged(new CfcAddGraphicsAction());
            }
            catch (System.Exception)
            {
            }
            UpdateButtonStatus();
        }

        public void ShowEditor()
        {
            if (!CanEdit)
            {
                return;
            }

            if (_cfcGraphicControl.Designer.IsDragging)
            {
                _cfcGraphicControl.Designer.RequireRedraw(Designer.RedrawObject.None);
            }

            ResetInitialState();

            _cfcGraphicControl.Designer.ShowEditor();

            UpdateButtonStatus();
        }

        public void MovingSelectedElements(Direction direction)
        {
            ResetInitialState();

            switch (direction)
            {
                case Direction.UP:
                    _cfcGraphicControl.Designer.MovingSelectedElements(0, -_gParam.GridSize);
                    break;
                case Direction.DOWN:
                    _cfcGraphicControl.Designer.MovingSelectedElements(0, _gParam.GridSize);
                    break;
                case Direction.LEFT:
                    _cfcGraphicControl.Designer.MovingSelectedElements(-_gParam.GridSize, 0);
                    break;
                case Direction.RIGHT:
                    _cfcGraphicControl.Designer.MovingSelectedElements(_gParam.GridSize, 0);
                    break;
            }

            _cfcGraphicControl.Designer.RequireRedraw();
        }

        public void UpdateVerticalScrollPosition(Direction direction)
        {
            ResetInitialState();

            Rectangle viewportRect = _cfcGraphicControl.Designer.GetDocumentViewport();
            int scrollingDistance = (int)(viewportRect.Height * _cfcGraphicControl.Designer.Document.Zoom);
            if (direction == Direction.UP)
            {
                _cfcGraphicControl.Designer.UpdateAutoScrollPosition(0, -scrollingDistance);
            }
            else if (direction == Direction.DOWN)
            {
                _cfcGraphicControl.Designer.UpdateAutoScrollPosition(0, scrollingDistance);
            }
        }

        public void ToolComment(bool isFixedAfterAdd = false)
        {
            ResetInitialState();
            _undoList.StopRecording();
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            int lineHeight = _gParam.GridSize;
            var selectedItems = _cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault();
            IComment commentObj = null;
            if (selectedItems is IComment comment)
            {
                commentObj = comment;
            }
            else if (selectedItems is ConnectorElement conEle)
            {
                if (conEle.ParentElement is IComment comment1)
                {
                    commentObj = comment1;
                }
            }

            var commentItem = new Comment(0, _cfcWorkSheet.ProgramModified)
            {
                Content = "Enter the comment."
            };

            commentItem.Width = lineHeight * 6;
            commentItem.Height = lineHeight;

            if (commentObj != null)
            {
                _undoList.StartRecording();
                if (isFixedAfterAdd == false)
                {
                    commentItem.GraphPosition.Y = selectedItems.Location.Y - 2 * lineHeight;
                    commentItem.GraphPosition.X = selectedItems.Location.X;
                }
                else
                {
                    var nextPos = _cfcGraphicControl.Designer.AddItemDefaultPosition;
                    commentItem.GraphPosition = new Position(nextPos.X, nextPos.Y);
                }

                if (commentObj.GetCommentList() != null)
                {
                    commentObj.GetCommentList().CommentList.Add(commentItem);
                }
                else if (commentObj is CAVVariableOutPinGraphic outPin)
                {
                    outPin.InVariable.ConnectorCommentList.Add(commentItem);
                }
                else if (commentObj is CAVVariableInPinGraphic inPin)
                {
                    inPin.OutVariable.ConnectorCommentList.Add(commentItem);
                }
            }
            else
            {
                _cfcWorkSheet.CfcCommentList.Add(commentItem);
                var lastElement = _cfcGraphicControl.Designer.Document.Elements.Last();
                var nextPos = _cfcGraphicControl.Designer.AddItemDefaultPosition;
                commentItem.GraphPosition = new Position(nextPos.X, nextPos.Y);

                _cfcGraphicControl.Designer.AddNewItem(lastElement, isFixedAfterAdd);
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup(false);
            }

            _undoList.StartRecording();
            _cfcGraphicControl.Designer.RequireRedraw();

            UpdateButtonStatus();

            var modify = _cfcWorkSheet.ProgramModified;
            modify?.InformApplicationDataChanged(new CfcAddCommentGraphicAction());
        }

        public void ToolInput(bool isFixedAfterAdd = false)
        {
            CreateCommandInputVariable("???", isFixedAfterAdd);
        }

        public void ToolOutput(bool isFixedAfterAdd = false)
        {
            CreateCommandOutputVariable("???", isFixedAfterAdd);
        }

        public void ToolLabel(bool isFixedAfterAdd = false)
        {
            string labelName = "???:";
            var resultInfo = bUpdateFbInform.GetLabelInfo(labelName);
            CreateCommandBlock(resultInfo, isFixedAfterAdd);
        }

        public void ToolOut()
        {
            var resultInfo = bUpdateFbInform.GetApiBlockInfo("OUT");
            CreateCommandBlock(resultInfo);
        }

        public void ToolAND()
        {
            var resultInfo = bUpdateFbInform.GetApiBlockInfo("AND");
            CreateCommandBlock(resultInfo);
        }
        public void ToolOR()
        {
            var resultInfo = bUpdateFbInform.GetApiBlockInfo("OR");
            CreateCommandBlock(resultInfo);
        }
    }
}
