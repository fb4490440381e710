/*
 * Opens every page of the Customers and Makes screens and posts each of their forms, expecting
 * each page to show the screen's heading and each post to return to the screen's list.
 */
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    [Collection("site")]
    public class PageTests
    {
        readonly Site site;
        public PageTests(Site site) { this.site = site; }

        [Theory]
        [InlineData("Customers")]
        [InlineData("Makes")]
        public async Task EachPageOpensAndEachPostReturnsToTheList(string screen)
        {
            foreach (var page in new[] { "", "/Details/1", "/Create", "/Edit/1", "/Delete/1" })
                Assert.Contains("<h2>" + screen, await site.Get("/" + screen + page));
            // Each post returns to the list even when its form is empty.
            foreach (var page in new[] { "/Create", "/Edit/1", "/Delete/1" })
                Assert.Equal("/" + screen, (await site.Post("/" + screen + page, Site.Form())).Path);
        }
    }
}
