/*
 * Takes roles with their permissions and queues, and statuses, through create, edit, details and
 * delete, reading the TM tables after each post.
 */
using System.Threading.Tasks;
using Xunit;

namespace TelsaVex.Tests
{
    [Collection("site")]
    public class RoleTests
    {
        readonly Site site;
        public RoleTests(Site site) { this.site = site; }

        [Fact]
        public async Task ARoleGetsItsPermissionAndQueuesThenLosesThemThenIsDeleted()
        {
            // The create page offers a tick box for queue 3.
            Assert.Contains("name=\"qu_3\"", await site.Get("/Roles/Create"));
            // As the tick boxes post: "true,false" when ticked, "false" when not.
            var (path, list) = await site.Post("/Roles/Create", Site.Form("DESCRIPTION", "Dispatcher", "p_1", "true,false", "p_2", "false",
                "qv_1", "true,false", "qu_1", "true,false", "qv_2", "true,false", "qu_2", "false", "qv_3", "false", "qu_3", "false"));
            Assert.Equal("/Roles", path);
            string id = site.Sql("TM", "SELECT ROLEID FROM ROLE WHERE DESCRIPTION = 'Dispatcher'");
            Assert.Equal("1", site.Sql("TM", "SELECT PERMISSIONID FROM PERMISSION_ROLE WHERE ROLEID = " + id));
            Assert.Equal("1|N\n2|Y", site.Sql("TM", $"SELECT QUEUEID, READONLY FROM ROLE_QUEUE WHERE ROLEID = {id} ORDER BY QUEUEID"));
            // The list names the queues, marking the read-only ones, and then the permissions.
            Assert.Matches(@"Queues: New;\s+Review \(read only\);\s+Permissions: Edit classes;", list);

            string edit = await site.Get("/Roles/Edit/" + id);
            Assert.Contains("id=\"p_1\" name=\"p_1\" type=\"checkbox\" value=\"true\"", edit);
            Assert.Contains("checked=\"checked\" id=\"qu_1\"", edit);
            // Unticking p_1 removes the permission row, and unticking qu_1 makes queue 1 read
            // only.
            await site.Post("/Roles/Edit/" + id, Site.Form("ROLEID", id, "DESCRIPTION", "Dispatch", "p_1", "false",
                "qv_1", "true,false", "qu_1", "false", "qv_2", "true,false", "qu_2", "false"));
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM PERMISSION_ROLE WHERE ROLEID = " + id));
            Assert.Equal("1|Y\n2|Y", site.Sql("TM", $"SELECT QUEUEID, READONLY FROM ROLE_QUEUE WHERE ROLEID = {id} ORDER BY QUEUEID"));
            Assert.Contains("Dispatch", await site.Get("/Roles/Details/" + id));

            // Deleting lands on the role list and removes the role row.
            Assert.Equal("/Roles", (await site.Post("/Roles/Delete/" + id, Site.Form())).Path);
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM ROLE WHERE ROLEID = " + id));
        }

        [Fact]
        public async Task StatusesAreCreatedEditedAndDeleted()
        {
            var (path, list) = await site.Post("/Statuses/Create", Site.Form("DESCRIPTION", "Waiting", "ORDERBY", "1", "QUEUEID", "2"));
            Assert.Equal("/Statuses", path);
            // The list shows queue 2 as "Review".
            Assert.Contains("Queue: Review", list);
            string id = site.Sql("TM", "SELECT STATUSID FROM STATUS WHERE DESCRIPTION = 'Waiting'");
            var form = Site.FormOf(await site.Get("/Statuses/Edit/" + id));
            form["QUEUEID"] = "3";
            await site.Post("/Statuses/Edit/" + id, form);
            Assert.Equal("Waiting|3", site.Sql("TM", "SELECT DESCRIPTION, QUEUEID FROM STATUS WHERE STATUSID = " + id));

            form["ORDERBY"] = "";
            var (_, page) = await site.Post("/Statuses/Edit/" + id, form);
            // An empty ORDERBY fails as required, and the page comes back with its queue list
            // filled.
            Assert.Contains("The ORDERBY field is required.", page);
            Assert.Contains(">Closed</option>", page);

            await site.Post("/Statuses/Delete/" + id, Site.Form());
            Assert.Equal("0", site.Sql("TM", "SELECT COUNT(*) FROM STATUS WHERE STATUSID = " + id));
        }
    }
}
