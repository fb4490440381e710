/*
 * Drives the spec type pages and their spec endpoints through the shared site fixture, and checks
 * results both in returned pages and in the TM database. Each test first calls NewSpecType, which
 * builds a fresh class, field and spec type, so no test depends on another's rows. SaveSpec is the
 * helper for creating or changing specs, and its returned body is the spec id that later queries
 * and posts use. Sql results are compared as text, with columns joined by a bar and rows by a
 * newline.
 */
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, which the MAX(SPECTYPEID) lookup below
    /// relies on to find the row just inserted.
    /// </summary>
    [Collection("site")]
    public class SpecTypeTests
    {
        readonly Site site;
        public SpecTypeTests(Site site) { this.site = site; }

        // A class with a field of type Text, and a new spec type on that field made from the create page; gives both ids.
        async Task<(string ClassId, string SpecTypeId)> NewSpecType(string description)
        {
            // The spec type create page needs the class to have a field, so one named F is added
            // before the form is fetched.
            string classId = await site.NewClass("Spec types " + description);
            await site.Post("/EquipmentFields/Create/" + classId, Site.Form("CLASSID", classId, "FIELDNAME", "F", "FIELDTYPEID", "1", "ORDERBY", "1"));
            // Starting from the create page's own form keeps any hidden or preset inputs, so only
            // the description is set by hand.
            var form = Site.FormOf(await site.Get("/SpecTypes/Create/" + classId));
            form["DESCRIPTION"] = description;
            var (path, _) = await site.Post("/SpecTypes/Create/" + classId, form);
            // The newest id is read back because the redirect path checked next is the only other
            // place the id appears.
            string id = site.Sql("TM", "SELECT MAX(SPECTYPEID) FROM SPECTYPE");
            Assert.Equal($"/SpecTypes/Edit/{id}?classId={classId}", path);
            return (classId, id);
        }

        /// <summary>
        /// A specId of "0" makes a new spec and any other id changes that spec; the body is the
        /// spec id, and a parentSpecId of "0" is stored as no parent (see the next tests).
        /// </summary>
        async Task<string> SaveSpec(string specId, string specTypeId, string description, string parentSpecId = "0") =>
            (await site.Post("/SpecTypes/SaveSpec", Site.Form("specId", specId, "parentSpecId", parentSpecId, "specTypeId", specTypeId,
                "description", description, "printDescription", description.ToUpper(), "active", "Y"))).Body;

        [Fact]
        public async Task ASpecTypeIsCreatedEditedAndListedWithItsFieldAndSpecs()
        {
            var (classId, id) = await NewSpecType("Colors");
            await SaveSpec("0", id, "Green");
            var form = Site.FormOf(await site.Get($"/SpecTypes/Edit/{id}?classId={classId}"));
            form["DESCRIPTION"] = "Paint colors";
            var (path, list) = await site.Post($"/SpecTypes/Edit/{id}?classId={classId}", form);
            Assert.Equal("/SpecTypes/Index/" + classId, path);
            Assert.Contains("DESCRIPTION: Paint colors", list);
            Assert.Contains("Field: F.", list);
            Assert.Contains("Green;", list);
            Assert.Contains("Paint colors", await site.Get("/SpecTypes/Details/" + id));

            // Blanking the field choice must fail validation and still show the field dropdown, so
            // the option list has to be refilled on a failed post.
            form["EQUIPMENTFIELDID"] = "";
            var (_, page) = await site.Post($"/SpecTypes/Edit/{id}?classId={classId}", form);
            Assert.Contains("The EQUIPMENTFIELDID field is required.", page);
            Assert.Contains(">F</option>", page);
        }

        [Fact]
        public async Task SaveSpecMakesASpecThenChangesItUnderTheSameIdAndGetSpecGivesItsColumns()
        {
            var (_, id) = await NewSpecType("Sizes");
            string parent = await SaveSpec("0", id, "Large");
            string spec = await SaveSpec("0", id, "Small", parent);
            Assert.Equal(parent, site.Sql("TM", "SELECT PARENTSPECID FROM SPEC WHERE SPECID = " + spec));
            // Saving under an existing id keeps that id, and passing "0" as the parent clears the
            // stored link to null, which Sql shows as an empty last column.
            Assert.Equal(spec, await SaveSpec(spec, id, "Tiny", "0"));
            Assert.Equal("Tiny|TINY|", site.Sql("TM", "SELECT DESCRIPTION, PRINTDESC, PARENTSPECID FROM SPEC WHERE SPECID = " + spec));
            // ORDERBY is 0 because no sort has been saved for this spec.
            Assert.Equal($"{{\"SPECID\":{spec},\"SPECTYPEID\":{id},\"PARENTSPECID\":null,\"DESCRIPTION\":\"Tiny\",\"PRINTDESC\":\"TINY\",\"ACTIVE\":\"Y\",\"ORDERBY\":0}}",
                await site.Get("/SpecTypes/GetSpec?specId=" + spec));
        }

        [Fact]
        public async Task DeleteSpecRemovesAFreeSpecAndRefusesOneWithAChild()
        {
            var (_, id) = await NewSpecType("Brands");
            string parent = await SaveSpec("0", id, "Acme");
            string child = await SaveSpec("0", id, "Acme Pro", parent);
            // Acme is refused with this message because Acme Pro names it as parent; deleting the
            // child succeeds with an empty body, leaving one spec.
            Assert.Equal("This spec is currently in use and cannot be deleted.", (await site.Post("/SpecTypes/DeleteSpec/" + parent, Site.Form())).Body);
            Assert.Equal("", (await site.Post("/SpecTypes/DeleteSpec/" + child, Site.Form())).Body);
            Assert.Equal("1", site.Sql("TM", $"SELECT COUNT(*) FROM SPEC WHERE SPECTYPEID = {id}"));
        }

        [Fact]
        public async Task SaveSpecSortStoresPositions()
        {
            var (classId, id) = await NewSpecType("Grades");
            string a = await SaveSpec("0", id, "A"), b = await SaveSpec("0", id, "B");
            Assert.Contains("/SpecTypes/SaveSpecSort", await site.Get($"/SpecTypes/Edit/{id}?classId={classId}"));
            // The ids are posted in display order, b before a, and each is stored with its
            // zero-based position, so b gets 0 and a gets 1.
            await site.Post("/SpecTypes/SaveSpecSort", Site.Form("ids", b, "ids", a));
            Assert.Equal($"{b}|0\n{a}|1", site.Sql("TM", $"SELECT SPECID, ORDERBY FROM SPEC WHERE SPECTYPEID = {id} ORDER BY ORDERBY"));
        }

        [Fact]
        public async Task DeletingASpecTypeReturnsToItsClassList()
        {
            var (classId, id) = await NewSpecType("Gone");
            // The confirmation page names the spec type, and confirming it returns to the list for
            // the class it belonged to.
            Assert.Contains("Gone", await site.Get("/SpecTypes/Delete/" + id));
            Assert.Equal("/SpecTypes/Index/" + classId, (await site.Post("/SpecTypes/Delete/" + id, Site.Form())).Path);
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM SPECTYPE WHERE SPECTYPEID = " + id));
        }
    }
}
