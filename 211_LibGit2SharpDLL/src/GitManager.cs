/*
 * Produces a unified diff between two lists of lines by storing each as a blob in a git
 * repository, and parses such diff text into side-by-side sections for display. Compare returns
 * the patch text that AnalysisDiffContent takes. That method cuts out the first file's block and
 * hands it to ResolveDiffSections, which builds each hunk's left and right rows and pads the
 * shorter side through CreatBlankData. OnResolveAssembly loads LibGit2Sharp from the assembly's
 * embedded resources.
 */
using LibGit2Sharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace LibGit2SharpDLL
{
    public class GitManager
    {
        public static string Compare(string GitRepositoryPath, List<string> OldString, List<string> NewString)
        {
            // Repository.Init creates a repository at the path, or reinitialises one already
            // there, and returns its path; the blobs and trees made below are written into it.
            string repoPath = Repository.Init(GitRepositoryPath);

            using (var repo = new Repository(repoPath))
            {
                // Both texts go under the same entry name "file.txt", so the tree diff reports one
                // modified file, not an add and a delete.
                Func<string, Tree> SourceTree = (str) => repo.ObjectDatabase.CreateTree(new TreeDefinition()
                            .Add("file.txt", OdbHelper.CreateBlob(repo, str), Mode.NonExecutableFile));
                Tree oldTree = null;
                Tree newTree = null;

                // The appended newline makes the last line of each blob end with a terminator, so
                // git has no missing-newline marker to report.
                var old = String.Join(Environment.NewLine, OldString.ToArray()) + Environment.NewLine;
                var newS = String.Join(Environment.NewLine, NewString.ToArray()) + Environment.NewLine;
                oldTree = SourceTree(old);
                newTree = SourceTree(newS);

                using (Patch patch = repo.Diff.Compare<Patch>(oldTree, newTree))
                {
                    return patch.Content;
                }
            }
        }
        public static List<DiffSectionViewModel> AnalysisDiffContent(string diffContents)
        {
            // Splitting on "\n" alone leaves a trailing "\r" on each line of CRLF text; the checks
            // below test only how lines start.
            var contentsArray = diffContents.Split(new string[] { "\n" }, StringSplitOptions.None).ToList();
            IEnumerable<int> range = Enumerable.Range(0, contentsArray.Count);
            var indexedLines = contentsArray.Zip(range, (x, index) => new { Item = x, Index = index });
            var diffHeaders = indexedLines.Where(x => x.Item.StartsWith("diff --git a"));

            if (diffHeaders.Any())
            {
                // Only the lines after the first "diff --git a" header, up to the next such
                // header, are parsed; later files are dropped, and with no header the method
                // returns null.
                var hunkOne = contentsArray.Skip(diffHeaders.First().Index + 1).TakeWhile(x => !x.StartsWith("diff --git a")).ToList();

                return ResolveDiffSections(hunkOne);
            }
            return null;
        }

        private static List<DiffSectionViewModel> ResolveDiffSections(IEnumerable<string> hunkElements)
        {
            // Drops the index, "---" and "+++" lines that git prints after the header of a
            // modified file, leaving hunk headers and their lines.
            var hunkData = hunkElements.Skip(3).ToList();
            var hunkHeaders = hunkData.Where(x => x.StartsWith("@@ ")).ToList();
            // Matches a header such as "@@ -3,2 +3,3 @@", capturing a start and an optional count
            // for each side.
            Regex headerRegex = new Regex(@"\-(?<leftStart>\d{1,})(?:\,(?<leftCount>\d{1,}))?\s\+(?<rightStart>\d{1,})(?:\,(?<rightCount>\d{1,}))?", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            List<DiffSectionViewModel> diffSections = new List<DiffSectionViewModel>();

            foreach (string header in hunkHeaders)
            {
                var headerMatch = headerRegex.Match(header);
                int locationInHunkData = hunkData.IndexOf(header);
                // These lines run to the end of hunkData, past later hunks; the Zip with each
                // side's line-number range below caps that side at its count.
                var diffLines = hunkData.Skip(locationInHunkData + 1).ToList();

                int leftStart = int.Parse(headerMatch.Groups["leftStart"].Value);
                // A count missing from the header means one line, so "-5 +5,2" gives leftCount 1.
                int leftCount = headerMatch.Groups["leftCount"].Success ? int.Parse(headerMatch.Groups["leftCount"].Value) : 1;

                int rightStart = int.Parse(headerMatch.Groups["rightStart"].Value);
                int rightCount = headerMatch.Groups["rightCount"].Success ? int.Parse(headerMatch.Groups["rightCount"].Value) : 1;

                var leftLineNumbers = Enumerable.Range(leftStart, leftCount).Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture));
                DiffSectionViewModel dsv = new DiffSectionViewModel();
                dsv.DiffSectionHeader = header;

                // The old side keeps context and "-" lines, numbered from leftStart: for "@@ -3,2
                // +3,3 @@" with " a","-b","+c","+d" it gets " a" as 3 and "-b" as 4, while the
                // right side gets " a","+c","+d" as 3, 4, 5.
                dsv.LeftDiff =
                    diffLines
                        .Where(x => !x.StartsWith("+"))
                        .Zip(leftLineNumbers, (x, line) => new { Item = x, LineNumber = line })
                        .Select(x => DiffLineViewModel.Create(x.LineNumber, x.Item)).ToList();

                var rightLineNumbers = Enumerable.Range(rightStart, rightCount).Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture));

                dsv.RightDiff =
                    diffLines
                        .Where(x => !x.StartsWith("-"))
                        .Zip(rightLineNumbers, (x, line) => new { Item = x, LineNumber = line })
                        .Select(x => DiffLineViewModel.Create(x.LineNumber, x.Item)).ToList();

                // The side with fewer rows gets blank filler rows; equal counts leave both sides
                // as they are.
                if (dsv.LeftDiff.Count > dsv.RightDiff.Count)
                {
                    CreatBlankData(locationInHunkData, hunkData, dsv.RightDiff);
                }
                else if (dsv.RightDiff.Count > dsv.LeftDiff.Count)
                {
                    CreatBlankData(locationInHunkData, hunkData, dsv.LeftDiff);
                }

                diffSections.Add(dsv);
            }
            return diffSections;
        }

        /// <summary>
        /// Walks the hunk's raw lines from just after its header to the next "@@ " header or the
        /// end; i marks the row after which the next blank goes.
        /// </summary>
        private static void CreatBlankData(int startIndex, List<string> diffContents, List<DiffLineViewModel> Diff)
        {
            int count = startIndex + 1;
            int i = 0;

            while (count < diffContents.Count && !diffContents[count].StartsWith("@@ "))
            {
                // A line counts as present when some row's trimmed text contains that line minus
                // its first character, trimmed; an empty remainder matches any row, and blanks
                // inserted earlier are searched too.
                if (!Diff.Where(n => n.Text.Trim().Contains(diffContents[count].Substring(Math.Min(1, diffContents[count].Length)).Trim())).Any())
                {

                    DiffLineViewModel dlvm = new DiffLineViewModel();
                    dlvm.Style = DiffContext.Blank;
                    dlvm.Text = "";
                    dlvm.PrefixForStyle = "";
                    // For "+c" with no row containing "c", a blank goes just after the last
                    // matched row and i moves onto it, so the next blank follows it.
                    Diff.Insert(i + 1, dlvm);
                    i++;
                }
                else
                {
                    // Uses exact equality, unlike the Contains test above; a row found only by
                    // Contains gives -1, so the next blank is inserted at index 0.
                    i = Diff.FindIndex(p => p.Text.Trim() == diffContents[count].Substring(Math.Min(1, diffContents[count].Length)).Trim());
                }

                count++;
            }
        }

        /// <summary>
        /// Loads the first manifest resource whose name ends with "LibGit2Sharp.dll" as an
        /// assembly; it returns null when there is none, the stream is null, or reading or loading
        /// throws IOException or BadImageFormatException.
        /// </summary>
        private static Assembly OnResolveAssembly()
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            var dllName = "LibGit2Sharp.dll";
            var libs = thisAssembly.GetManifestResourceNames().Where(s => s.EndsWith(dllName));
            
            if (libs.Any()) {
                var resourceName = libs.First();
                using (var input = thisAssembly.GetManifestResourceStream(resourceName)) {
                    if (input == null) return null;
                    var assemblyData = new byte[input.Length];
                    try
                    {
                        input.Read(assemblyData, 0, assemblyData.Length);
                        return Assembly.Load(assemblyData);
                    }
                    catch (IOException) { return null; }
                    catch (BadImageFormatException) { return null; }
                }
            }

            return null;
        }
    }
}
