/*
 * Drives the class definition screens and the /Class screens over HTTP on the shared site, then
 * queries the TM database to check what each post stored. Rows from other tests stay in the same
 * database, so each test creates its own rows with a distinct description or code and finds them
 * by it.
 */
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    /// <summary>
    /// Every test class in the "site" collection shares one Site, so a single server and one pair
    /// of databases serve them all, and xUnit runs them one at a time.
    /// </summary>
    [Collection("site")]
    public class ClassTests
    {
        readonly Site site;
        public ClassTests(Site site) { this.site = site; }

        [Fact]
        public async Task ACreatedClassDefinitionTakesCLTYPEFromItsTypeAndOpensItsEditPage()
        {
            var (path, page) = await site.Post("/ClassDefinitions/Create", Site.Form("CLASS", "T", "CLDESC", "Forklift class", "TYPEID", "3"));
            string id = site.Sql("TM", "SELECT CLASSID FROM EQPCLA WHERE CLDESC = 'Forklift class'");
            Assert.Equal("/ClassDefinitions/Edit/" + id, path);
            Assert.Contains("/EquipmentFields/Create/" + id, page);
            // sqlite3 joins columns with '|', so "3|3" means TYPEID 3 and CLTYPE 3, even though
            // only TYPEID was posted.
            Assert.Equal("3|3", site.Sql("TM", "SELECT TYPEID, CLTYPE FROM EQPCLA WHERE CLASSID = " + id));
            Assert.Contains("Type: Forklift", await site.Get("/ClassDefinitions"));
        }

        [Fact]
        public async Task AFormWithAnEmptyNumberComesBackWithItsErrorAndItsList()
        {
            // An empty TYPEID fails binding, so the form comes back at the Create path with its
            // error and with the type list still filled.
            var (path, page) = await site.Post("/ClassDefinitions/Create", Site.Form("CLDESC", "No type", "TYPEID", ""));
            Assert.Equal("/ClassDefinitions/Create", path);
            Assert.Contains("The TYPEID field is required.", page);
            Assert.Contains(">Forklift</option>", page);
        }

        [Fact]
        public async Task EditingOneColumnKeepsTheOthers()
        {
            string id = await site.NewClass("Before");
            // The form keeps every value the edit page showed, so changing only CLDESC shows
            // whether the other columns survive the post.
            var form = Site.FormOf(await site.Get("/ClassDefinitions/Edit/" + id));
            form["CLDESC"] = "After";
            Assert.Equal("/ClassDefinitions/", (await site.Post("/ClassDefinitions/Edit/" + id, form)).Path);
            // "C" and type 2 come from NewClass; CLCRTD was never set, so it stays 0.
            Assert.Equal("C|After|2|2|0", site.Sql("TM", "SELECT CLASS, CLDESC, TYPEID, CLTYPE, CLCRTD FROM EQPCLA WHERE CLASSID = " + id));
        }

        [Fact]
        public async Task DetailsListTheFieldsAndDeleteRemovesTheClass()
        {
            string id = await site.NewClass("With a field");
            // Field type 2 is what the details page then shows as "Number".
            await site.Post("/EquipmentFields/Create/" + id, Site.Form("CLASSID", id, "FIELDNAME", "Axles", "FIELDTYPEID", "2", "ORDERBY", "1"));
            string details = await site.Get("/ClassDefinitions/Details/" + id);
            Assert.Contains("<td>Axles</td><td>Number</td>", details);
            Assert.Equal("/ClassDefinitions/", (await site.Post("/ClassDefinitions/Delete/" + id, Site.Form())).Path);
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM EQPCLA WHERE CLASSID = " + id));
        }

        [Fact]
        public async Task ClassScreensShowAndDeleteByKeyWhenClassesShareAFlagAndEditByCode()
        {
            var form = Site.FormOf(await site.Get("/Class/Create"));
            // Gives each number column a value before the form is posted.
            foreach (var column in new[] { "TYPEID", "CLTYPE", "CLDSTP", "CLTSTP", "CLCRTD", "CLCRTT" }) form[column] = "1";
            form["CLASS"] = "K9"; form["CLSTFG"] = "K9FLAG"; form["CLDESC"] = "By code";
            Assert.Equal("/Class", (await site.Post("/Class/Create", form)).Path);
            form["CLASS"] = "K8"; form["CLDESC"] = "Same flag";
            await site.Post("/Class/Create", form);
            string id = site.Sql("TM", "SELECT CLASSID FROM EQPCLA WHERE CLASS = 'K9'");
            Assert.Contains("By code", await site.Get("/Class/Details/" + id));

            // Edit finds the class by its CLASS code plus the type in the query, while Details and
            // Delete take the CLASSID.
            form = Site.FormOf(await site.Get("/Class/Edit/K9?type=1"));
            form["CLDESC"] = "Renamed";
            await site.Post("/Class/Edit/K9?type=1", form);
            Assert.Equal("Renamed", site.Sql("TM", "SELECT CLDESC FROM EQPCLA WHERE CLASS = 'K9'"));

            Assert.Contains("Renamed", await site.Get("/Class/Delete/" + id));
            await site.Post("/Class/Delete/" + id, Site.Form());
            // K8 shares K9's flag and survives, so Delete removed only the row with that CLASSID.
            Assert.Equal("K8", site.Sql("TM", "SELECT CLASS FROM EQPCLA WHERE CLSTFG = 'K9FLAG'"));
        }
    }
}
