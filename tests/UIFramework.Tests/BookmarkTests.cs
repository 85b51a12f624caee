using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using Xunit;

namespace UIFramework.Tests
{
    public class BookmarkTests
    {
        private static BookMarkItem DocumentWithLines(params int[] lines)
        {
            var document = new BookMarkItem("Main", Guid.NewGuid());
            foreach (int line in lines)
            {
                document.AddChildItem(new BookMarkItem(document.ContentId, "Main", line, null));
            }
            return document;
        }

        [Fact]
        public void TogglingBookmarksKeepsThemInLineOrderAndNavigationWraps()
        {
            BookMarkItem document = DocumentWithLines(9, 2, 5);
            Assert.True(document.IsVisible);
            Assert.Equal(new int?[] { 2, 5, 9 }, document.ChildItems.Select(x => x.Line));

            // A second toggle on the same line removes the bookmark.
            document.AddChildItem(new BookMarkItem(document.ContentId, "Main", 5, null));
            Assert.Equal(new int?[] { 2, 9 }, document.ChildItems.Select(x => x.Line));

            IBookMarkItem first = document.ChildItems.First();
            IBookMarkItem last = document.ChildItems.Last();
            Assert.Same(first, document.GetNextInDoc(last));
            Assert.Same(last, document.GetPreviousInDoc(first));

            document.SelectIndex = 3;
            Assert.Equal(9, document.GetNextInDoc().Line);
        }

        [Fact]
        public void BookmarksAreHandedToTheProjectFileWithTheirLines()
        {
            BookMarkItem document = DocumentWithLines(4, 1);

            var saved = document.GetLatestBookmarkItem();

            Assert.Equal(document.ContentId.ToString(), saved.ContentId);
            Assert.Equal(new[] { 1, 4 }, saved.BookmarkItemList.Select(x => x.Line));
        }

        [Fact]
        public void TheProjectsBookmarksAreSavedAndReadBack()
        {
            var manager = new BookMarkManager();
            Guid document = Guid.NewGuid();
            IBookMarkItem main = manager.GetItem("Main", document);
            Assert.Same(main, manager.GetItem("Main", document));
            ((BookMarkItem)main).AddChildItem(new BookMarkItem(document, "Main", 7, null));
            ((BookMarkItem)main).AddChildItem(new BookMarkItem(document, "Main", 3, null));

            var project = new XElement("Project", new XElement("BookMarkManager"));
            manager.AppendXml(project.Element("BookMarkManager"));

            var reopened = new BookMarkManager();
            reopened.Load(project.Element("BookMarkManager"));
            Assert.Equal(new int?[] { 3, 7 }, reopened.GetItemsByID(document).Single().ChildItems.Select(x => x.Line));

            // The project file's reader finds the same bookmarks.
            string path = Path.GetTempFileName();
            project.Save(path);
            var saved = new Project_Bookmark();
            Assert.True(new LoadXml_Bookmark(saved, path).LoadXmlBookmark());
            File.Delete(path);
            Assert.Equal(document.ToString(), saved.BookmarkItemList.Single().ContentId);
            Assert.Equal(new[] { 3, 7 }, saved.BookmarkItemList.Single().BookmarkItemList.Select(x => x.Line));
        }
    }
}
