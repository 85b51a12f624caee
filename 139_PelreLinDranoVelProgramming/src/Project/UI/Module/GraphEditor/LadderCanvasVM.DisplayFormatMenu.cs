/*
 * Builds the nested "DisplayFormat" context-menu model for an online value on the ladder canvas,
 * with three submenus that change the display format per element, per tag and per block. The
 * sender is resolved to an ObjOnlineValue, and its variable type is looked up through a subscribed
 * event. The formats that type supports become the element and tag entries, while the block
 * entries come from the DWord type's block-scope list. When no supported format is found, a fixed
 * set of eight formats is offered in each submenu instead. Each leaf command calls one of this
 * class's Change...DispalyFormat methods when it is invoked later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Resources;

using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

using PelreLin.DranoVel.UIFramework.Mvvm;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;


using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.CommProcessMgr;

using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Tag.Type;

using PelreLin.DranoVel.Programming.Utility.Conversion;

using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;


using System.Windows.Forms;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.ErrorCodeDefinition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM
    {
        /// <summary>
        /// 設置contextMenu動態顯示資料格式選項
        /// </summary>
        private ICommandModel GetDisplayFormatContextMenu(object sender)
        {
            // The sender may be either the shape drawn on the canvas or the online value object
            // itself. Both casts use "as", so the one that does not match yields null instead of
            // throwing.
            var find = (sender as ShapeOnlineObjBase);
            var findm = (sender as ObjOnlineValue);
            // A shape contributes its RenderingObj when that object is an ObjOnlineValue;
            // otherwise the sender itself is used. Precondition: item must end up non-null,
            // because its members are read directly from the next lines on.
            var item = find != null ? (find.RenderingObj as ObjOnlineValue) : findm;

            // Both are initialized here because the null-conditional invoke below skips the call
            // entirely when no handler is attached. The out arguments then keep these values, so
            // baseType stays null and the menu is built from item.AcceptVarTypeList alone.
            string address = "";
            BaseType baseType = null;
            // Asks the subscriber to resolve item's symbol name to a variable address and declared
            // type. Only baseType decides which branch below collects the supported formats.
            OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent?.Invoke(item.SymbolName, out address, out baseType);

            // Stays null, and is returned as null, when baseType is null and
            // item.AcceptVarTypeList is also null, because the whole building block below is then
            // skipped.
            PelreLin.DranoVel.UIFramework.Commands.ICommandModel displayFormatContextMenu = null;

            // A resolved type takes priority; the inner if/else consults the accepted-type list
            // only when baseType is null.
            if (baseType != null || item.AcceptVarTypeList != null)
            {
                // Out target shared by each TryGetDisplayFormatSupportList call, including the
                // DWord block lookup further down, so its contents change between steps.
                List<DisplayFormat> displayFormatSupportList;
                // Accumulates the formats offered for element and tag scope. Its count later picks
                // between the type-driven menus and the fixed eight-format fallback.
                List<DisplayFormat> displayFormatSupportList_1 = new List<DisplayFormat>();

                if (baseType != null)
                {
                    // For an array, the formats come from the elementary type of its element type.
                    // An array of a numeric type therefore gets the same entries as a single value
                    // of that type.
                    if (baseType is ArrayType)
                    {
                        // The list is merged in only when the converter reports support in TAG
                        // scope. A false result leaves displayFormatSupportList_1 empty, which
                        // later sends control to the fixed fallback menus even though a type was
                        // resolved.
                        if (DisplayFormatConverter.TryGetDisplayFormatSupportList(PelreLin.DIAStudio.Tag.Type.TypePattern.GetElementaryType((baseType as ArrayType).BaseType), out displayFormatSupportList, DisplayScope.TAG) == true)
                        {
                            // AddFinalDisplayFormats merges the supported list into
                            // displayFormatSupportList_1, which starts empty, so in this branch
                            // the final list comes from a single type.
                            AddFinalDisplayFormats(displayFormatSupportList, displayFormatSupportList_1);
                        }
                    }
                    else if (DisplayFormatConverter.TryGetDisplayFormatSupportList(PelreLin.DIAStudio.Tag.Type.TypePattern.GetElementaryType(baseType), out displayFormatSupportList, DisplayScope.TAG) == true)
                    {
                        // Non-array types take the same path with their own elementary type, again
                        // only when TAG-scope support is reported.
                        AddFinalDisplayFormats(displayFormatSupportList, displayFormatSupportList_1);
                    }
                }
                else
                {
                    // With no resolved type, every type the object accepts gets a chance to add
                    // its formats. TryAddFinalDisplayFormats is handed the type itself rather than
                    // a ready-made list.
                    foreach (BaseType type in item.AcceptVarTypeList)
                    {
                        TryAddFinalDisplayFormats(type, displayFormatSupportList_1);
                    }

                    // An empty accepted list falls back to the object's own DataType, but only for
                    // an address that OnIsMonitorableAddressHandler accepts. Otherwise nothing is
                    // added and the fixed fallback menus follow.
                    if (item.AcceptVarTypeList.Count == 0 && OnIsMonitorableAddressHandler(item.Address))
                    {
                        // The object's DataType is the last source tried; if it adds nothing, the
                        // count stays zero.
                        TryAddFinalDisplayFormats(item.DataType, displayFormatSupportList_1);
                    }
                }

                #region Declaration
                // Declared once for both branches; each branch assigns all three before combining
                // them under the parent menu.
                PelreLin.DranoVel.UIFramework.Commands.CommandViewModel displayForElementMenu, displayForTagMenu, displayForBlockMenu;

                List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayForElementSupportDisplayFormatList, displayForTagSupportDisplayFormatList, displayForBlockSupportDisplayFormatList;
                #endregion
                // Example: a type whose TAG-scope list yields three formats gives three entries in
                // both the element and tag submenus. A count of zero switches to the fixed lists
                // in the else branch.
                if (displayFormatSupportList_1.Count > 0)
                {
                    // Fresh lists are created on each call, so no entries carry over from an
                    // earlier right-click.
                    displayForElementSupportDisplayFormatList = new List<ICommandModel>();
                    displayForTagSupportDisplayFormatList = new List<ICommandModel>();
                    displayForBlockSupportDisplayFormatList = new List<ICommandModel>();

                    // Each supported format appears twice, once per scope. Both entries are built
                    // by AppendDisplayFormatInPopupList with the same sender, so each one is tied
                    // to the clicked object.
                    foreach (DisplayFormat displayFormatItem in displayFormatSupportList_1)
                    {
                        // ELEMENT-scope entry. The same format value goes to the tag call below;
                        // only the scope argument and the target list differ.
                        AppendDisplayFormatInPopupList(sender, DisplayScope.ELEMENT, displayFormatItem, displayForElementSupportDisplayFormatList);
                        // TAG-scope entry built in the same pass, so the element and tag submenus
                        // list the same formats in the same order.
                        AppendDisplayFormatInPopupList(sender, DisplayScope.TAG, displayFormatItem, displayForTagSupportDisplayFormatList);
                    }

                    // The block submenu ignores the item's type: its entries come from the DWord
                    // elementary type in BLOCK scope. A bit-sized tag therefore still gets the
                    // block formats a DWord supports. This call overwrites
                    // displayFormatSupportList, which the element and tag lists no longer need.
                    DisplayFormatConverter.TryGetDisplayFormatSupportList(PelreLin.DIAStudio.Tag.Type.TypePattern.GetElementaryType(TypePattern.typeDWord), out displayFormatSupportList, DisplayScope.BLOCK);
                    foreach (DisplayFormat displayFormatItem in displayFormatSupportList)
                    {
                        // Each DWord block format is appended with BLOCK scope; sender is still
                        // passed, as it is for the other two scopes.
                        AppendDisplayFormatInPopupList(sender, DisplayScope.BLOCK, displayFormatItem, displayForBlockSupportDisplayFormatList);
                    }

                    // Each submenu is a CommandViewModel that holds its child list rather than a
                    // command. Every node in this method uses the same icon from the PI assembly's
                    // resources, and IsEnabled is set to true.
                    displayForElementMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForElement", displayForElementSupportDisplayFormatList)
                    {
                        Key = "PRG_DisplayForElement",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // The tag submenu takes the tag-scope entries from the same loop as the
                    // element ones, so both have equal length.
                    displayForTagMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForTag", displayForTagSupportDisplayFormatList)
                    {
                        Key = "PRG_DisplayForTag",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true
                    };

                    // The block submenu uses the DWord-derived list, which can differ in length
                    // from the other two.
                    displayForBlockMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForBlock", displayForBlockSupportDisplayFormatList)
                    {
                        Key = "PRG_DisplayForBlock",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true
                    };

                    #region Declaration
                    List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayFormatSupportDisplayFormatList;
                    #endregion
                    // This order fixes the order shown to the user: element, then tag, then block.
                    displayFormatSupportDisplayFormatList = new List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>() { displayForElementMenu, displayForTagMenu, displayForBlockMenu };
                    // Parent node returned to the caller. It carries the three submenus and no
                    // command of its own.
                    displayFormatContextMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayFormat", displayFormatSupportDisplayFormatList)
                    {
                        Key = "PRG_DisplayFormat",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };
                }
                else
                {
                    #region 將ElementDisplay 功能模組整併在右鍵選單的DisplayForElement下。
                    // Fallback when no supported format was collected: each of eight formats gets
                    // its own command in each scope, 24 leaf items in all. The lambda captures
                    // sender, so the element change is applied, when the item is invoked, to the
                    // object captured at build time.
                    ICommand automaticDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.Auto);
                   });
                    // Leaf items are built from a command with null as the third argument, unlike
                    // the submenus, which are built from a child list.
                    CommandViewModel automaticDispalyFormatMenu = new CommandViewModel("DispalyAutomatic", automaticDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatAutomatic",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // The Decimal through ASCII items repeat the Auto pattern; only the
                    // DisplayFormat value, the display name and the Key differ.
                    ICommand decimalDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.Decimal);
                   });
                    CommandViewModel decimalDispalyFormatMenu = new CommandViewModel("DispalyDecimal", decimalDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // The name string and the Key spell the unsigned wording differently, so
                    // changing one does not change the other.
                    ICommand unsignDecimalDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.UnsignDecimal);
                   });
                    CommandViewModel unsignDecimalDispalyFormatMenu = new CommandViewModel("DispalyUnsignedDecimal", unsignDecimalDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatUnsignDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // Each Create call wraps a parameterless lambda, so the format is fixed per
                    // item rather than passed as a command parameter.
                    ICommand binaryDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.Binary);
                   });
                    CommandViewModel binaryDispalyFormatMenu = new CommandViewModel("DispalyBinary", binaryDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatBinary",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand hexDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.Hexadecimal);
                   });
                    CommandViewModel hexDispalyFormatMenu = new CommandViewModel("DispalyHexadecimal", hexDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatHexadecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // Float and scientific float are separate entries, each passing its own enum
                    // value to ChangeElementDispalyFormat.
                    ICommand floatDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.Float);
                   });
                    CommandViewModel floatDispalyFormatMenu = new CommandViewModel("DispalyFloatingPoint", floatDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand scientificFloatFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.ScientificFloating);
                   });
                    CommandViewModel scientificFloatDispalyFormatMenu = new CommandViewModel("DispalyScientificFloating", scientificFloatFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatScientificFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // ASCII closes the element set; these eight items appear in the same order in
                    // displayForElementFormatList below.
                    ICommand asciiDispalyFormatCommand = DelegateCommandFactory.Create(() =>
                   {
                       this.ChangeElementDispalyFormat(sender, DisplayFormat.ASCII);
                   });
                    CommandViewModel asciiDispalyFormatMenu = new CommandViewModel("DispalyASCII", asciiDispalyFormatCommand, null)
                    {
                        Key = "PRG_DisplayFormatASCII",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // Tag-scope items reuse the element items' names and Keys. Their commands call
                    // ChangeTagDispalyFormat instead, so only the method reached differs.
                    ICommand automaticDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.Auto);
                    });
                    CommandViewModel automaticDispalyFormatMenu_tag = new CommandViewModel("DispalyAutomatic", automaticDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatAutomatic",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // Each tag lambda also captures sender, just like its element counterpart.
                    ICommand decimalDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.Decimal);
                    });
                    CommandViewModel decimalDispalyFormatMenu_tag = new CommandViewModel("DispalyDecimal", decimalDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand unsignDecimalDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.UnsignDecimal);
                    });
                    CommandViewModel unsignDecimalDispalyFormatMenu_tag = new CommandViewModel("DispalyUnsignedDecimal", unsignDecimalDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatUnsignDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand binaryDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.Binary);
                    });
                    CommandViewModel binaryDispalyFormatMenu_tag = new CommandViewModel("DispalyBinary", binaryDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatBinary",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand hexDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.Hexadecimal);
                    });
                    CommandViewModel hexDispalyFormatMenu_tag = new CommandViewModel("DispalyHexadecimal", hexDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatHexadecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand floatDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.Float);
                    });
                    CommandViewModel floatDispalyFormatMenu_tag = new CommandViewModel("DispalyFloatingPoint", floatDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand scientificFloatFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.ScientificFloating);
                    });
                    CommandViewModel scientificFloatDispalyFormatMenu_tag = new CommandViewModel("DispalyScientificFloating", scientificFloatFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatScientificFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand asciiDispalyFormatCommand_tag = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeTagDispalyFormat(sender, DisplayFormat.ASCII);
                    });
                    CommandViewModel asciiDispalyFormatMenu_tag = new CommandViewModel("DispalyASCII", asciiDispalyFormatCommand_tag, null)
                    {
                        Key = "PRG_DisplayFormatASCII",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    #region block data
                    #region 先建立display format submenu
                    // Block-scope commands call ChangeBlockDispalyFormat with the format alone.
                    // Unlike the element and tag commands, they do not pass sender, so nothing
                    // about the clicked object reaches the block change through these lambdas.
                    ICommand automaticDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.Auto);
                    });
                    CommandViewModel automaticDispalyFormatMenu_block = new CommandViewModel("DispalyAutomatic", automaticDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatAutomatic",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    // Same eight formats as the element and tag sets, with identical names and
                    // Keys.
                    ICommand decimalDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.Decimal);
                    });
                    CommandViewModel decimalDispalyFormatMenu_block = new CommandViewModel("DispalyDecimal", decimalDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand unsignDecimalDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.UnsignDecimal);
                    });
                    CommandViewModel unsignDecimalDispalyFormatMenu_block = new CommandViewModel("DispalyUnsignedDecimal", unsignDecimalDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatUnsignDecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand binaryDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.Binary);
                    });
                    CommandViewModel binaryDispalyFormatMenu_block = new CommandViewModel("DispalyBinary", binaryDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatBinary",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand hexDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.Hexadecimal);
                    });
                    CommandViewModel hexDispalyFormatMenu_block = new CommandViewModel("DispalyHexadecimal", hexDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatHexadecimal",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand floatDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.Float);
                    });
                    CommandViewModel floatDispalyFormatMenu_block = new CommandViewModel("DispalyFloatingPoint", floatDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand scientificFloatFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.ScientificFloating);
                    });
                    CommandViewModel scientificFloatDispalyFormatMenu_block = new CommandViewModel("DispalyScientificFloating", scientificFloatFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatScientificFloatingPoint",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    ICommand asciiDispalyFormatCommand_block = DelegateCommandFactory.Create(() =>
                    {
                        this.ChangeBlockDispalyFormat(DisplayFormat.ASCII);
                    });
                    CommandViewModel asciiDispalyFormatMenu_block = new CommandViewModel("DispalyASCII", asciiDispalyFormatCommand_block, null)
                    {
                        Key = "PRG_DisplayFormatASCII",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };
                    #endregion
                    #endregion
                    #endregion

                    #region 最後再把此功能一律塞到DisplayFormat menu下
                    // The fixed lists always hold eight entries in the order Auto, Decimal,
                    // unsigned decimal, Binary, Hexadecimal, Float, scientific float, ASCII.
                    List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayForElementFormatList = new List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>() {
                        automaticDispalyFormatMenu,
                        decimalDispalyFormatMenu,
                        unsignDecimalDispalyFormatMenu,
                        binaryDispalyFormatMenu,
                        hexDispalyFormatMenu,
                        floatDispalyFormatMenu,
                        scientificFloatDispalyFormatMenu,
                        asciiDispalyFormatMenu
                    };

                    // The tag list matches the element list position by position. Adding a format
                    // here means adding it to all three lists and creating its three commands.
                    List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayForTagFormatList = new List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>() {
                        automaticDispalyFormatMenu_tag,
                        decimalDispalyFormatMenu_tag,
                        unsignDecimalDispalyFormatMenu_tag,
                        binaryDispalyFormatMenu_tag,
                        hexDispalyFormatMenu_tag,
                        floatDispalyFormatMenu_tag,
                        scientificFloatDispalyFormatMenu_tag,
                        asciiDispalyFormatMenu_tag
                    };

                    // Built from the _block items, which differ from the element and tag items
                    // only in the method their commands call.
                    List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayForBlockFormatList = new List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>() {
                        automaticDispalyFormatMenu_block,
                        decimalDispalyFormatMenu_block,
                        unsignDecimalDispalyFormatMenu_block,
                        binaryDispalyFormatMenu_block,
                        hexDispalyFormatMenu_block,
                        floatDispalyFormatMenu_block,
                        scientificFloatDispalyFormatMenu_block,
                        asciiDispalyFormatMenu_block
                    };

                    // The three submenus reuse the names and Keys of the type-driven branch. Both
                    // branches give the same menu shape and differ only in their leaf items.
                    displayForElementMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForElement", displayForElementFormatList)
                    {
                        Key = "PRG_DisplayForElement",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };

                    displayForTagMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForTag", displayForTagFormatList)
                    {
                        Key = "PRG_DisplayForTag",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true
                    };

                    // Here the block submenu always has eight items, unlike the type-driven
                    // branch, where its size comes from the DWord list.
                    displayForBlockMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayForBlock", displayForBlockFormatList)
                    {
                        Key = "PRG_DisplayForBlock",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true
                    };

                    #region Declaration
                    List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel> displayFormatSupportDisplayFormatList;
                    #endregion
                    // Same ordering and parent structure as the other branch: element, tag, block.
                    displayFormatSupportDisplayFormatList = new List<PelreLin.DranoVel.UIFramework.Commands.ICommandModel>() { displayForElementMenu, displayForTagMenu, displayForBlockMenu };
                    displayFormatContextMenu = new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel("DisplayFormat", displayFormatSupportDisplayFormatList)
                    {
                        Key = "PRG_DisplayFormat",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico", UriKind.Absolute)),
                        IsEnabled = true,
                    };
                    #endregion
                }
            }
            // Returns the parent menu from whichever branch ran, or null when neither a resolved
            // type nor an accepted-type list was available.
            return displayFormatContextMenu;
        }
    }
}
