namespace PelreLin.DranoVel.Programming.TextEditor
{
    // The features a text editor view model offers. TextEditorViewModel lists them; nothing calls
    // through them yet, so they name the feature only.

    /// <summary>Declares a symbol for a name typed in the text.</summary>
    public interface ITextAddSymbol { }

    /// <summary>Offers completion while typing.</summary>
    public interface ITextAutoComplete { }

    /// <summary>Keeps bookmarks on lines.</summary>
    public interface ITextBookmarkable { }

    /// <summary>Opens the function block instance under the caret.</summary>
    public interface ITextInvokeFbInstance { }

    /// <summary>Shows monitored values while online.</summary>
    public interface ITextOnLine { }

    /// <summary>Takes the shell's edit commands (cut, copy, paste, undo, redo).</summary>
    public interface ITextCommandRerouter { }

    /// <summary>Marks the lines of compile errors.</summary>
    public interface ITextErrorHandle { }

    /// <summary>Finds and replaces text.</summary>
    public interface ITextFindReplace { }

    /// <summary>Folds blocks of text.</summary>
    public interface ITextFoldable { }

    /// <summary>Zooms the text.</summary>
    public interface ITextZoomable { }
}
