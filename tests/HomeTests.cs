/*
 * Checks that the home, about, contact, admin and eSpecs pages render for the signed-in account,
 * and that the admin page links to each management screen.
 */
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
            // This title, together with the class definitions link, shows the page rendered inside
            // the site layout.
            Assert.Contains("<title>Home Index - TelsaVex</title>", page);
            Assert.Contains("href=\"/ClassDefinitions\"", page);
        }

        [Fact]
        public async Task AboutAndContactShowTheirMessages()
        {
            Assert.Contains("Your app description page.", await site.Get("/Home/About"));
            Assert.Contains("Your contact page.", await site.Get("/Home/Contact"));
        }

        [Fact]
        public async Task AdminLinksToEachScreen()
        {
            string page = await site.Get("/Home/Admin");
            foreach (var screen in new[] { "ClassDefinitions", "EquipmentFields", "FieldGroups", "Roles", "Statuses", "Users", "BusinessUnits", "BusinessUsers" })
                Assert.Contains("<li><a href=\"/" + screen + "\">", page);
        }

        [Fact]
        public async Task ESpecsIndexNamesTheSignedInUserAndItsPagesRender()
        {
            string page = await site.Get("/ESpecs");
            // The account comes from the SignedInAccount setting that WindowsSignIn reads; seeing
            // its name and e-mail shows that the page found that user's record.
            Assert.Contains("Signed in as admin:", page);
            Assert.Contains("admin@localhost", page);
            foreach (var name in new[] { "login", "spec", "companies" })
                Assert.Contains("eSpecs " + name + " page.", await site.Get("/ESpecs/" + name));
        }
    }
}
