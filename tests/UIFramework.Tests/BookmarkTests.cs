using System;
using System.Linq;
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
    }
}
