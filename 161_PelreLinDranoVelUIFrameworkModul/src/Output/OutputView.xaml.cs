/*
 * A WPF user control that shows output text in an AvalonEdit editor and implements IOutputView
 * itself. On construction it builds an OutputViewModel from an IOutputManager, which the
 * parameterless constructor takes from Caliburn.Micro's IoC, and passes the view model this view.
 * Append calls add text at the end of the document, remove the oldest line once the text exceeds a
 * length cap, and then scroll to the end.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit;
using System;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.UIFramework.Modules.Output
{
    /// <summary>
    /// OutputView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputView : UserControl, IOutputView
    {
        /// <summary>
        /// The cap is a character count and is checked before each insert, so after an insert the
        /// length can sit above it.
        /// </summary>
        private const int MAX_TEXT_LENGTH = 1000000;

        public OutputView(IOutputManager manager)
        {
            InitializeComponent();
            DataContext = new OutputViewModel(manager, this);
        }

        public OutputView() : this(IoC.Get<IOutputManager>())
        {

        }


        #region IOutputView 成员

        public IOutputView Output
        {
            get { return this; }
        }

        public void AppendText(string text)
        {
            AddText(text, false);
            ScrollToEnd();
        }


        public void AppendLineText(string text)
        {
            AddText(text, true);
            ScrollToEnd();
        }

        public void Clear()
        {
            avalonEdit.Clear();
        }

        public void ScrollToEnd()
        {
            avalonEdit.ScrollToEnd();
        }

        public void SetText(string text)
        {
            avalonEdit.Text = text;
            ScrollToEnd();
        }

        #endregion

        bool AddText(string text, bool isWriteLine)
        {
            bool bResult = false;

            string sText = text;
            try
            {
                if (isWriteLine)
                {
                    sText += "\n";
                }

                // The method returns false only when the editor is null; otherwise the text is
                // always inserted.
                if (null != avalonEdit)
                {
                    int textCount = avalonEdit.Text.Length;
                    if (textCount > MAX_TEXT_LENGTH)
                    {
                        if (avalonEdit.Document.LineCount > 1)
                        {
                            avalonEdit.Document.Replace(0, avalonEdit.Document.GetLineByNumber(2).Offset, "");
                        }
                        else
                        {
                            avalonEdit.Document.Replace(0, avalonEdit.Document.TextLength, "");
                        }
                        // The length is read again after trimming because inserting at the old
                        // length would point past the end of the shorter document, and AvalonEdit
                        // would throw.
                        textCount = avalonEdit.Text.Length;
                    }

                    avalonEdit.Document.Insert(textCount, sText);
                    bResult = true;
                }
            }
            catch
            {
                throw;
            }


            return bResult;
        }
    }
}
