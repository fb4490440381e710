using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    [Collection("site")]
    public class HomeTests
    {
        readonly Site site;
        public HomeTests(Site site) { this.site = site; }

        [Fact]
        public async Task HomePageRendersInsideTheLayoutForTheSignedInUser()
        {
            string page = await site.Get("/");
            Assert.Contains("<title>Home - TelsaVex</title>", page);
            Assert.Contains("href=\"/ClassDefinitions\"", page);
        }
    }
}
