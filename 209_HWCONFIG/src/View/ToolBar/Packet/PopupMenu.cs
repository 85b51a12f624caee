/*
 * Strips a long, fixed set of DevExpress rich-edit commands out of a RichEditControl's context
 * menu just before that menu is shown. The static handler has the signature of the control's
 * PopupMenuShowing event and works only on the menu object carried in the event arguments. It
 * keeps no state between calls, so every time it runs it repeats the same removals from scratch.
 * The calls are plain sequential statements with no branching: each one names a single
 * RichEditCommandId, and none depends on another having run first.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Menu;
using System;

namespace HWCONFIG.View.ToolBar.Packet
{
    /// <summary>
    /// Static holder for the handler; with no fields, the result of a call depends only on the
    /// event arguments passed in.
    /// </summary>
    internal static class PopupMenu
    {
        /// <summary>
        /// Removes items by command id from e.Menu, the menu about to be displayed. The handler
        /// never reads sender, so any control raising this event gets the same trimmed menu. To
        /// hide another item, add one more call with its RichEditCommandId. To bring an item back,
        /// delete its call. Only the menu is changed here; the document content and the control's
        /// command objects are not touched.
        /// </summary>
        public static void RichEditControlCommuncationData_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // The first eight calls cover the nine-point alignment presets for floating objects.
            // All of them except bottom-right are listed here. Further down,
            // ChangeFloatingObjectAlignment removes the parent item that groups these presets.
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectBottomCenterAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectBottomLeftAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectMiddleRightAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectMiddleCenterAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectMiddleLeftAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectTopRightAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectTopCenterAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectTopLeftAlignment);
            // Text-wrap modes for floating objects: inline, top-and-bottom, tight, through, in
            // front, behind and square. Removing all seven leaves no wrap choice in the menu.
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectInlineWithTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectTopAndBottomTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectTightTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectThroughTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectInFrontOfTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectBehindTextWrapType);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetFloatingObjectSquareTextWrapType);
            // Table auto-fit ids follow. Both ToggleTableAutoFitMenuPlaceholder and
            // ToggleTableAutoFitPlaceholder are passed, along with the three concrete modes (fixed
            // width, fit window, fit contents). This covers both the grouping entry and its
            // children.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableAutoFitMenuPlaceholder);
            // UpdateFields here and UpdateField further down are separate ids, and both are
            // removed.
            e.Menu.RemoveMenuItem(RichEditCommandId.UpdateFields);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableFixedColumnWidth);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableAutoFitWindow);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableAutoFitContents);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableAutoFitPlaceholder);
            // Floating-object layout and ordering: alignment group, column setup form and the
            // bring-forward placeholder with its bring-to-front child. The send and backward
            // counterparts appear a few lines below.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFloatingObjectAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowColumnsSetupForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectBringForwardPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectBringToFront);
            // Language selection and table-of-contents or figures maintenance are removed.
            // ShowLanguageForm, later in the list, removes the form variant as well.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeLanguage);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowTOCForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.UpdateTableOfFigures);
            // Table style, cell border weight, page color and table options form. Each is a
            // formatting entry that changes document appearance rather than text.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableStyle);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableCellsBorderLineWeight);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangePageColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowTableOptionsForm);
            // Paragraph shading, floating picture insertion, layout options form and text box
            // insertion: object and shading commands that would add or restyle non-text content.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeParagraphBackColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertFloatingPicture);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowFloatingObjectLayoutOptionsForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTextBox);
            // Style editing and page paper or margin setup forms. ShowPageSetupForm, a few lines
            // down, covers the combined page setup form too.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowEditStyleForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowPagePaperSetupForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowPageMarginsSetupForm);
            // Outline weight, outline color and fill color of floating objects. They are removed
            // along with the rest of the floating-object commands.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFloatingObjectOutlineWeight);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFloatingObjectOutlineColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFloatingObjectFillColor);
            // SelectUpperLevelObject and the z-order family: the send-backward placeholder, send
            // behind text, send to back and send backward, then bring in front of text and bring
            // forward. Together with the bring-to-front call above, every ordering direction for
            // floating objects is listed.
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectUpperLevelObject);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectSendBackwardPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectSendBehindText);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectSendToBack);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectSendBackward);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectBringInFrontOfText);
            e.Menu.RemoveMenuItem(RichEditCommandId.FloatingObjectBringForward);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowLanguageForm);
            // Search and hyperlink commands. ReplaceAllForward, FindBackward and, later,
            // FindForward, ReplaceForward, Find, FindPrev, FindNext, Replace and InnerReplace are
            // all passed, so every find or replace id named in this handler is removed.
            e.Menu.RemoveMenuItem(RichEditCommandId.ReplaceAllForward);
            e.Menu.RemoveMenuItem(RichEditCommandId.FindBackward);
            e.Menu.RemoveMenuItem(RichEditCommandId.EditHyperlink);
            e.Menu.RemoveMenuItem(RichEditCommandId.CreateHyperlink);
            // Paste special, page setup and line numbering forms. The line-numbering restart and
            // continuation options follow directly.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowPasteSpecialForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowPageSetupForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowLineNumberingForm);
            // Paragraph-level hyphenation and line-number suppression, then section-level line
            // numbering modes. ChangeSectionLineNumbering removes the entry that groups the four
            // modes.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphSuppressHyphenation);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphSuppressLineNumbers);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionLineNumberingRestartNewSection);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionLineNumberingRestartNewPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionLineNumberingContinuous);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionLineNumberingNone);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSectionLineNumbering);
            // Section breaks (continuous, even page, odd page, next page) and the generic
            // InsertBreak. Page, column and line breaks are removed separately near the end.
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertSectionBreakContinuous);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertSectionBreakEvenPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertSectionBreakOddPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertSectionBreakNextPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertBreak);
            // Cell border line style, both rulers and table gridlines: display and border options.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableCellsBorderLineStyle);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleShowVerticalRuler);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleShowHorizontalRuler);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleShowTableGridLines);
            // ClearUndo would empty the undo history. It is removed alongside bookmark creation,
            // forward replace and the table properties form.
            e.Menu.RemoveMenuItem(RichEditCommandId.ClearUndo);
            e.Menu.RemoveMenuItem(RichEditCommandId.CreateBookmark);
            e.Menu.RemoveMenuItem(RichEditCommandId.ReplaceForward);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowTablePropertiesForm);
            // Outline-level commands. IncrementParagraphOutlineLevel here, then heading levels 9
            // down to 1, body text and DecrementParagraphOutlineLevel below, so every heading
            // level from 1 to 9 is removed.
            e.Menu.RemoveMenuItem(RichEditCommandId.IncrementParagraphOutlineLevel);
            e.Menu.RemoveMenuItem(RichEditCommandId.FindForward);
            // Table-of-contents, caption and table-of-figures insertion. The caption placeholder
            // is removed together with its three kinds (tables, figures, equations), and the
            // table-of-figures placeholder with its tables, figures and equations variants.
            e.Menu.RemoveMenuItem(RichEditCommandId.UpdateTableOfContents);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertCaptionPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTablesCaption);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertFiguresCaption);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertEquationsCaption);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableOfFiguresPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableOfTables);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableOfFigures);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableOfEquations);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableOfContents);
            e.Menu.RemoveMenuItem(RichEditCommandId.AddParagraphsToTableOfContents);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading9Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading8Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading7Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading6Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading5Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading4Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading3Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading2Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphHeading1Level);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetParagraphBodyTextLevel);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecrementParagraphOutlineLevel);
            // ShowTablePropertiesFormMenuItem is a separate id from ShowTablePropertiesForm above;
            // both are passed so either form of the entry is removed.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowTablePropertiesFormMenuItem);
            // Proofing, case and font-size entries. Then come right-to-left and extended
            // justification alignments: Thai distribute, distribute, the three justify strengths
            // and Arabic justify.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeNoProof);
            e.Menu.RemoveMenuItem(RichEditCommandId.CapitalizeEachWordTextCase);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeDoubleFontSize);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentThaiDistribute);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentDistribute);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentJustifyHigh);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentJustifyMedium);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentJustifyLow);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentArabicJustify);
            // Right-to-left list and indent toggles, plus the explicit left-to-right and
            // right-to-left paragraph direction switches.
            e.Menu.RemoveMenuItem(RichEditCommandId.RtlToggleBulletedListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.RtlToggleMultilevelListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.RtlToggleNumberingListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.RtlDecreaseIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.RtlIncreaseIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphLeftToRight);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphRightToLeft);
            // Table style management (delete, modify, new), then drag-and-drop commands for moving
            // or copying content, including content from outside the control.
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTableStyle);
            e.Menu.RemoveMenuItem(RichEditCommandId.ModifyTableStyle);
            e.Menu.RemoveMenuItem(RichEditCommandId.NewTableStyle);
            e.Menu.RemoveMenuItem(RichEditCommandId.DragCopyExternalContent);
            e.Menu.RemoveMenuItem(RichEditCommandId.DragMoveContent);
            e.Menu.RemoveMenuItem(RichEditCommandId.DragCopyContent);
            // Indent adjustments for numbered paragraphs and left indents, the Arabic justify
            // grouping entry and ToggleAllFields. IncreaseIndent and DecreaseIndent are removed
            // separately further down.
            e.Menu.RemoveMenuItem(RichEditCommandId.IncreaseNumerationParagraphIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecreaseNumerationParagraphIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.IncreaseParagraphLeftIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecreaseParagraphLeftIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentArabicJustifyGroup);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleAllFields);
            // Document encryption, the hyphenation form and non-breaking hyphen insertion come
            // just before the change-tracking block.
            e.Menu.RemoveMenuItem(RichEditCommandId.EncryptDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowHyphenationForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertNonBreakingHyphen);
            // Change-tracking commands: accepting and rejecting single, shown or all changes,
            // stepping between changes, markup display, review mode and tracking toggles and
            // locks. No tracking-related id named in this handler is left in.
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowMarkup);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTrackChanges);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeDisplayForReviewMode);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleLockTrackingItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTrackChangesItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectAllChangesAndStopTracking);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptAllChangesAndStopTracking);
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectAllChanges);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptAllChanges);
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectAllChangesShown);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptAllChangesShown);
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectAndMoveToNextChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptAndMoveToNextChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.RejectCurrentChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.AcceptCurrentChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousChange);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextChange);
            // Hyphen insertion and document hyphenation modes (automatic, none, options), followed
            // by border and shading form, selection shading and highlight color.
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertHyphen);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetHyphenateDocumentAutomatic);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetHyphenateDocumentNone);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeHyphenationOptions);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowBorderShadingForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSelectionShading);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontHighlightColor);
            // Table style options: last and first column, banded rows, last and first row.
            // ToggleBandedColumns, further down, completes this set.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleLastColumn);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFirstColumn);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleBandedRows);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleLastRow);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFirstRow);
            // Symbol insertion and the inner table and picture insertion ids, then OvertypeText
            // and InsertText. ToggleOvertype is removed later as well.
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertSymbol);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableInner);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPictureInner);
            e.Menu.RemoveMenuItem(RichEditCommandId.OvertypeText);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertText);
            // Comment navigation, deletion (one, all, all shown, placeholder), creation, reviewers
            // and reviewing pane entries. The content-menu variants DeleteOneCommentContentMenu
            // and NewCommentContentMenu are passed further down too.
            e.Menu.RemoveMenuItem(RichEditCommandId.NextComment);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousComment);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteAllComments);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteAllCommentsShown);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteOneComment);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteCommentsPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.NewComment);
            e.Menu.RemoveMenuItem(RichEditCommandId.Reviewers);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleReviewingPane);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowReviewingPane);
            e.Menu.RemoveMenuItem(RichEditCommandId.ViewComments);
            e.Menu.RemoveMenuItem(RichEditCommandId.InnerReplace);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleOvertype);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleBandedColumns);
            // The three tool command groups for floating pictures, tables and header/footer,
            // followed by document properties and inline picture rotate and resize.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToolsFloatingPictureCommandGroup);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToolsTableCommandGroup);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToolsHeaderFooterCommandGroup);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowDocumentPropertiesForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.RotateInlinePicture);
            e.Menu.RemoveMenuItem(RichEditCommandId.ResizeInlinePicture);
            // Field lock commands (unlock, lock, toggle), the change-case entry and the
            // spelling-suggestion entries: delete repeated word, add to dictionary, ignore all,
            // ignore and replace misspelling.
            e.Menu.RemoveMenuItem(RichEditCommandId.UnlockFieldCommand);
            e.Menu.RemoveMenuItem(RichEditCommandId.LockFieldCommand);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFieldLockedCommand);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeCase);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteRepeatedWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.AddWordToDictionary);
            e.Menu.RemoveMenuItem(RichEditCommandId.IgnoreAllMisspellings);
            e.Menu.RemoveMenuItem(RichEditCommandId.IgnoreMisspelling);
            // ShowDeleteTableCellsFormMenuItem sits among spelling ids here, but its non-menu twin
            // ShowDeleteTableCellsForm is removed later with the other table commands.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowDeleteTableCellsFormMenuItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.ReplaceMisspelling);
            // Fit width, fit page and fit height zoom presets, hyperlink open and remove, and a
            // second page-break id (InsertPageBreak2) alongside InsertPageBreak near the end.
            e.Menu.RemoveMenuItem(RichEditCommandId.FitWidth);
            e.Menu.RemoveMenuItem(RichEditCommandId.FitToPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.RemoveHyperlink);
            e.Menu.RemoveMenuItem(RichEditCommandId.OpenHyperlink);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPageBreak2);
            // Assorted ids: formula bar toggle, comment content-menu variants, merge reset, IME
            // undo, non-empty selection delete, table selection placeholder and the delete-columns
            // menu item.
            e.Menu.RemoveMenuItem(RichEditCommandId.CollapseOrExpandFormulaBar);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteOneCommentContentMenu);
            e.Menu.RemoveMenuItem(RichEditCommandId.NewCommentContentMenu);
            e.Menu.RemoveMenuItem(RichEditCommandId.ResetMerging);
            e.Menu.RemoveMenuItem(RichEditCommandId.ImeUndo);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteNonEmptySelection);
            e.Menu.RemoveMenuItem(RichEditCommandId.FitHeight);
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectTablePlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTableColumnsMenuItem);
            // The text-case placeholder, all three find ids and the numbering increment and
            // decrement for paragraphs.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTextCasePlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.Find);
            e.Menu.RemoveMenuItem(RichEditCommandId.FindPrev);
            e.Menu.RemoveMenuItem(RichEditCommandId.FindNext);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecrementNumerationFromParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.IncrementNumerationFromParagraph);
            // Editing actions: cut, paste, word deletion in both directions, Backspace and Delete.
            // CopySelection and SelectAll are not in this list, so this handler leaves any menu
            // items for them in place.
            e.Menu.RemoveMenuItem(RichEditCommandId.CutSelection);
            e.Menu.RemoveMenuItem(RichEditCommandId.PasteSelection);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteWordBack);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.BackSpaceKey);
            e.Menu.RemoveMenuItem(RichEditCommandId.Delete);
            // Paragraph spacing presets (1.5, double, single), the four basic alignments, and the
            // paragraph and font dialogs.
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSesquialteralParagraphSpacing);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetDoubleParagraphSpacing);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSingleParagraphSpacing);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentJustify);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentRight);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentCenter);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleParagraphAlignmentLeft);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowParagraphForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowFontForm);
            // Subscript and superscript, Replace, DecrementFontSize, and the Tab key command.
            // ShiftTabKey is removed further down.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontSubscript);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontSuperscript);
            e.Menu.RemoveMenuItem(RichEditCommandId.Replace);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecrementFontSize);
            e.Menu.RemoveMenuItem(RichEditCommandId.TabKey);
            // FileNew together with FileOpen, FileSave and FileSaveAs below. No file command named
            // in this handler stays in the menu.
            e.Menu.RemoveMenuItem(RichEditCommandId.FileNew);
            // Table selection, merge field form, field code and hidden text toggles, field update
            // and creation, and clearing formatting.
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectTable);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowInsertMergeFieldForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFieldCodes);
            e.Menu.RemoveMenuItem(RichEditCommandId.UpdateField);
            e.Menu.RemoveMenuItem(RichEditCommandId.CreateField);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleHiddenText);
            e.Menu.RemoveMenuItem(RichEditCommandId.ClearFormatting);
            // Printing commands: print preview, quick print and print.
            e.Menu.RemoveMenuItem(RichEditCommandId.PrintPreview);
            e.Menu.RemoveMenuItem(RichEditCommandId.QuickPrint);
            e.Menu.RemoveMenuItem(RichEditCommandId.Print);
            // List toggles (bulleted, multilevel, numbering), strikeout variants, picture
            // insertion, zoom steps and indent changes.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleBulletedListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleMultilevelListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleNumberingListItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontDoubleStrikeout);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontStrikeout);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPicture);
            e.Menu.RemoveMenuItem(RichEditCommandId.ZoomOut);
            e.Menu.RemoveMenuItem(RichEditCommandId.ZoomIn);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecreaseIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.IncreaseIndent);
            e.Menu.RemoveMenuItem(RichEditCommandId.FileSaveAs);
            e.Menu.RemoveMenuItem(RichEditCommandId.FileSave);
            e.Menu.RemoveMenuItem(RichEditCommandId.FileOpen);
            // ShiftTabKey and four font-size ids: IncrementFontSize and DecrementFontSize above
            // step through a fixed list, while IncreaseFontSize and DecreaseFontSize are a
            // different pair; all four are passed.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShiftTabKey);
            e.Menu.RemoveMenuItem(RichEditCommandId.IncrementFontSize);
            e.Menu.RemoveMenuItem(RichEditCommandId.DecreaseFontSize);
            e.Menu.RemoveMenuItem(RichEditCommandId.IncreaseFontSize);
            // Caret movement and selection growth by line end, screen, page, paragraph, word and
            // character. Each Extend id is the selection-extending twin of the plain move id
            // beside it, and both of each pair are removed.
            e.Menu.RemoveMenuItem(RichEditCommandId.EndOfLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.StartOfLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextScreen);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousScreen);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextScreen);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousScreen);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousWord);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextCharacter);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousCharacter);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextCharacter);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousCharacter);
            // Whitespace display, line-start and line-end extension, and jumps to the document
            // start and end. The matching document-end extensions appear just after Undo.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleShowWhitespace);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendStartOfLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendEndOfLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.StartOfDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.EndOfDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontDoubleUnderline);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontUnderline);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontItalic);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleFontBold);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertEllipsis);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTrademarkSymbol);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertRegisteredTrademarkSymbol);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertCopyrightSymbol);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertEmDash);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertEnDash);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertNonBreakingSpace);
            // Field display and break or paragraph insertion. InsertParagraph removes the entry
            // that would add a new paragraph.
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowAllFieldCodes);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertColumnBreak);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertLineBreak);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertParagraph);
            // Redo and Undo are removed, along with ClearUndo above, so none of the undo-related
            // ids named here remain in the menu.
            e.Menu.RemoveMenuItem(RichEditCommandId.Redo);
            e.Menu.RemoveMenuItem(RichEditCommandId.Undo);
            // Line-by-line movement and extension, extension to the document ends, page break
            // insertion, merged-data view and font size.
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendNextLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendPreviousLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousLine);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendEndOfDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.ExtendStartOfDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPageBreak);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowAllFieldResults);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleViewMergedData);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontSize);
            // Table cell commands: content alignment presets and their placeholder, row and column
            // deletion and its placeholder, insert and delete cells forms, shading, border color,
            // whole-table deletion, column insertion on either side and individual border toggles.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsTopCenterAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsTopLeftAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableCellsContentAlignmentPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTablePlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTableRows);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTableColumns);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowDeleteTableCellsForm);
            // GoToPage and Zoom sit among the table ids; ZoomPercent, ZoomIn and ZoomOut are
            // removed elsewhere.
            e.Menu.RemoveMenuItem(RichEditCommandId.GoToPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.Zoom);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowInsertTableCellsForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableCellsShading);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableCellsBorderColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTable);
            // Font back and fore colors, then more table border and alignment toggles and
            // ChangeFontName.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontBackColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontForeColor);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableColumnToTheRight);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableColumnToTheLeft);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsInsideVerticalBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsInsideHorizontalBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsBottomBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsTopBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsRightBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontName);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsTopRightAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsInsideBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsMiddleLeftAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsMiddleRightAlignment);
            // Text case changes (toggle, lower, upper), document protection on and off, paper kind
            // and its placeholder, and the range editing permissions form.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTextCase);
            e.Menu.RemoveMenuItem(RichEditCommandId.MakeTextLowerCase);
            e.Menu.RemoveMenuItem(RichEditCommandId.MakeTextUpperCase);
            e.Menu.RemoveMenuItem(RichEditCommandId.UnprotectDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.ProtectDocument);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSectionPaperKindPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSectionPaperKind);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowRangeEditingPermissionsForm);
            // Mail merge record navigation (first, last here; previous, next later), table row,
            // cell and column selection, and the split cells form together with its menu-item
            // twin.
            e.Menu.RemoveMenuItem(RichEditCommandId.FirstDataRecord);
            e.Menu.RemoveMenuItem(RichEditCommandId.LastDataRecord);
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectTableRow);
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectTableCell);
            e.Menu.RemoveMenuItem(RichEditCommandId.SelectTableColumns);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowSplitTableCellsFormMenuItem);
            // Section column presets (one, two, three) and their placeholder, ZoomPercent and the
            // remaining cell alignments.
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionColumnsPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionThreeColumns);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionTwoColumns);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetSectionOneColumn);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowSplitTableCellsForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ZoomPercent);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsBottomRightAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsBottomCenterAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsBottomLeftAlignment);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsMiddleCenterAlignment);
            // Cell border toggles (outside, left, all), border reset and line spacing form and
            // entry.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsOutsideBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsLeftBorder);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleTableCellsAllBorders);
            e.Menu.RemoveMenuItem(RichEditCommandId.ResetTableCellsAllBorders);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowLineSpacingForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeParagraphLineSpacing);
            // Header and footer handling: odd and even pages, different first page, moving between
            // headers and footers, linking to the previous one, and opening, closing or editing
            // them.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleDifferentOddAndEvenPages);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleDifferentFirstPage);
            e.Menu.RemoveMenuItem(RichEditCommandId.GoToNextHeaderFooter);
            e.Menu.RemoveMenuItem(RichEditCommandId.GoToPreviousHeaderFooter);
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleHeaderFooterLinkToPrevious);
            e.Menu.RemoveMenuItem(RichEditCommandId.GoToPageFooter);
            e.Menu.RemoveMenuItem(RichEditCommandId.GoToPageHeader);
            e.Menu.RemoveMenuItem(RichEditCommandId.ClosePageHeaderFooter);
            e.Menu.RemoveMenuItem(RichEditCommandId.EditPageFooter);
            e.Menu.RemoveMenuItem(RichEditCommandId.EditPageHeader);
            // EnterKey, hyperlink and bookmark forms, view switches (simple, print layout, draft),
            // symbol form, tab insertion, numbering list form and font style.
            e.Menu.RemoveMenuItem(RichEditCommandId.EnterKey);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowHyperlinkForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowBookmarkForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.SwitchToSimpleView);
            e.Menu.RemoveMenuItem(RichEditCommandId.SwitchToPrintLayoutView);
            e.Menu.RemoveMenuItem(RichEditCommandId.SwitchToDraftView);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowSymbolForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTab);
            e.Menu.RemoveMenuItem(RichEditCommandId.ShowNumberingListForm);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeFontStyle);
            // Paragraph spacing before and after: both add and both remove ids are listed, split
            // across this block and the mail merge ids below.
            e.Menu.RemoveMenuItem(RichEditCommandId.AddSpacingAfterParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.RemoveSpacingBeforeParagraph);
            e.Menu.RemoveMenuItem(RichEditCommandId.AddSpacingBeforeParagraph);
            // Page orientation ids: portrait here, landscape and the change-orientation entry
            // further on. Then come the table border placeholder and table splitting.
            e.Menu.RemoveMenuItem(RichEditCommandId.SetPortraitPageOrientation);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeTableBordersPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.SplitTable);
            // Mail merge field insertion and its placeholder, merged-document save and data record
            // stepping. These are removed with the spelling check entry.
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertMailMergeFieldPlaceholder);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertMailMergeField);
            e.Menu.RemoveMenuItem(RichEditCommandId.MailMergeSaveDocumentAs);
            e.Menu.RemoveMenuItem(RichEditCommandId.PreviousDataRecord);
            e.Menu.RemoveMenuItem(RichEditCommandId.NextDataRecord);
            e.Menu.RemoveMenuItem(RichEditCommandId.CheckSpelling);
            e.Menu.RemoveMenuItem(RichEditCommandId.RemoveSpacingAfterParagraph);
            // DeleteTableRowsMenuItem is the menu twin of DeleteTableRows above; both are removed.
            // Page count and page number field insertion follow.
            e.Menu.RemoveMenuItem(RichEditCommandId.DeleteTableRowsMenuItem);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPageCountField);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertPageNumberField);
            // Spell check as you type, table element and cell merging, and landscape orientation.
            e.Menu.RemoveMenuItem(RichEditCommandId.ToggleSpellCheckAsYouType);
            e.Menu.RemoveMenuItem(RichEditCommandId.MergeTableElement);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetLandscapePageOrientation);
            e.Menu.RemoveMenuItem(RichEditCommandId.MergeTableCells);
            // Section margin presets: the change entry plus normal, narrow, wide and, in the last
            // call, moderate. They are interleaved with orientation and table insertion ids.
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSectionPageMargins);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetNormalSectionPageMargins);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetNarrowSectionPageMargins);
            e.Menu.RemoveMenuItem(RichEditCommandId.ChangeSectionPageOrientation);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetWideSectionPageMargins);
            // Table insertion and row insertion above and below. Together with the column
            // insertion ids earlier, every table-growing id named in this handler is removed
            // before the menu is shown.
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTable);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableRowBelow);
            e.Menu.RemoveMenuItem(RichEditCommandId.InsertTableRowAbove);
            e.Menu.RemoveMenuItem(RichEditCommandId.SetModerateSectionPageMargins);
        }
    }
}
