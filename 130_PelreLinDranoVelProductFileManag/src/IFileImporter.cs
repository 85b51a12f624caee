/*
 * Declares an importer that gathers files into a keyed set of data models, imports them and
 * reports progress as a whole-number percentage.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.FileManager
{
    public interface IFileImporter
    {

        event ValueChangedEventHandler ProgressChanged;

        int ProgressPercentage { get; }

        Dictionary<string, IDataModel> ImportFiles { get; }

        void GetImportFiles(List<string> filePaths);
        void ClearSelectedFiles();
        /// <summary>
        /// Returns the overall result and passes out the counts of completed and failed files.
        /// </summary>
        bool Import(bool isImportOverwrite, out int completeCount, out int failedCount);

    }
}
