/*
 * Checks the equipment field screens, the spec type that a specification field carries, and the
 * sorting of fields and field groups, each through the site's pages and then the TM database. As
 * the asserts show, field type 14 is the type that creates a spec type; the tests use types 1 and
 * 2 for plain fields.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    [Collection("site")]
    public class FieldTests
    {
        readonly Site site;
        public FieldTests(Site site) { this.site = site; }

        // Posts the create form as the page fills it, with the given name and field type; gives the new field's id and where it lands.
        async Task<(string Id, string Path)> NewField(string classId, string name, string type)
        {
            var form = Site.FormOf(await site.Get("/EquipmentFields/Create/" + classId));
            form["FIELDNAME"] = name; form["FIELDTYPEID"] = type;
            var (path, _) = await site.Post("/EquipmentFields/Create/" + classId, form);
            // Taking the highest id works because tests in the collection run one at a time.
            return (site.Sql("TM", "SELECT MAX(EQUIPMENTFIELDID) FROM EQUIPMENTFIELD"), path);
        }

        [Fact]
        public async Task ANewFieldIsOrderedAfterTheClassHighestOrStartsAtOne()
        {
            string classId = await site.NewClass("Ordering");
            // A class with no fields offers order 1.
            Assert.Equal("1", Site.FormOf(await site.Get("/EquipmentFields/Create/" + classId))["ORDERBY"]);
            await site.Post("/EquipmentFields/Create/" + classId, Site.Form("CLASSID", classId, "FIELDNAME", "A", "FIELDTYPEID", "1", "ORDERBY", "7"));
            // After a field at order 7, the page offers 8: the highest order in the class plus
            // one.
            Assert.Equal("8", Site.FormOf(await site.Get("/EquipmentFields/Create/" + classId))["ORDERBY"]);
        }

        [Fact]
        public async Task ASpecificationFieldGetsOneSpecTypeAndItsOwnEditPageAnotherTypeTheClassPage()
        {
            string classId = await site.NewClass("Landing");
            // A type 14 field lands on its own edit page, while the type 2 field below returns to
            // the class edit page.
            var (id, path) = await NewField(classId, "Color", "14");
            Assert.Equal("/EquipmentFields/Edit/" + id, path);
            // "1|Color" means exactly one spec type, described by the field's name.
            Assert.Equal("1|Color", site.Sql("TM", "SELECT COUNT(*), MAX(DESCRIPTION) FROM SPECTYPE WHERE EQUIPMENTFIELDID = " + id));
            var (other, otherPath) = await NewField(classId, "Wheels", "2");
            Assert.Equal("/ClassDefinitions/Edit/" + classId, otherPath);
            // Other field types create no spec type.
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM SPECTYPE WHERE EQUIPMENTFIELDID = " + other));
        }

        [Fact]
        public async Task EditingASpecificationFieldSetsAndClearsItsDefaultSpecAndSetsItsParentType()
        {
            string classId = await site.NewClass("Defaults");
            var (parentField, _) = await NewField(classId, "Make", "14");
            var (id, _) = await NewField(classId, "Model", "14");
            string specType = site.Sql("TM", "SELECT SPECTYPEID FROM SPECTYPE WHERE EQUIPMENTFIELDID = " + id);
            string parentType = site.Sql("TM", "SELECT SPECTYPEID FROM SPECTYPE WHERE EQUIPMENTFIELDID = " + parentField);
            // A specId of 0 asks SaveSpec for a new spec, which then holds the highest SPECID.
            await site.Post("/SpecTypes/SaveSpec", Site.Form("specId", "0", "parentSpecId", "0", "specTypeId", specType, "description", "M1", "printDescription", "M1", "active", "Y"));
            string spec = site.Sql("TM", "SELECT MAX(SPECID) FROM SPEC");

            var form = Site.FormOf(await site.Get("/EquipmentFields/Edit/" + id));
            // One post changes two tables: DefaultSpecId and PARENTSPECTYPEID go to the field's
            // spec type, and FIELDNAME goes to the field itself.
            form["DefaultSpecId"] = spec; form["PARENTSPECTYPEID"] = parentType; form["FIELDNAME"] = "Model name";
            Assert.Equal("/EquipmentFields/Edit/" + id, (await site.Post("/EquipmentFields/Edit/" + id, form)).Path);
            Assert.Equal(spec + "|" + parentType, site.Sql("TM", "SELECT DEFAULTSPECID, PARENTSPECTYPEID FROM SPECTYPE WHERE SPECTYPEID = " + specType));
            Assert.Equal("Model name", site.Sql("TM", "SELECT FIELDNAME FROM EQUIPMENTFIELD WHERE EQUIPMENTFIELDID = " + id));

            form = Site.FormOf(await site.Get("/EquipmentFields/Edit/" + id));
            Assert.Equal(spec, form["DefaultSpecId"]);
            form["DefaultSpecId"] = "";
            await site.Post("/EquipmentFields/Edit/" + id, form);
            // sqlite3 prints NULL as nothing, so a '|' followed by the parent shows the default
            // cleared while the parent stays.
            Assert.Equal("|" + parentType, site.Sql("TM", "SELECT DEFAULTSPECID, PARENTSPECTYPEID FROM SPECTYPE WHERE SPECTYPEID = " + specType));

            form["ORDERBY"] = "";
            var (_, page) = await site.Post("/EquipmentFields/Edit/" + id, form);
            // An empty ORDERBY fails as required, and the page comes back with its field type
            // list.
            Assert.Contains("The ORDERBY field is required.", page);
            Assert.Contains(">Specification</option>", page);
        }

        [Fact]
        public async Task DeletingAFieldRemovesItsSpecsAndSpecTypesAndReturnsToTheClass()
        {
            string classId = await site.NewClass("Deleting");
            var (id, _) = await NewField(classId, "Paint", "14");
            string specType = site.Sql("TM", "SELECT SPECTYPEID FROM SPECTYPE WHERE EQUIPMENTFIELDID = " + id);
            await site.Post("/SpecTypes/SaveSpec", Site.Form("specId", "0", "specTypeId", specType, "description", "Gloss", "active", "Y"));
            Assert.Contains("Paint", await site.Get("/EquipmentFields/Delete/" + id));
            // Deleting a field lands on the class details page.
            Assert.Equal("/ClassDefinitions/Details/" + classId, (await site.Post("/EquipmentFields/Delete/" + id, Site.Form())).Path);
            // The three counts show that the field, its spec type and that type's spec are all
            // gone.
            Assert.Equal("0|0|0", site.Sql("TM", $"SELECT (SELECT COUNT(*) FROM EQUIPMENTFIELD WHERE EQUIPMENTFIELDID = {id}), " +
                $"(SELECT COUNT(*) FROM SPECTYPE WHERE SPECTYPEID = {specType}), (SELECT COUNT(*) FROM SPEC WHERE SPECTYPEID = {specType})"));
        }

        [Fact]
        public async Task SortingStoresEachFieldAndGroupPosition()
        {
            string classId = await site.NewClass("Sorting");
            var (a, _) = await NewField(classId, "A", "1");
            var (b, _) = await NewField(classId, "B", "1");
            Assert.Contains("/EquipmentFields/SaveFieldSort", await site.Get("/ClassDefinitions/Edit/" + classId));
            // Posting b then a gives each field its place in the posted list: b gets 0 and a gets
            // 1.
            await site.Post("/EquipmentFields/SaveFieldSort", Site.Form("ids", b, "ids", a));
            // Rows come back one per line, so the expected text joins them with "\n".
            Assert.Equal($"{b}|0\n{a}|1", site.Sql("TM", $"SELECT EQUIPMENTFIELDID, ORDERBY FROM EQUIPMENTFIELD WHERE CLASSID = {classId} ORDER BY ORDERBY"));

            await site.Post("/FieldGroups/Create", Site.Form("DESCRIPTION", "Sort 1", "ORDERBY", "5"));
            await site.Post("/FieldGroups/Create", Site.Form("DESCRIPTION", "Sort 2", "ORDERBY", "6"));
            string groups = site.Sql("TM", "SELECT FIELDGROUPID FROM FIELDGROUP WHERE DESCRIPTION LIKE 'Sort %' ORDER BY FIELDGROUPID");
            string[] ids = groups.Split('\n');
            // Posting the second group first stores 0 for it and 1 for the first, which reads back
            // in id order as "1\n0".
            await site.Post("/FieldGroups/SaveGroupSort", Site.Form("ids", ids[1], "ids", ids[0]));
            Assert.Equal("1\n0", site.Sql("TM", "SELECT ORDERBY FROM FIELDGROUP WHERE DESCRIPTION LIKE 'Sort %' ORDER BY FIELDGROUPID"));
        }

        [Fact]
        public async Task FieldGroupsAreCreatedEditedAndDeleted()
        {
            var (path, list) = await site.Post("/FieldGroups/Create", Site.Form("DESCRIPTION", "Engine", "ORDERBY", "3"));
            Assert.Equal("/FieldGroups/", path);
            // Takes the new group's id from the data-id of its row in the list the post lands on.
            string id = Regex.Match(list, "data-id=\"(\\d+)\">\\s*<td>FIELDGROUPID: \\d+</td>\\s*<td>DESCRIPTION: Engine<").Groups[1].Value;
            var form = Site.FormOf(await site.Get("/FieldGroups/Edit/" + id));
            form["DESCRIPTION"] = "Motor";
            await site.Post("/FieldGroups/Edit/" + id, form);
            Assert.Contains("Motor", await site.Get("/FieldGroups/Details/" + id));
            await site.Post("/FieldGroups/Delete/" + id, Site.Form());
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM FIELDGROUP WHERE FIELDGROUPID = " + id));
        }
    }
}
