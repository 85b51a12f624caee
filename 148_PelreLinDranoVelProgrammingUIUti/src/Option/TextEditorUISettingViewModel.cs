/*
 * Backs the text editor options page. It creates six setting sub-views, pairs each with its own
 * view model, and shows one at a time depending on the node picked in a settings tree. Colors pass
 * through a shared color table view model and the ColorPattern singleton. SaveChanges copies the
 * edited values into the ProgrammingSettingOption singleton; CancelChanges and LoadXml pull stored
 * values back into the sub-view-models, and AppendXml writes them out as XML attributes. Two
 * read-only AvalonEdit editors show a sample program styled from the sub-view-models, and once
 * AttachEvents has run, edits are pushed straight into those previews.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.Programming.Utility.Option;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// Text Editor UI Setting ViewModel
    /// </summary>
    internal class TextEditorUISettingViewModel : ViewModelBase
    {
        #region Private variable

        /// <summary>
        /// Setting Item Nodes
        /// </summary>
        public class SettingItemNode
        {
            /// <summary>
            /// Text shown for the node. UpdateSelectedItemViewVisibility also compares it with
            /// freshly localized strings to decide which detail view to show, so it has to stay
            /// exactly the localized text.
            /// </summary>
            public string DisplayName { get; set; }

            /// <summary>
            /// Holds the ID of the parent node, or null for a top-level node. SetSettingItemsTree
            /// links children to parents only through this value.
            /// </summary>
            public object ParentID { get; set; }

            /// <summary>
            /// Set to a new Guid in the constructor, so every node gets a distinct ID. Rebuilding
            /// the tree produces new IDs each time.
            /// </summary>
            public object ID { get; set; }

            /// <summary>
            /// Child list of this node. SetSettingItemsTree never fills it and keeps every node in
            /// the flat outer collection instead.
            /// </summary>
            public ObservableCollection<SettingItemNode> TreeNodeItems { get; set; } = new ObservableCollection<SettingItemNode>();

            public SettingItemNode(string dispalyname, object parentid)
            {
                DisplayName = dispalyname;
                ParentID = parentid;
                // Stored as an object, so a child's ParentID holds the same boxed Guid as its
                // parent's ID.
                ID = Guid.NewGuid();
            }
        }

        /// <summary>
        /// setting item view collection
        /// </summary>
        public ObservableCollection<System.Windows.Controls.UserControl> SettingViewCollection { get; set; } = new ObservableCollection<System.Windows.Controls.UserControl>();

        /// <summary>
        /// Default command
        /// </summary>
        private ICommand defaultCommand = null;

        /// <summary>
        /// Text editor offline color template view
        /// </summary>
        private TextEditor textEditorOfflineColorTemplateView = new TextEditor();

        /// <summary>
        /// Text editor online color template view
        /// </summary>
        private TextEditor textEditorOnlineColorTemplateView = new TextEditor();

        /// <summary>
        /// Text editor tab setting view
        /// </summary>
        private TextEditorTabSettingView tabSettingView = new TextEditorTabSettingView();

        /// <summary>
        /// Text editor tab setting view model
        /// </summary>
        private TextEditorTabSettingViewModel tabSettingViewModel = new TextEditorTabSettingViewModel();

        /// <summary>
        /// Text editor font setting view
        /// </summary>
        private TextEditorFontSettingView fontSettingView = new TextEditorFontSettingView();

        /// <summary>
        /// Text editor font setting view model
        /// </summary>
        private TextEditorFontSettingViewModel fontSettingViewModel = new TextEditorFontSettingViewModel();

        /// <summary>
        /// Text editor general text setting view
        /// </summary>
        private TextEditorGeneralTextSettingView generalTextSettingView = new TextEditorGeneralTextSettingView();

        /// <summary>
        /// Text editor general text setting view model
        /// </summary>
        private TextEditorGeneralTextSettingViewModel generalTextSettingViewModel = new TextEditorGeneralTextSettingViewModel();

        /// <summary>
        /// Text editor special text setting view
        /// </summary>
        private TextEditorSpecialTextSettingView specialTextSettingView = new TextEditorSpecialTextSettingView();

        /// <summary>
        /// Text editor special text setting view model
        /// </summary>
        private TextEditorSpecialTextSettingViewModel specialTextSettingViewModel = new TextEditorSpecialTextSettingViewModel();

        /// <summary>
        /// Text editor edit area background setting view
        /// </summary>
        private TextEditorEditAreaBackgroundSettingView editAreaBackgroundSettingView = new TextEditorEditAreaBackgroundSettingView();

        /// <summary>
        /// Text editor eitt area background setting view model
        /// </summary>
        private TextEditorEditAreaBackgroundSettingViewModel editAreaBackgroundSettingViewModel = new TextEditorEditAreaBackgroundSettingViewModel();

        /// <summary>
        /// Text editor line number setting view
        /// </summary>
        private TextEditorLineNumberSettingView lineNumberSettingView = new TextEditorLineNumberSettingView();

        /// <summary>
        /// Text editor line number setting view model
        /// </summary>
        private TextEditorLineNumberSettingViewModel lineNumberSettingViewModel = new TextEditorLineNumberSettingViewModel();

        /// <summary>
        /// Text editor color list table view model
        /// </summary>
        private ColorListTableViewModel TextEditorColorListTableViewModel = new ColorListTableViewModel();

        /// <summary>
        /// Text editor setting items tree node
        /// </summary>
        public ObservableCollection<SettingItemNode> TreeNodeItems { get; set; } = new ObservableCollection<SettingItemNode>();
        #endregion Private variable

        #region Constructor /Destructor

        /// <summary>
        /// Text editor UI setting view model constructor
        /// </summary>
        public TextEditorUISettingViewModel()
        {
            // Replaces the collection from the property initializer with the six views in a fixed
            // order. UpdateSelectedItemViewVisibility walks exactly this collection, so a view
            // left out here never has its visibility updated.
            SettingViewCollection = new ObservableCollection<System.Windows.Controls.UserControl>() {
                    tabSettingView,
                    fontSettingView,
                    generalTextSettingView,
                    specialTextSettingView,
                    editAreaBackgroundSettingView,
                    lineNumberSettingView,
                };

            // Fills the shared color table with defaults before the three color-based view models
            // below read its ColorList. They therefore start from the default colors.
            TextEditorColorListTableViewModel.SetTextEditorColorDefaults();

            // Set tab setting
            tabSettingView.DataContext = tabSettingViewModel;

            // Set font setting
            fontSettingView.DataContext = fontSettingViewModel;

            // Set edit area color setting
            generalTextSettingView.DataContext = generalTextSettingViewModel;

            // The general text view model takes its initial font colors from the shared table
            // list, after its view's DataContext has been set.
            generalTextSettingViewModel.InitializeFontColor(TextEditorColorListTableViewModel.ColorList);

            // Set special text setting
            specialTextSettingView.DataContext = specialTextSettingViewModel;

            // The special text view model is seeded from the same shared list, so its per-group
            // colors match the general text ones at start.
            specialTextSettingViewModel.InitializeFontColor(TextEditorColorListTableViewModel.ColorList);

            // Set edit area background setting
            editAreaBackgroundSettingView.DataContext = editAreaBackgroundSettingViewModel;

            // The background view model reads its background colors from the same list. All three
            // color views therefore begin from one source.
            editAreaBackgroundSettingViewModel.InitializeBackgroundColor(TextEditorColorListTableViewModel.ColorList);

            // Set line number setting
            lineNumberSettingView.DataContext = lineNumberSettingViewModel;
        }

        /// <summary>
        /// Text editor UI setting view model destructor
        /// </summary>
        ~TextEditorUISettingViewModel()
        {
        }
        #endregion Constructor /Destructor

        #region Property

        /// <summary>
        /// Visibility for tab setting
        /// </summary>
        public Visibility TabSettingVisibility
        {
            // GetProperty and SetProperty come from ViewModelBase and store the value under the
            // property named by the lambda. This visibility changes only through
            // UpdateSelectedItemViewVisibility.
            get { return GetProperty(() => TabSettingVisibility); }
            set { SetProperty(() => TabSettingVisibility, value); }
        }

        /// <summary>
        /// Visibility for font setting view
        /// </summary>
        public Visibility FontSettingViewVisibility
        {
            get { return GetProperty(() => FontSettingViewVisibility); }
            set { SetProperty(() => FontSettingViewVisibility, value); }
        }

        /// <summary>
        /// Visibility for general text setting view
        /// </summary>
        public Visibility GeneralTextSettingVisibility
        {
            get { return GetProperty(() => GeneralTextSettingVisibility); }
            set { SetProperty(() => GeneralTextSettingVisibility, value); }
        }

        /// <summary>
        /// Visibility for special text setting view
        /// </summary>
        public Visibility SpecialTextSettingVisibility
        {
            get { return GetProperty(() => SpecialTextSettingVisibility); }
            set { SetProperty(() => SpecialTextSettingVisibility, value); }
        }

        /// <summary>
        /// Visibility for edit area background setting view
        /// </summary>
        public Visibility EditAreaBackgroundSettingVisibility
        {
            get { return GetProperty(() => EditAreaBackgroundSettingVisibility); }
            set { SetProperty(() => EditAreaBackgroundSettingVisibility, value); }
        }

        /// <summary>
        /// Visibility for line number setting view
        /// </summary>
        public Visibility LineNumberSettingVisibility
        {
            get { return GetProperty(() => LineNumberSettingVisibility); }
            set { SetProperty(() => LineNumberSettingVisibility, value); }
        }

        /// <summary>
        /// Tab setting view
        /// </summary>
        public object TextEditorTabSettingView
        {
            // Returns the same view instance the constructor placed in SettingViewCollection.
            // TabSettingVM reads that instance's DataContext.
            get { return tabSettingView; }
            set { SetProperty(() => tabSettingView, value); }
        }

        /// <summary>
        /// Font setting view
        /// </summary>
        public object TextEditorFontSettingView
        {
            get { return fontSettingView; }
            set { SetProperty(() => fontSettingView, value); }
        }

        /// <summary>
        /// General text setting view
        /// </summary>
        public object TextEditorGeneralTextSettingView
        {
            get { return generalTextSettingView; }
            set { SetProperty(() => generalTextSettingView, value); }
        }

        /// <summary>
        /// Special text setting view
        /// </summary>
        public object TextEditorSpecialTextSettingView
        {
            get { return specialTextSettingView; }
            set { SetProperty(() => specialTextSettingView, value); }
        }

        /// <summary>
        /// Edit area background setting view
        /// </summary>
        public object TextEditorEditAreaBackgroundSettingView
        {
            get { return editAreaBackgroundSettingView; }
            set { SetProperty(() => editAreaBackgroundSettingView, value); }
        }

        /// <summary>
        /// Line number setting view
        /// </summary>
        public object TextEditorLineNumberSettingView
        {
            get { return lineNumberSettingView; }
            set { SetProperty(() => lineNumberSettingView, value); }
        }

        /// <summary>
        /// Text editor tab setting view mode
        /// </summary>
        public TextEditorTabSettingViewModel TabSettingVM
        {
            // Goes through the view's DataContext rather than the field. The constructor set it to
            // tabSettingViewModel, so both normally refer to one object. The result is null if the
            // view is not that type or its DataContext is not that view model type.
            get { return (this.TextEditorTabSettingView as TextEditorTabSettingView)?.DataContext as TextEditorTabSettingViewModel; }
        }

        /// <summary>
        /// Text editor font setting view model
        /// </summary>
        public TextEditorFontSettingViewModel FontSettingVM
        {
            // Same pattern as TabSettingVM. It resolves to fontSettingViewModel through the
            // DataContext assigned in the constructor.
            get { return (this.TextEditorFontSettingView as TextEditorFontSettingView)?.DataContext as TextEditorFontSettingViewModel; }
        }

        /// <summary>
        /// Text editor general text setting view model
        /// </summary>
        public TextEditorGeneralTextSettingViewModel GeneralTextSettingVM
        {
            // Resolves to generalTextSettingViewModel through the view's DataContext, or null if
            // the casts fail.
            get { return (this.TextEditorGeneralTextSettingView as TextEditorGeneralTextSettingView)?.DataContext as TextEditorGeneralTextSettingViewModel; }
        }

        /// <summary>
        /// Text editor specail text setting view model
        /// </summary>
        public TextEditorSpecialTextSettingViewModel SpecialTextSettingVM
        {
            // Resolves to specialTextSettingViewModel. SetSpecialTextColor and SetSpecialTextFont
            // read their per-group colors and styles through it.
            get { return (this.TextEditorSpecialTextSettingView as TextEditorSpecialTextSettingView)?.DataContext as TextEditorSpecialTextSettingViewModel; }
        }

        /// <summary>
        /// Text editor edit area background setting view model
        /// </summary>
        public TextEditorEditAreaBackgroundSettingViewModel BackgroundSettingVM
        {
            // Resolves to editAreaBackgroundSettingViewModel. The preview setup reads its
            // ColorList entries 0 to 3 and its two boolean flags through it.
            get { return (this.TextEditorEditAreaBackgroundSettingView as TextEditorEditAreaBackgroundSettingView)?.DataContext as TextEditorEditAreaBackgroundSettingViewModel; }
        }

        /// <summary>
        /// Text editor line number setting view model
        /// </summary>
        public TextEditorLineNumberSettingViewModel LineNumberSettingVM
        {
            // Resolves to lineNumberSettingViewModel. The preview setup and
            // LineNumberSettingVM_PropertyChanged read their flags through it.
            get { return (this.TextEditorLineNumberSettingView as TextEditorLineNumberSettingView)?.DataContext as TextEditorLineNumberSettingViewModel; }
        }

        /// <summary>
        /// Gets or sets my selected item
        /// </summary>
        public SettingItemNode SelectedItem
        {
            get { return GetProperty(() => SelectedItem); }
            set
            {
                // The new node is stored first, so the visibility pass below reads the updated
                // SelectedItem.
                SetProperty(() => SelectedItem, value);
                // Recomputes all six detail view visibilities. A null selection, or a root node
                // whose name matches no view key, collapses every view.
                UpdateSelectedItemViewVisibility();

            }
        }

        /// <summary>
        ///  Gets or sets selected row index
        /// </summary>
        public int SelectedRowIndex
        {
            get { return GetProperty(() => SelectedRowIndex); }
            set { SetProperty(() => SelectedRowIndex, value); }
        }

        /// <summary>
        /// Gets default command
        /// </summary>
        public ICommand DefaultCommand
        {
            get
            {
                // Created on first read and cached in the field, so every binding that reads the
                // property gets the same command instance.
                return defaultCommand ?? (defaultCommand = DelegateCommandFactory.Create(OnDefault, true));
            }
        }

        /// <summary>
        /// Gets or sets text editor offline color template
        /// </summary>
        public TextEditor TextEditorOfflineColorTemplateView
        {
            // The same TextEditor instance serves for the lifetime of this view model.
            // InitTextEditorOfflineColorTemplateView configures it, and there is no setter to swap
            // it.
            get { return textEditorOfflineColorTemplateView; }
        }

        /// <summary>
        /// Gets or sets text editor online color template view
        /// </summary>
        public TextEditor TextEditorOnlineColorTemplateView
        {
            // Second preview editor, configured by InitTextEditorOnlineColorTemplateView. The
            // event handlers below update it alongside the offline one.
            get { return textEditorOnlineColorTemplateView; }
        }
        #endregion Property

        #region Public method

        /// <summary>
        /// Initilize settin gitems
        /// </summary>
        public void SetSettingItemsTree()
        {
            // Clearing first makes repeated calls rebuild the list instead of appending
            // duplicates. Each rebuild creates new nodes with new Guids.
            TreeNodeItems.Clear();

            // First of three root nodes, each with a null parent. The line-number root gets no
            // children, and its name is the same key that shows the line-number view, so selecting
            // that root shows the view directly.
            var parentNodeEdit = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_EDIT_FUNCTION"), null);
            var parentNodeWorkEdit = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString(("PRG_SET_EDITAREA_FONT_COLOR")), null);
            var parentNodeLineNumber = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_LINENUMBER"), null);

            // The tab key node hangs under the edit-function root through that root's Guid.
            var TabKeyNode = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_TABKEY"), parentNodeEdit.ID);
            // This and the next three nodes are children of the font-and-color root. Each name is
            // also the key UpdateSelectedItemViewVisibility matches to show one detail view.
            var FontNode = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_FONT"), parentNodeWorkEdit.ID);
            var generalTextNode = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_GENERAL_TEXT_COLOR"), parentNodeWorkEdit.ID);
            var specialTextNode = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_SPECIAL_TEXT_STYLE"), parentNodeWorkEdit.ID);
            var backgroundNode = new SettingItemNode(UIFrameworkManager.LanguageManager.GetString("PRG_SET_EDIT_AREA_BACKGROUND"), parentNodeWorkEdit.ID);

            // All eight nodes go into one flat collection, roots first and then children. The
            // parent-child relation lives only in ParentID.
            TreeNodeItems.Add(parentNodeEdit);
            TreeNodeItems.Add(parentNodeWorkEdit);
            TreeNodeItems.Add(parentNodeLineNumber);
            TreeNodeItems.Add(TabKeyNode);
            TreeNodeItems.Add(FontNode);
            TreeNodeItems.Add(generalTextNode);
            TreeNodeItems.Add(specialTextNode);
            TreeNodeItems.Add(backgroundNode);
        }

        /// <summary>
        /// update selected item view visibility
        /// </summary>
        private void UpdateSelectedItemViewVisibility()
        {
            // Update detail view visibility
            foreach (var userControl in SettingViewCollection)
            {
                // Each branch tests the control's runtime type and sets one visibility. It is
                // Visible only when the selected node's name equals the localized string fetched
                // now. Selecting the node built from PRG_SET_FONT, for example, makes
                // FontSettingViewVisibility Visible while the other five become Collapsed as the
                // loop reaches their views.
                if (userControl is TextEditorTabSettingView) // tab setting view
                {
                    // With a null SelectedItem, the null-conditional yields null. That never
                    // equals the localized string, so the result is Collapsed.
                    TabSettingVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_TABKEY") ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (userControl is TextEditorFontSettingView) // font setting view
                {
                    // The font view is shown only when the selected name equals the localized
                    // PRG_SET_FONT text.
                    FontSettingViewVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_FONT") ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (userControl is TextEditorGeneralTextSettingView) // general text setting view
                {
                    // The general text color view uses the PRG_SET_GENERAL_TEXT_COLOR key. It is
                    // the same key used for the matching tree node.
                    GeneralTextSettingVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_GENERAL_TEXT_COLOR") ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (userControl is TextEditorSpecialTextSettingView) // special text setting view
                {
                    // The special text style view is matched on the PRG_SET_SPECIAL_TEXT_STYLE
                    // text.
                    SpecialTextSettingVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_SPECIAL_TEXT_STYLE") ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (userControl is TextEditorEditAreaBackgroundSettingView) // edit area background setting view
                {
                    // The edit area background view is matched on the PRG_SET_EDIT_AREA_BACKGROUND
                    // text.
                    EditAreaBackgroundSettingVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_EDIT_AREA_BACKGROUND") ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (userControl is TextEditorLineNumberSettingView) // line number setting view
                {
                    // The line number view is matched on the text of the line-number root node,
                    // which is the only root that opens a detail view.
                    LineNumberSettingVisibility = SelectedItem?.DisplayName == UIFrameworkManager.LanguageManager.GetString("PRG_SET_LINENUMBER") ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// On default
        /// </summary>
        private void OnDefault()
        {
            // Ask for confirmation, then set default
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ARE_YOU_SURE_TO_SET_DEFAULTS"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"),string.Empty,System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default) == System.Windows.MessageBoxResult.Yes)
            {
                // Only a Yes answer resets the settings. Any other result of the message box
                // leaves every value unchanged.
                SetDefault();
            }
        }

        /// <summary>
        /// Save changes
        /// </summary>
        public void SaveChanges()
        {
            // Pushes the current sub-view-model values and sample colors into the shared options
            // singleton. SetProgrammingOptionItem returns early if Instance yields null.
            SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
        }

        /// <summary>
        /// Cancel  changes
        /// </summary>
        public void CancelChanges()
        {
            // Discards edits by reloading everything from the stored options object.
            ProgrammingSettingOption optInst = ProgrammingSettingOption.Instance();
            var colorPattern = ColorPattern.Instance();
            // Copies the stored TextEditorColors into the ColorPattern sample colors. The argument
            // order is the mirror of the call in SetProgrammingOptionItem.
            colorPattern.SetColorList(optInst.TextEditorColors,colorPattern.TextEditorSampleColors);
            // Rebuilds the color table from the refreshed sample colors, so its ColorList reflects
            // the stored colors before it is handed on.
            TextEditorColorListTableViewModel.SetTextEditorColorList( colorPattern.TextEditorSampleColors);
            // Each sub-view-model then refreshes from the stored options and the rebuilt color
            // list.
            LoadProgrammingOptionItem(optInst,TextEditorColorListTableViewModel.ColorList);
        }

        /// <summary>
        /// append XML
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // Attributes are added directly to the caller's element. Calling this twice on the
            // same element throws, because XElement rejects a second attribute with the same name.
            XElement xmlNode = source;
            // Colors come from the ProgrammingSettingOption singleton, while the attributes below
            // come from the sub-view-models' current values.
            foreach (KeyValuePair<int, System.Drawing.Color> item in ProgrammingSettingOption.Instance().TextEditorColors)
            {
                // The int key is cast to ENUM_TEXTEDITOR_COLOR and its member name becomes the
                // attribute name; the value is the ARGB integer. For example, opaque black is
                // written as -16777216. LoadXml reads the attributes back by the same member
                // names.
                xmlNode.Add(new XAttribute(((ColorPattern.ENUM_TEXTEDITOR_COLOR)item.Key).ToString(), item.Value.ToArgb()));
            }

            // The tab settings are written from the tab view model as an int and a bool.
            xmlNode.Add(new XAttribute("IndentationSize", this.tabSettingViewModel.IndentationSize));
            // XAttribute formats a bool as true or false, which Convert.ToBoolean accepts when the
            // value is read back.
            xmlNode.Add(new XAttribute("IsConvertTabsToSpaces", this.tabSettingViewModel.IsConvertTabsToSpaces));

            // The font family is written in its string form. LoadXml rebuilds a FontFamily from
            // that text.
            xmlNode.Add(new XAttribute("TextFontFamily", this.fontSettingViewModel.TextFontFamily));
            xmlNode.Add(new XAttribute("TextFontSize", this.fontSettingViewModel.TextFontSize));

            // Each special text style is written by its TextEditorFontStyle name, which LoadXml
            // parses with Enum.Parse.
            xmlNode.Add(new XAttribute("BasicFontStyle", this.specialTextSettingViewModel.BasicFontStyle));
            xmlNode.Add(new XAttribute("ApiFontStyle", this.specialTextSettingViewModel.ApiFontStyle));
            xmlNode.Add(new XAttribute("CommentFontStyle", this.specialTextSettingViewModel.CommentFontStyle));
            xmlNode.Add(new XAttribute("OperatorFontStyle", this.specialTextSettingViewModel.OperatorFontStyle));
            xmlNode.Add(new XAttribute("GlobalVarFontStyle", this.specialTextSettingViewModel.GlobalVarFontStyle));

            // Background flags are written from the edit area view model. LoadXml falls back to
            // option values when they are missing.
            xmlNode.Add(new XAttribute("IsShowActionLineBackgroundColor", this.editAreaBackgroundSettingViewModel.IsShowActionLineBackgroundColor));
            xmlNode.Add(new XAttribute("IsShowSmartReminder", this.editAreaBackgroundSettingViewModel.IsShowSmartReminder));

            // The line number group writes two flags, a font family, a font size and a style, in
            // the same forms as the text font attributes above.
            xmlNode.Add(new XAttribute("IsShowLineNumber", this.lineNumberSettingViewModel.IsShowLineNumber));
            xmlNode.Add(new XAttribute("IsHighlightActionLineNumber", this.lineNumberSettingViewModel.IsHighlightActionLineNumber));
            xmlNode.Add(new XAttribute("LineNumberFontFamily", this.lineNumberSettingViewModel.LineNumberFontFamily));
            xmlNode.Add(new XAttribute("LineNumberFontSize", this.lineNumberSettingViewModel.LineNumberFontSize));
            xmlNode.Add(new XAttribute("LineNumberFontStyle", this.lineNumberSettingViewModel.LineNumberFontStyle));
        }

        /// <summary>
        ///  load XML
        /// </summary>
        /// <param name="source"></param>
        public void LoadXml(XElement source)
        {
            // The attributes are read from the given element. Each missing one gets the
            // per-setting fallback chosen below.
            XElement xmlNode = source;

            // Colors
            var colorPattern = ColorPattern.Instance();
            // Iterates every member of the color enum and looks up an attribute named after it.
            foreach (var e in Enum.GetValues(typeof(ColorPattern.ENUM_TEXTEDITOR_COLOR)).Cast<ColorPattern.ENUM_TEXTEDITOR_COLOR>())
            {
                var text = e.ToString();
                // Convert.ToInt32 of a null string returns 0, so a missing attribute yields 0.
                // Text that is not an integer throws FormatException.
                int EditoeColorArgb = Convert.ToInt32(xmlNode.Attribute(text)?.Value);
                // A zero value is treated as absent and skipped, which leaves the current sample
                // color as it is. A stored ARGB of exactly 0 cannot be told apart from a missing
                // attribute and is skipped as well.
                if (EditoeColorArgb != 0)
                {
                    // Updates the sample color by name and then syncs the brush for the same int
                    // key from the same ARGB value, keeping both in step.
                    colorPattern.SetColor(colorPattern.TextEditorSampleColors, text, EditoeColorArgb);
                    ColorPattern.SyncLDColorBrushes((int)e, System.Drawing.Color.FromArgb(EditoeColorArgb));
                }
            }

            // Tab setting
            var optionInst = ProgrammingSettingOption.Instance();
            // A missing attribute becomes 0 here.
            var indentationSizeValue = Convert.ToInt32(xmlNode.Attribute("IndentationSize")?.Value);
            // A value of 0, whether absent or written as 0, falls back to the options'
            // IndentationSize. For example, "4" gives 4, and no attribute gives the stored value.
            tabSettingViewModel.IndentationSize = indentationSizeValue == 0 ? optionInst.IndentationSize : indentationSizeValue;
            // Convert.ToBoolean of null returns false, so a missing attribute turns conversion off
            // instead of using the option value as the other flags do.
            var isConvertTabsToSpacesValue = Convert.ToBoolean(xmlNode.Attribute("IsConvertTabsToSpaces")?.Value);
            tabSettingViewModel.IsConvertTabsToSpaces = isConvertTabsToSpacesValue;

            // Font setting
            var textFontFamilyValue = Convert.ToString(xmlNode.Attribute("TextFontFamily")?.Value);
            // Convert.ToString on a null string returns null, which selects the stored font
            // family. Otherwise a FontFamily is built from the text.
            var textFontFamily = textFontFamilyValue == null ? optionInst.TextFontFamily : new System.Windows.Media.FontFamily(textFontFamilyValue);
            // The family is matched against the font list entries by Source string. A name not in
            // the list falls back to the entry whose source is Arial, or to null if there is none.
            var textFontFamilyText = this.fontSettingViewModel.FontFamilyList.FirstOrDefault(x => x.FontFamily.Source == textFontFamily.Source);
            this.fontSettingViewModel.SelectedTextBlock = textFontFamilyText == null ? this.fontSettingViewModel.FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial")) : textFontFamilyText;
            var textFontSizeValue = Convert.ToDouble(xmlNode.Attribute("TextFontSize")?.Value);
            // A size of 0 falls back to the stored TextFontSize. For example, "12" gives 12 and no
            // attribute gives the stored value.
            this.fontSettingViewModel.TextFontSize = textFontSizeValue == 0 ? optionInst.TextFontSize : textFontSizeValue;

            // Special text setting
            var basicFontStyleValue = Convert.ToString(xmlNode.Attribute("BasicFontStyle")?.Value);
            // A missing style becomes Normal. Text that is not a member name of
            // TextEditorFontStyle makes Enum.Parse throw ArgumentException, and matching is
            // case-sensitive.
            var basicFontStyle = basicFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), basicFontStyleValue);
            this.specialTextSettingViewModel.BasicFontStyle = basicFontStyle;
            var apiFontStyleValue = Convert.ToString(xmlNode.Attribute("ApiFontStyle")?.Value);
            // The API style follows the same rule: missing gives Normal, unknown text throws.
            var apiFontStyle = apiFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), apiFontStyleValue);
            this.specialTextSettingViewModel.ApiFontStyle = apiFontStyle;
            var commentFontStyleValue = Convert.ToString(xmlNode.Attribute("CommentFontStyle")?.Value);
            // The comment style uses the same Normal fallback and parse.
            var commentFontStyle = commentFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), commentFontStyleValue);
            this.specialTextSettingViewModel.CommentFontStyle = commentFontStyle;
            var operatorFontStyleValue = Convert.ToString(xmlNode.Attribute("OperatorFontStyle")?.Value);
            // The operator style uses the same Normal fallback and parse.
            var operatorFontStyle = operatorFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), operatorFontStyleValue);
            this.specialTextSettingViewModel.OperatorFontStyle = operatorFontStyle;
            var globalVarFontStyleValue = Convert.ToString(xmlNode.Attribute("GlobalVarFontStyle")?.Value);
            // The global variable style uses the same Normal fallback and parse.
            var globalVarFontStyle = globalVarFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), globalVarFontStyleValue);
            this.specialTextSettingViewModel.GlobalVarFontStyle = globalVarFontStyle;

            // Background setting
            var isShowActionLineBackgroundColorValue = xmlNode.Attribute("IsShowActionLineBackgroundColor")?.Value;
            // The raw string is kept, so a missing attribute is told apart from false and falls
            // back to the stored flag. Text other than true or false throws FormatException.
            var isShowActionLineBackgroundColor = isShowActionLineBackgroundColorValue == null ? optionInst.IsShowActionLineBackgroundColor : Convert.ToBoolean(isShowActionLineBackgroundColorValue);
            this.editAreaBackgroundSettingViewModel.IsShowActionLineBackgroundColor = isShowActionLineBackgroundColor;
            var isShowSmartReminderValue = xmlNode.Attribute("IsShowSmartReminder")?.Value;
            // Same fallback pattern for the smart reminder flag.
            var isShowSmartReminder = isShowSmartReminderValue == null ? optionInst.IsShowSmartReminder : Convert.ToBoolean(isShowSmartReminderValue);
            this.editAreaBackgroundSettingViewModel.IsShowSmartReminder = isShowSmartReminder;

            // Line number setting
            var IsShowLineNumberValue = xmlNode.Attribute("IsShowLineNumber")?.Value;
            // The line number flag falls back to the stored value when absent and is parsed
            // otherwise.
            var IsShowLineNumber = IsShowLineNumberValue == null ? optionInst.IsShowLineNumber : Convert.ToBoolean(IsShowLineNumberValue);
            this.lineNumberSettingViewModel.IsShowLineNumber = IsShowLineNumber;
            var IsHighlightActionLineNumberValue = xmlNode.Attribute("IsHighlightActionLineNumber")?.Value;
            // The highlight flag uses the same fallback and parse.
            var IsHighlightActionLineNumber = IsHighlightActionLineNumberValue == null ? optionInst.IsHighlightActionLineNumber : Convert.ToBoolean(IsHighlightActionLineNumberValue);
            this.lineNumberSettingViewModel.IsHighlightActionLineNumber = IsHighlightActionLineNumber;
            var LineNumberFontFamilyValue = Convert.ToString(xmlNode.Attribute("LineNumberFontFamily")?.Value);
            // Built the same way as the text font family: a missing attribute gives the stored
            // family.
            var LineNumberFontFamily = LineNumberFontFamilyValue == null ? optionInst.LineNumberFontFamily : new System.Windows.Media.FontFamily(LineNumberFontFamilyValue);
            var LineNumberFontFamilyText = this.lineNumberSettingViewModel.FontFamilyList.FirstOrDefault(x => x.FontFamily.Source == LineNumberFontFamily.Source);
            // Unknown families fall back to the Arial entry of the line number font list, or to
            // null.
            this.lineNumberSettingViewModel.SelectedTextBlock = LineNumberFontFamilyText == null ? this.lineNumberSettingViewModel.FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial")) : LineNumberFontFamilyText;
            var LineNumberFontSizeValue = Convert.ToDouble(xmlNode.Attribute("LineNumberFontSize")?.Value);
            // A size of 0 or a missing attribute falls back to the stored LineNumberFontSize.
            this.lineNumberSettingViewModel.LineNumberFontSize = LineNumberFontSizeValue == 0 ? optionInst.LineNumberFontSize : LineNumberFontSizeValue;
            var LineNumberFontStyleValue = Convert.ToString(xmlNode.Attribute("LineNumberFontStyle")?.Value);
            // The line number style becomes Normal when absent and is parsed by name otherwise.
            var LineNumberFontStyle = LineNumberFontStyleValue == null ? TextEditorFontStyle.Normal : (TextEditorFontStyle)Enum.Parse(typeof(TextEditorFontStyle), LineNumberFontStyleValue);
            this.lineNumberSettingViewModel.LineNumberFontStyle = LineNumberFontStyle;

            // Save the setting to model
            this.SaveChanges();
        }

        /// <summary>
        /// Set default 
        /// </summary>
        public void SetDefault()
        {
            // The table is reset first because the color-based SetDefault calls below receive its
            // ColorList and have to see the defaults.
            TextEditorColorListTableViewModel.SetTextEditorColorDefaults();

            // Tab setting
            tabSettingViewModel.SetDefault();

            // Font setting
            fontSettingViewModel.SetDefault();

            // General text setting
            generalTextSettingViewModel.SetDefault(TextEditorColorListTableViewModel.ColorList);

            // Special text setting
            specialTextSettingViewModel.SetDefault(TextEditorColorListTableViewModel.ColorList);

            // Background setting
            editAreaBackgroundSettingViewModel.SetDefault(TextEditorColorListTableViewModel.ColorList);

            // Line number setting
            lineNumberSettingViewModel.SetDefault();
        }

        /// <summary>
        /// Set programming option item
        /// </summary>
        /// <param name="optInst"></param>
        private void SetProgrammingOptionItem(ProgrammingSettingOption optInst)
        {
            // With no options object there is nothing to write, and nothing else in the method
            // runs.
            if (optInst == null)
            {
                return;
            }
            //Set the text editor sample colors to program option instance object
            ColorPattern colorPattern = ColorPattern.Instance();
            // Copies the sample colors into the options' TextEditorColors, then rebuilds the color
            // table from the sample colors.
            colorPattern.SetColorList(colorPattern.TextEditorSampleColors, optInst.TextEditorColors);
            TextEditorColorListTableViewModel.SetTextEditorColorList(colorPattern.TextEditorSampleColors);

            // After this block and the next, the flag ends false in every case. When it starts
            // false, its setter receives true and then false.
            if (optInst.TextEditorColorChanged)
            {
                optInst.TextEditorColorChanged = false;
            }

            if (!optInst.TextEditorColorChanged)
            {
                optInst.TextEditorColorChanged = true;
                optInst.TextEditorColorChanged = false;
            }

            // Tab setting
            if (optInst.IndentationSize != tabSettingViewModel.IndentationSize)
            {
                // Each setting is copied only when it differs, so unchanged options are not
                // reassigned. For example, stored 4 and view model 4 are skipped, while view model
                // 2 writes 2.
                optInst.IndentationSize = tabSettingViewModel.IndentationSize;
            }

            if (optInst.IsConvertTabsToSpaces != tabSettingViewModel.IsConvertTabsToSpaces)
            {
                // The convert-tabs flag is written only on a change.
                optInst.IsConvertTabsToSpaces = tabSettingViewModel.IsConvertTabsToSpaces;
            }

            // Font setting
            if (optInst.TextFontFamily != fontSettingViewModel.TextFontFamily)
            {
                // The font family is compared with the inequality operator before it is copied.
                optInst.TextFontFamily = fontSettingViewModel.TextFontFamily;
            }

            if (optInst.TextFontSize != fontSettingViewModel.TextFontSize)
            {
                // The font size is copied only when the doubles differ.
                optInst.TextFontSize = fontSettingViewModel.TextFontSize;
            }

            // General text setting - Color
            generalTextSettingViewModel.UpdateColorList(TextEditorColorListTableViewModel.ColorList);

            // Special text setting
            specialTextSettingViewModel.UpdateColorList(TextEditorColorListTableViewModel.ColorList);

            if (optInst.BasicFontStyle != specialTextSettingViewModel.BasicFontStyle)
            {
                // The five special text styles are compared and copied one by one from the special
                // text view model.
                optInst.BasicFontStyle = specialTextSettingViewModel.BasicFontStyle;
            }

            if (optInst.ApiFontStyle != specialTextSettingViewModel.ApiFontStyle)
            {
                optInst.ApiFontStyle = specialTextSettingViewModel.ApiFontStyle;
            }

            if (optInst.CommentFontStyle != specialTextSettingViewModel.CommentFontStyle)
            {
                optInst.CommentFontStyle = specialTextSettingViewModel.CommentFontStyle;
            }

            if (optInst.OperatorFontStyle != specialTextSettingViewModel.OperatorFontStyle)
            {
                optInst.OperatorFontStyle = specialTextSettingViewModel.OperatorFontStyle;
            }

            if (optInst.GlobalVarFontStyle != specialTextSettingViewModel.GlobalVarFontStyle)
            {
                optInst.GlobalVarFontStyle = specialTextSettingViewModel.GlobalVarFontStyle;
            }

            // Background setting
            editAreaBackgroundSettingViewModel.UpdateColorList(TextEditorColorListTableViewModel.ColorList);

            if (optInst.IsShowActionLineBackgroundColor != editAreaBackgroundSettingViewModel.IsShowActionLineBackgroundColor)
            {
                // The background flags are copied after the background color list has been
                // updated.
                optInst.IsShowActionLineBackgroundColor = editAreaBackgroundSettingViewModel.IsShowActionLineBackgroundColor;
            }

            if (optInst.IsShowSmartReminder != editAreaBackgroundSettingViewModel.IsShowSmartReminder)
            {
                optInst.IsShowSmartReminder = editAreaBackgroundSettingViewModel.IsShowSmartReminder;
            }

            // Line number setting
            if (optInst.IsShowLineNumber != lineNumberSettingViewModel.IsShowLineNumber)
            {
                // The line number group is compared and copied last, using the same
                // write-on-difference rule.
                optInst.IsShowLineNumber = lineNumberSettingViewModel.IsShowLineNumber;
            }

            if (optInst.IsHighlightActionLineNumber != lineNumberSettingViewModel.IsHighlightActionLineNumber)
            {
                optInst.IsHighlightActionLineNumber = lineNumberSettingViewModel.IsHighlightActionLineNumber;
            }

            if (optInst.LineNumberFontFamily != lineNumberSettingViewModel.LineNumberFontFamily)
            {
                // The line number font family uses the same operator comparison as the text font
                // family.
                optInst.LineNumberFontFamily = lineNumberSettingViewModel.LineNumberFontFamily;
            }

            if (optInst.LineNumberFontSize != lineNumberSettingViewModel.LineNumberFontSize)
            {
                optInst.LineNumberFontSize = lineNumberSettingViewModel.LineNumberFontSize;
            }

            if (optInst.LineNumberFontStyle != lineNumberSettingViewModel.LineNumberFontStyle)
            {
                optInst.LineNumberFontStyle = lineNumberSettingViewModel.LineNumberFontStyle;
            }
        }

        /// <summary>
        /// Set programming option item
        /// </summary>
        /// <param name="loadingInst"></param>
        /// <param name="loadingColorList"></param>
        private void LoadProgrammingOptionItem(ProgrammingSettingOption loadingInst, ObservableCollection<ColorWorkSheet> loadingColorList)
        {
            // Tab setting
            tabSettingViewModel.UpdateView(loadingInst);

            // Font setting
            fontSettingViewModel.UpdateView(loadingInst);

            // General text setting
            generalTextSettingViewModel.UpdateColorList(loadingColorList);

            // Special text setting
            specialTextSettingViewModel.UpdateView(loadingInst, loadingColorList);

            // Background setting
            editAreaBackgroundSettingViewModel.UpdateView(loadingInst, loadingColorList);

            // Line number setting
            lineNumberSettingViewModel.UpdateView(loadingInst);
        }

        /// <summary>
        /// Init TextEditorOfflineColorTemplateView
        /// </summary>
        public void InitTextEditorOfflineColorTemplateView()
        {
            // Fixed preview height, independent of font size.
            TextEditorOfflineColorTemplateView.Height = 200;
            // HighlightingManager returns null for a name that is not registered.
            // SetSpecialTextColor and SetSpecialTextFont then return early, and the preview shows
            // no syntax colors.
            IHighlightingDefinition highlightDef = HighlightingManager.Instance.GetDefinition("Preview Struct Text");
            TextEditorOfflineColorTemplateView.SyntaxHighlighting = highlightDef;
            // The sample text contains flag1, which SelectTemplateViewText searches for by
            // default.
            TextEditorOfflineColorTemplateView.Text = "/*  Author : Contoso Controls\r\n\tDate : 2024.05.03\r\n*/\r\nIF flag1 AND flag2 = TRUE THEN\r\n\tGlobalVar2 := 16#20;\r\n\tCONTOSO_FUNC1( S1 , S2 , D );\r\nELSE // Init Value\r\n\tflag1 := TRUE;\r\n\tvar1 := FALSE;\r\n\tGlobalVar2 := 16#0;\r\n\tvar3[5] := 0;\r\n    CONTOSO_FUNC2( S1 , S2 , D );\r\nEND_IF;";

            // Selecting a word makes the selection brush and any matched-string highlight visible
            // in the preview.
            SelectTemplateViewText(TextEditorOfflineColorTemplateView);

            // Blocking mouse and keyboard input keeps the sample text fixed, while the code can
            // still change its selection.
            TextEditorOfflineColorTemplateView.TextArea.InhibitMouseAndKeyboard = true;   // Reday-Only

            // Set Tab Col Setting
            TextEditorOfflineColorTemplateView.Options.IndentationSize = TabSettingVM.IndentationSize;
            // Tab options are read through TabSettingVM, so the view's DataContext has to be set,
            // as the constructor does.
            TextEditorOfflineColorTemplateView.Options.ConvertTabsToSpaces = TabSettingVM.IsConvertTabsToSpaces;

            // Font Family and Size
            TextEditorOfflineColorTemplateView.FontFamily = this.FontSettingVM.TextFontFamily;
            // Font family and size come from the font view model's current values, not from the
            // stored options.
            TextEditorOfflineColorTemplateView.FontSize = this.FontSettingVM.TextFontSize;

            // General Test Color
            TextEditorOfflineColorTemplateView.Foreground = new SolidColorBrush(GeneralTextSettingVM.ColorList[0].Color.ToMediaColor());

            // Special Text Color
            SetSpecialTextColor(highlightDef);

            // Special Text Style : FontStyle FontWeight
            SetSpecialTextFont(highlightDef);

            // Action Line Background
            var actionLineColor = this.BackgroundSettingVM.ColorList[0]?.FirstOrDefault();
            // Background ColorList entries are collections and only their first item is used.
            // Index 0 is the action line, 1 the edit area, 2 the selection and 3 matched strings.
            // A null entry or an empty one leaves the editor's own brush in place.
            if (actionLineColor != null)
            {
                TextEditorOfflineColorTemplateView.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(actionLineColor.Color.ToMediaColor());
            }
            // The highlight flag is applied whether or not a color was found above.
            TextEditorOfflineColorTemplateView.Options.HighlightCurrentLine = this.BackgroundSettingVM.IsShowActionLineBackgroundColor;

            // Edit Area Background
            var backgroundColor = this.BackgroundSettingVM.ColorList[1]?.FirstOrDefault();
            // Entry 1 supplies the editor background.
            if (backgroundColor != null)
            {
                TextEditorOfflineColorTemplateView.Background = new SolidColorBrush(backgroundColor.Color.ToMediaColor());
            }

            // Selection Background
            var selectionColor = this.BackgroundSettingVM.ColorList[2]?.FirstOrDefault();
            // Entry 2 supplies the selection brush, which is visible on the flag1 text selected
            // earlier.
            if (selectionColor != null)
            {
                TextEditorOfflineColorTemplateView.TextArea.SelectionBrush = new SolidColorBrush(selectionColor.Color.ToMediaColor());
            }

            // Smart Reminder Background
            TextEditorOfflineColorTemplateView.Options.HighlightMatchedStrings = this.BackgroundSettingVM.IsShowSmartReminder;
            // Entry 3 supplies the matched-string color. The flag set just above decides whether
            // that highlight is drawn.
            var matchedColor = this.BackgroundSettingVM.ColorList[3]?.FirstOrDefault();
            if (matchedColor != null)
            {
                TextEditorOfflineColorTemplateView.Options.HighlightMatchedBgColor = matchedColor.Color.ToMediaColor();
            }

            // Line number visibility and active-line-number highlighting come straight from the
            // line number view model.
            TextEditorOfflineColorTemplateView.ShowLineNumbers = this.LineNumberSettingVM.IsShowLineNumber;
            TextEditorOfflineColorTemplateView.EnableHighlightLineNumber = this.LineNumberSettingVM.IsHighlightActionLineNumber;
        }

        /// <summary>
        /// Set   speical text color
        /// </summary>
        /// <param name="def"></param>
        public void SetSpecialTextColor(IHighlightingDefinition def, ColorWorkSheet colorWorkSheet = null, ColorPattern.ENUM_TEXTEDITOR_COLOR indexer = ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE)
        {
            // Without a definition there are no named colors to change.
            if (def == null)
            {
                return;
            }

            // Transparent is only an initial value. Each group below replaces it with the sheet's
            // color or with the view model's color before use.
            var templateColor = System.Windows.Media.Colors.Transparent;
            // When a sheet is passed, its color is used for every group that the indexer selects.
            // With NONE plus a sheet, all five groups get that one color.
            if (colorWorkSheet != null)
            {
                templateColor = colorWorkSheet.Color.ToMediaColor();
            }

            // Reused for each named lookup. Brushes are set on the HighlightingColor objects held
            // by the definition, so every editor using that definition picks them up when it
            // redraws.
            HighlightingColor colorValue;
            // Basic key word color
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC)
            {
                // Without a sheet, each group reads its own special text list entry: 0 basic, 1
                // API, 2 comment, 3 operator, 4 global variable. Each entry's first item supplies
                // the color.
                if (colorWorkSheet == null)
                {
                    templateColor = SpecialTextSettingVM.ColorList[0].FirstOrDefault().Color.ToMediaColor();
                }
                // Named colors are found by exact name, and a name missing from the definition is
                // skipped. The basic group covers TypeKeywords, Operators, ControlFlow and
                // Keywords.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("TypeKeywords"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Operators"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("ControlFlow"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Keywords"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
            }

            // API key word color
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API)
            {
                // The API group takes entry 1 when no sheet is given.
                if (colorWorkSheet == null)
                {
                    templateColor = SpecialTextSettingVM.ColorList[1].FirstOrDefault().Color.ToMediaColor();
                }
                // The API group paints MethodName and PseudoAPI.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("MethodName"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("PseudoAPI"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
            }

            // Comment key word color
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT)
            {
                // The comment group takes entry 2 when no sheet is given.
                if (colorWorkSheet == null)
                {
                    templateColor = SpecialTextSettingVM.ColorList[2].FirstOrDefault().Color.ToMediaColor();
                }
                // For example, indexer SPECIAL_TEXT_COMMENT with a red sheet changes only the
                // Comment foreground to red and leaves the other groups alone.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
            }

            // Operator key word color
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR)
            {
                // The operator group takes entry 3 when no sheet is given.
                if (colorWorkSheet == null)
                {
                    templateColor = SpecialTextSettingVM.ColorList[3].FirstOrDefault().Color.ToMediaColor();
                }
                // The operator group maps to the single named color Punctuation.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Punctuation"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
            }

            // Global variable key word color
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR)
            {
                // The global variable group takes entry 4 when no sheet is given.
                if (colorWorkSheet == null)
                {
                    templateColor = SpecialTextSettingVM.ColorList[4].FirstOrDefault().Color.ToMediaColor();
                }
                // The global variable group paints PseudoGlobalVariable.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("PseudoGlobalVariable"));
                if (colorValue != null)
                {
                    colorValue.Foreground = new SimpleHighlightingBrush(templateColor);
                }
            }

        }

        /// <summary>
        ///   Set special text font
        /// </summary>
        /// <param name="def"></param>
        public void SetSpecialTextFont(IHighlightingDefinition def, ColorPattern.ENUM_TEXTEDITOR_COLOR indexer = ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE)
        {
            // Without a definition, the method changes nothing.
            if (def == null)
            {
                return;
            }
            // One TextEditorFontStyle value drives both the FontStyle and the FontWeight through
            // the ToFontStyle and ToFontWeight extension methods.
            System.Windows.FontStyle fontStyleValue;
            System.Windows.FontWeight fontWeightValue;

            HighlightingColor colorValue;
            // Basic key word style
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC)
            {
                // The basic style is read from the special text view model each time, so it
                // reflects the latest choice.
                fontStyleValue = SpecialTextSettingVM.BasicFontStyle.ToFontStyle();
                fontWeightValue = SpecialTextSettingVM.BasicFontStyle.ToFontWeight();
                // The basic group's style goes to TypeKeywords, Operators and ControlFlow.
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("TypeKeywords"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Operators"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("ControlFlow"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
            }

            // API key word style
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API)
            {
                // The API style goes to MethodName and PseudoAPI, the same names its color goes
                // to.
                fontStyleValue = SpecialTextSettingVM.ApiFontStyle.ToFontStyle();
                fontWeightValue = SpecialTextSettingVM.ApiFontStyle.ToFontWeight();
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("MethodName"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("PseudoAPI"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
            }

            // Comments key word style
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT)
            {
                // The comment style applies only to the Comment named color.
                fontStyleValue = SpecialTextSettingVM.CommentFontStyle.ToFontStyle();
                fontWeightValue = SpecialTextSettingVM.CommentFontStyle.ToFontWeight();
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
            }

            // Operators key word style
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR)
            {
                // The operator style applies only to Punctuation.
                fontStyleValue = SpecialTextSettingVM.OperatorFontStyle.ToFontStyle();
                fontWeightValue = SpecialTextSettingVM.OperatorFontStyle.ToFontWeight();
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Punctuation"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
            }

            // Global variables key word style
            if (indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE || indexer == ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR)
            {
                // The global variable style applies only to PseudoGlobalVariable.
                fontStyleValue = SpecialTextSettingVM.GlobalVarFontStyle.ToFontStyle();
                fontWeightValue = SpecialTextSettingVM.GlobalVarFontStyle.ToFontWeight();
                colorValue = def.NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("PseudoGlobalVariable"));
                if (colorValue != null)
                {
                    colorValue.FontStyle = fontStyleValue;
                    colorValue.FontWeight = fontWeightValue;
                }
            }
        }

        /// <summary>
        /// Attach events
        /// </summary>
        public void AttachEvents()
        {
            // These handlers are added on every call, so calling this again adds them again. The
            // general text view model is not subscribed; its colors arrive through the color table
            // event.
            this.TabSettingVM.PropertyChanged += TabSettingVM_PropertyChanged;
            this.FontSettingVM.PropertyChanged += FontSettingVM_PropertyChanged;
            this.SpecialTextSettingVM.PropertyChanged += SpecialTextSettingVM_PropertyChanged;
            this.BackgroundSettingVM.PropertyChanged += BackgroundSettingVM_PropertyChanged;
            this.LineNumberSettingVM.PropertyChanged += LineNumberSettingVM_PropertyChanged;

            // The color handler is added only if the table has no subscriber yet, which includes a
            // subscriber added earlier through this same call.
            if (TextEditorColorListTableViewModel.ColorChangedEventCount == 0)
            {
                // From here on, each color edit in the table reaches the previews through
                // TextEditorColorListTableViewModel_ColorChangedEvent.
                TextEditorColorListTableViewModel.ColorChangedEvent += TextEditorColorListTableViewModel_ColorChangedEvent;
            }
        }

        /// <summary>
        /// Colors datagrid color update
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        bool TextEditorColorListTableViewModel_ColorChangedEvent(ColorWorkSheet arg)
        {
            // Both editors are created at field initialization, so this check passes unless they
            // were replaced with null.
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // Both previews request the same definition name, so def and def2 can be the same
                // object. Applying a color twice then just sets it twice.
                IHighlightingDefinition def = TextEditorOfflineColorTemplateView.SyntaxHighlighting;
                IHighlightingDefinition def2 = TextEditorOnlineColorTemplateView.SyntaxHighlighting;
                // ColorKey is an int, compared with the enum members cast to int.
                switch (arg.ColorKey)
                {
                    // General text color changes the editor foreground on both previews, and each
                    // preview is redrawn.
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.GENERAL_TEXT_COLOR:
                        TextEditorOfflineColorTemplateView.Foreground = new SolidColorBrush(arg.Color.ToMediaColor());
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        TextEditorOnlineColorTemplateView.Foreground = new SolidColorBrush(arg.Color.ToMediaColor());
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    // Special text colors change only the named colors for the one group, on each
                    // definition, then redraw that preview to render the new brushes.
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC:
                        SetSpecialTextColor(def, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC);
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        SetSpecialTextColor(def2, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC);
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API:
                        SetSpecialTextColor(def, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API);
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        SetSpecialTextColor(def2, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API);
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT:
                        SetSpecialTextColor(def, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT);
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        SetSpecialTextColor(def2, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT);
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR:
                        SetSpecialTextColor(def, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR);
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        SetSpecialTextColor(def2, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR);
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR:
                        SetSpecialTextColor(def, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR);
                        TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();

                        SetSpecialTextColor(def2, arg, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR);
                        TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
                        break;
                    // The four background keys change only the offline preview, and no redraw call
                    // follows them.
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.EDIT_AREA_ACTIVELINE_BACKGROUND:
                        TextEditorOfflineColorTemplateView.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(arg.Color.ToMediaColor());
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.EDIT_AREA_BACKGROUND:
                        TextEditorOfflineColorTemplateView.Background = new SolidColorBrush(arg.Color.ToMediaColor());
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SELECT_BACKGROUND:
                        TextEditorOfflineColorTemplateView.TextArea.SelectionBrush = new SolidColorBrush(arg.Color.ToMediaColor());
                        break;
                    case (int)ColorPattern.ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SIMILAR_WORD_BACKGROUND:
                        TextEditorOfflineColorTemplateView.Options.HighlightMatchedBgColor = arg.Color.ToMediaColor();
                        break;
                    default:
                        // An unknown key reports not handled and skips the reselect below.
                        return false;
                }

                // visual effect just like focus to view
                SelectTemplateViewText(TextEditorOfflineColorTemplateView);

                // Reports that the color was handled.
                return true;
            }
            // Reached only when one of the preview editors is null.
            return false;
        }

        /// <summary>
        /// Select template view text
        /// </summary>
        /// <param name="templateView"></param>
        /// <param name="searchString"></param>
        void SelectTemplateViewText(TextEditor templateView, string searchString = "flag1")
        {
            // With a null editor, nothing happens.
            if (templateView != null)
            {
                // Clears any previous selection first, so a missing search string leaves nothing
                // selected.
                templateView.Select(0, 0);
                if (!string.IsNullOrEmpty(templateView.Text) && !string.IsNullOrEmpty(searchString))
                {
                    // IndexOf(string) compares using the current culture and finds the first
                    // occurrence. With the default flag1 the first match is in the IF condition,
                    // selected with length 5.
                    var index = templateView.Text.IndexOf(searchString);
                    if (index > -1)
                    {
                        templateView.Select(index, searchString.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Property changed event, tab setting vm 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabSettingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // The property names have to match exactly the names the tab view model raises.
                // Other names are ignored.
                if (e.PropertyName == "IndentationSize")
                {
                    TextEditorOfflineColorTemplateView.Options.IndentationSize = TabSettingVM.IndentationSize;
                    // The same value goes to both previews, so they stay consistent.
                    TextEditorOnlineColorTemplateView.Options.IndentationSize = TabSettingVM.IndentationSize;
                }
                else if (e.PropertyName == "IsConvertTabsToSpaces")
                {
                    TextEditorOfflineColorTemplateView.Options.ConvertTabsToSpaces = TabSettingVM.IsConvertTabsToSpaces;
                    TextEditorOnlineColorTemplateView.Options.ConvertTabsToSpaces = TabSettingVM.IsConvertTabsToSpaces;
                }
            }
        }

        /// <summary>
        /// Property changed event, font setting vm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontSettingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // Font family and size changes are copied to both previews.
                if (e.PropertyName == "TextFontFamily")
                {
                    TextEditorOfflineColorTemplateView.FontFamily = FontSettingVM.TextFontFamily;
                    TextEditorOnlineColorTemplateView.FontFamily = FontSettingVM.TextFontFamily;
                }
                else if (e.PropertyName == "TextFontSize")
                {
                    TextEditorOfflineColorTemplateView.FontSize = FontSettingVM.TextFontSize;
                    TextEditorOnlineColorTemplateView.FontSize = FontSettingVM.TextFontSize;
                }
            }
        }

        /// <summary>
        /// Property changed event, special text setting vm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpecialTextSettingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // Definitions are read from the editors each time, so this reflects whatever
                // SyntaxHighlighting they currently hold.
                IHighlightingDefinition def = TextEditorOfflineColorTemplateView.SyntaxHighlighting;
                IHighlightingDefinition def2 = TextEditorOnlineColorTemplateView.SyntaxHighlighting;
                // Each style property updates only its own group on both definitions.
                if (e.PropertyName == "BasicFontStyle")
                {
                    SetSpecialTextFont(def, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC);
                    SetSpecialTextFont(def2, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC);
                }
                else if (e.PropertyName == "ApiFontStyle")
                {
                    SetSpecialTextFont(def, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API);
                    SetSpecialTextFont(def2, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API);
                }
                else if (e.PropertyName == "CommentFontStyle")
                {
                    SetSpecialTextFont(def, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT);
                    SetSpecialTextFont(def2, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT);
                }
                else if (e.PropertyName == "OperatorFontStyle")
                {
                    SetSpecialTextFont(def, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR);
                    SetSpecialTextFont(def2, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR);
                }
                else if (e.PropertyName == "GlobalVarFontStyle")
                {
                    SetSpecialTextFont(def, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR);
                    SetSpecialTextFont(def2, ColorPattern.ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR);
                }
                // Both previews are redrawn after any property change on this view model,
                // including names matched by none of the branches above.
                TextEditorOfflineColorTemplateView.TextArea.TextView.Redraw();
                TextEditorOnlineColorTemplateView.TextArea.TextView.Redraw();
            }
        }

        /// <summary>
        /// Property changed event, background setting vm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundSettingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // These two checks are separate ifs, not else-if. At most one matches a given
                // name.
                if (e.PropertyName == "IsShowActionLineBackgroundColor")
                {
                    TextEditorOfflineColorTemplateView.Options.HighlightCurrentLine = BackgroundSettingVM.IsShowActionLineBackgroundColor;
                    TextEditorOnlineColorTemplateView.Options.HighlightCurrentLine = BackgroundSettingVM.IsShowActionLineBackgroundColor;
                }
                // After toggling the smart reminder, the offline preview's text is reselected so
                // the matched-string highlight shows or hides at once.
                if (e.PropertyName == "IsShowSmartReminder")
                {
                    TextEditorOfflineColorTemplateView.Options.HighlightMatchedStrings = BackgroundSettingVM.IsShowSmartReminder;
                    TextEditorOnlineColorTemplateView.Options.HighlightMatchedStrings = BackgroundSettingVM.IsShowSmartReminder;
                    SelectTemplateViewText(TextEditorOfflineColorTemplateView);
                }
            }
        }

        /// <summary>
        /// Property changed event, line number setting vm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineNumberSettingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextEditorOfflineColorTemplateView != null && TextEditorOnlineColorTemplateView != null)
            {
                // Showing or hiding line numbers is applied to both previews.
                if (e.PropertyName == "IsShowLineNumber")
                {
                    TextEditorOfflineColorTemplateView.ShowLineNumbers = LineNumberSettingVM.IsShowLineNumber;
                    TextEditorOnlineColorTemplateView.ShowLineNumbers = LineNumberSettingVM.IsShowLineNumber;

                    // When numbers are shown but highlighting is off, EnableHighlightLineNumber is
                    // set to true and then to false on each preview, ending false.
                    if (LineNumberSettingVM.IsShowLineNumber && !LineNumberSettingVM.IsHighlightActionLineNumber)
                    {
                        TextEditorOfflineColorTemplateView.EnableHighlightLineNumber = true;
                        TextEditorOfflineColorTemplateView.EnableHighlightLineNumber = false;

                        TextEditorOnlineColorTemplateView.EnableHighlightLineNumber = true;
                        TextEditorOnlineColorTemplateView.EnableHighlightLineNumber = false;
                    }
                }
                else if (e.PropertyName == "IsHighlightActionLineNumber")
                {
                    // The highlight flag is copied directly to both previews.
                    TextEditorOfflineColorTemplateView.EnableHighlightLineNumber = LineNumberSettingVM.IsHighlightActionLineNumber;
                    TextEditorOnlineColorTemplateView.EnableHighlightLineNumber = LineNumberSettingVM.IsHighlightActionLineNumber;
                }
            }
        }

        /// <summary>
        /// Init TextEditorOnlineColorTemplateView
        /// </summary>
        public void InitTextEditorOnlineColorTemplateView()
        {
            // Mirrors the offline setup for the second preview editor.
            TextEditorOnlineColorTemplateView.Height = 200;
            // Asks for the same definition name as the offline preview, so the color and style
            // calls below apply to whatever object the manager returns for that name.
            IHighlightingDefinition highlightDef = HighlightingManager.Instance.GetDefinition("Preview Struct Text");
            TextEditorOnlineColorTemplateView.SyntaxHighlighting = highlightDef;
            TextEditorOnlineColorTemplateView.Text = "/*  Author : Contoso Controls\r\n\tDate : 2024.05.03\r\n*/\r\nIF flag1 AND flag2 = TRUE THEN\r\n\tGlobalVar2 := 16#20;\r\n\tCONTOSO_FUNC1( S1 , S2 , D );\r\nELSE // Init Value\r\n\tflag1 := TRUE;\r\n\tvar1 := FALSE;\r\n\tGlobalVar2 := 16#0;\r\n\tvar3[5] := 0;\r\n    CONTOSO_FUNC2( S1 , S2 , D );\r\nEND_IF;";

            SelectTemplateViewText(TextEditorOfflineColorTemplateView);

            // Blocks input so the preview stays read-only.
            TextEditorOnlineColorTemplateView.TextArea.InhibitMouseAndKeyboard = true;   // Reday-Only

            // Set Tab Col Setting
            TextEditorOnlineColorTemplateView.Options.IndentationSize = TabSettingVM.IndentationSize;
            // Tab, font and color values come from the same sub-view-models as for the offline
            // preview.
            TextEditorOnlineColorTemplateView.Options.ConvertTabsToSpaces = TabSettingVM.IsConvertTabsToSpaces;

            // Font Family and Size
            TextEditorOnlineColorTemplateView.FontFamily = this.FontSettingVM.TextFontFamily;
            TextEditorOnlineColorTemplateView.FontSize = this.FontSettingVM.TextFontSize;

            // General Test Color
            TextEditorOnlineColorTemplateView.Foreground = new SolidColorBrush(GeneralTextSettingVM.ColorList[0].Color.ToMediaColor());

            // Special Text Color
            SetSpecialTextColor(highlightDef);

            // Special Text Style : FontStyle FontWeight
            SetSpecialTextFont(highlightDef);

            // Action Line Background
            var actionLineColor = this.BackgroundSettingVM.ColorList[0]?.FirstOrDefault();
            // A null or empty background entry leaves the editor's current brush untouched.
            if (actionLineColor != null)
            {
                TextEditorOnlineColorTemplateView.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(actionLineColor.Color.ToMediaColor());
            }
            // The action-line highlight flag is applied regardless of the color lookup above.
            TextEditorOnlineColorTemplateView.Options.HighlightCurrentLine = this.BackgroundSettingVM.IsShowActionLineBackgroundColor;

            // Edit Area Background
            var backgroundColor = this.BackgroundSettingVM.ColorList[1]?.FirstOrDefault();
            if (backgroundColor != null)
            {
                // Entry 1 of the background list becomes the editor background.
                TextEditorOnlineColorTemplateView.Background = new SolidColorBrush(backgroundColor.Color.ToMediaColor());
            }

            // Selection Background
            var selectionColor = this.BackgroundSettingVM.ColorList[2]?.FirstOrDefault();
            if (selectionColor != null)
            {
                // Entry 2 becomes the selection brush.
                TextEditorOnlineColorTemplateView.TextArea.SelectionBrush = new SolidColorBrush(selectionColor.Color.ToMediaColor());
            }

            // Smart Reminder Background
            TextEditorOnlineColorTemplateView.Options.HighlightMatchedStrings = this.BackgroundSettingVM.IsShowSmartReminder;
            var matchedColor = this.BackgroundSettingVM.ColorList[2]?.FirstOrDefault();
            if (matchedColor != null)
            {
                TextEditorOnlineColorTemplateView.Options.HighlightMatchedBgColor = matchedColor.Color.ToMediaColor();
            }

            // Line number flags are taken from the line number view model, as in the offline
            // preview.
            TextEditorOnlineColorTemplateView.ShowLineNumbers = this.LineNumberSettingVM.IsShowLineNumber;
            TextEditorOnlineColorTemplateView.EnableHighlightLineNumber = this.LineNumberSettingVM.IsHighlightActionLineNumber;
        }
        #endregion Public method
    }
}
