/*
 * Exercises user, business unit and business user pages against the Central and TM databases
 * through the shared site fixture. A user created in Central is read back there to get its id,
 * which must match the TM row, and edits and deletes are checked in one or both databases. The
 * business unit tests depend on a user with id 1 that the list shows as admin. Units are found
 * again by their description, so each test uses a description of its own.
 */
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    [Collection("site")]
    public class UserTests
    {
        readonly Site site;
        public UserTests(Site site) { this.site = site; }

        [Fact]
        public async Task AUserIsWrittenToBothDatabasesUnderOneIdEditedInBothAndDeleted()
        {
            var form = Site.FormOf(await site.Get("/Users/Create"));
            form["UserName"] = "jdoe"; form["FirstName"] = "Jane"; form["LastName"] = "Doe"; form["Email"] = "j@x"; form["Active"] = "Y"; form["RoleId"] = "4";
            var (path, _) = await site.Post("/Users/Create", form);
            // The id is taken from Central by user name; the TM row is then expected under that
            // same id.
            string id = site.Sql("Central", "SELECT USERID FROM USER WHERE USERNAME = 'jdoe'");
            Assert.Equal("/Users/Edit/" + id, path);
            Assert.Equal("jdoe|Jane|Doe|4", site.Sql("TM", "SELECT USERNAME, FIRSTNAME, LASTNAME, ROLEID FROM USER WHERE USERID = " + id));

            form = Site.FormOf(await site.Get("/Users/Edit/" + id));
            // The edit form must come back with the role chosen at create time, so the role
            // round-trips through the page.
            Assert.Equal("4", form["RoleId"]);
            form["LastName"] = "Roe"; form["RoleId"] = "5";
            Assert.Equal("/Users", (await site.Post("/Users/Edit/" + id, form)).Path);
            // Central has no role column checked here, while TM keeps the role; KEYWORD is
            // expected empty after the edit.
            Assert.Equal("Roe|", site.Sql("Central", "SELECT LASTNAME, KEYWORD FROM USER WHERE USERID = " + id));
            Assert.Equal("Roe|5", site.Sql("TM", "SELECT LASTNAME, ROLEID FROM USER WHERE USERID = " + id));

            // A blank role must be refused with a validation message rather than saved.
            form["RoleId"] = "";
            Assert.Contains("The RoleId field is required.", (await site.Post("/Users/Edit/" + id, form)).Body);

            Assert.Contains("Roe", await site.Get("/Users/Details/" + id));
            await site.Post("/Users/Delete/" + id, Site.Form());
            Assert.Equal("0", site.Sql("Central", "SELECT COUNT(*) FROM USER WHERE USERID = " + id));
        }

        [Fact]
        public async Task AddBusinessUnitAddsWhenUntickedAndRemovesWhenTicked()
        {
            await site.Post("/BusinessUnits/Create", Site.Form("DESCRIPTION", "South"));
            string unit = site.Sql("Central", "SELECT BUSINESSID FROM BUSINESS WHERE DESCRIPTION = 'South'");
            Assert.Contains($"onchange=\"addBusinessUnit(this, {unit})\"", await site.Get("/Users/Edit/1"));
            // Selected is the checkbox state before the click: false means it was unticked, so the
            // call adds the link, and true removes it.
            await site.Post($"/Users/AddBusinessUnit?UserId=1&BusinessId={unit}&Selected=false", Site.Form());
            // Once linked, the edit page renders that unit's checkbox as checked and the user list
            // names the unit.
            Assert.Contains("checked onchange=\"addBusinessUnit(this, " + unit + ")\"", await site.Get("/Users/Edit/1"));
            Assert.Contains("Business units: South;", await site.Get("/Users"));
            await site.Post($"/Users/AddBusinessUnit?UserId=1&BusinessId={unit}&Selected=true", Site.Form());
            Assert.Equal("0", site.Sql("Central", $"SELECT COUNT(*) FROM BUSINESS_USER WHERE BUSINESSID = {unit}"));
        }

        [Fact]
        public async Task BusinessUnitsAndBusinessUsersAreCreatedEditedAndDeleted()
        {
            // Creating a unit redirects to the unit list.
            Assert.Equal("/BusinessUnits", (await site.Post("/BusinessUnits/Create", Site.Form("DESCRIPTION", "East"))).Path);
            string unit = site.Sql("Central", "SELECT BUSINESSID FROM BUSINESS WHERE DESCRIPTION = 'East'");
            await site.Post("/BusinessUnits/Edit/" + unit, Site.Form("BUSINESSID", unit, "DESCRIPTION", "East coast"));
            Assert.Contains("East coast", await site.Get("/BusinessUnits/Details/" + unit));

            // User 1 is expected to appear by the name admin next to the unit's new description.
            var (path, list) = await site.Post("/BusinessUsers/Create", Site.Form("BUSINESSID", unit, "USERID", "1"));
            Assert.Equal("/BusinessUsers", path);
            Assert.Contains("East coast: admin", list);
            string id = site.Sql("Central", $"SELECT BUSINESSUSERID FROM BUSINESS_USER WHERE BUSINESSID = {unit}");
            var form = Site.FormOf(await site.Get("/BusinessUsers/Edit/" + id));
            // Clearing the unit choice must fail validation while the unit dropdown is refilled
            // with the edited description.
            form["BUSINESSID"] = "";
            var (_, page) = await site.Post("/BusinessUsers/Edit/" + id, form);
            Assert.Contains("The BUSINESSID field is required.", page);
            Assert.Contains(">East coast</option>", page);
            // The link to user 1 is deleted first, so the unit has no business user rows when it
            // is deleted.
            await site.Post("/BusinessUsers/Delete/" + id, Site.Form());
            Assert.Equal("0", site.Sql("Central", $"SELECT COUNT(*) FROM BUSINESS_USER WHERE BUSINESSUSERID = {id}"));

            await site.Post("/BusinessUnits/Delete/" + unit, Site.Form());
            Assert.Equal("0", site.Sql("Central", $"SELECT COUNT(*) FROM BUSINESS WHERE BUSINESSID = {unit}"));
        }
    }
}
