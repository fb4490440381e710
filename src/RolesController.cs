/*
 * Manages roles and their links to permissions and queues through one Entity Framework context
 * held by the controller instance. The GET actions load roles and fill ViewBag with the permission
 * list and the active queues for the forms. POST Create and Edit save the role, then walk the
 * posted form keys and add or remove PERMISSION_ROLE and ROLE_QUEUE rows to match the checkbox
 * values, then save again. The context is shared by every action and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class RolesController : Controller
    {
        /// <summary>
        /// Shared by all actions of this controller instance and disposed with it.
        /// </summary>
        private TMEntities context = new TMEntities();

        public ViewResult Index()
        {
            // Include eager-loads both link collections with each role, so the list view can read
            // them without extra queries.
            return View(context.ROLEs.Include(r => r.ROLE_QUEUE).Include(r => r.PERMISSION_ROLE).ToList());
        }

        public ViewResult Details(int id)
        {
            // Single throws when no role, or more than one role, has this id.
            ROLE role = context.ROLEs.Single(x => x.ROLEID == id);
            return View(role);
        }

        public ActionResult Create()
        {
            // These are deferred queries that run when the view enumerates them; only queues whose
            // ACTIVE is "Y" are offered.
            ViewBag.PossiblePermissions = context.PERMISSIONs.Include(i => i.PERMISSION_ROLE).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleQueues = context.QUEUEs.Where(i => i.ACTIVE == "Y").OrderBy(i => i.QUEUEID);

            return View();
        }

        [HttpPost]
        public ActionResult Create(ROLE role, FormCollection form)
        {
            // An invalid model skips all saving and falls through to redisplay the form.
            if (ModelState.IsValid)
            {
                context.ROLEs.Add(role);
                // Saved before the loop so the role row exists and role.ROLEID holds its stored
                // key before link rows reference it.
                context.SaveChanges();

                // Keys "p_<permissionId>" are permission checkboxes, and "qv_<queueId>" are queue
                // checkboxes paired with a "qu_<queueId>" access field. Contains("true") treats a
                // value such as "true,false" as checked and "false" as unchecked.
                for (int i = 0; i < form.Count; i++)
                {
                    if (form.Keys[i].StartsWith("p_"))
                    {
                        // The id is the key without its prefix, so "p_12" gives 12; int.Parse
                        // throws if the rest is not an integer.
                        int permissionId = int.Parse(form.Keys[i].Replace("p_", ""));

                        // Null when this role and permission are not linked yet; SingleOrDefault
                        // throws if the pair occurs twice.
                        PERMISSION_ROLE pr = context.PERMISSION_ROLE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.PERMISSIONID == permissionId);

                        // A link is added only when checked and absent and removed only when
                        // unchecked and present; any other case leaves it unchanged.
                        if (form[i].Contains("true") && pr == null)
                        {
                            context.PERMISSION_ROLE.Add(new PERMISSION_ROLE() { PERMISSIONID = permissionId, ROLEID = role.ROLEID });
                        }
                        else if (!form[i].Contains("true") && pr != null)
                        {
                            context.PERMISSION_ROLE.Remove(pr);
                        }
                    }

                    if (form.Keys[i].StartsWith("qv_"))
                    {
                        int queueId = int.Parse(form.Keys[i].Replace("qv_", ""));

                        ROLE_QUEUE rq = context.ROLE_QUEUE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.QUEUEID == queueId);
                        string ro = form["qu_" + queueId.ToString().Trim()];

                        if (form[i].Contains("true") && rq == null)
                        {
                            // The flag is inverted: a qu_ value of "true,false" stores READONLY
                            // "N", and an unchecked qu_ stores "Y".
                            context.ROLE_QUEUE.Add(new ROLE_QUEUE() { ROLEID = role.ROLEID, QUEUEID = queueId, READONLY = ro.Contains("true") ? "N" : "Y" });
                        }
                        else if (!form[i].Contains("true") && rq != null)
                        {
                            context.ROLE_QUEUE.Remove(rq);
                        }
                        else
                        {
                            // Checked and already linked: only the READONLY flag of the existing
                            // link is updated.
                            if (form[i].Contains("true") && rq != null)
                            {
                                context.ROLE_QUEUE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.QUEUEID == queueId).READONLY = ro.Contains("true") ? "N" : "Y";
                            }
                        }
                    }
                }


                // One SaveChanges commits every link add, removal and flag change.
                context.SaveChanges();

                return RedirectToAction("Index");
            }

            // ViewBag does not survive from the GET request, so the lists are rebuilt before
            // redisplaying the posted role.
            ViewBag.PossiblePermissions = context.PERMISSIONs.Include(i => i.PERMISSION_ROLE).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleQueues = context.QUEUEs.Where(i => i.ACTIVE == "Y").OrderBy(i => i.QUEUEID);

            return View(role);
        }

        public ActionResult Edit(int id)
        {
            ROLE role = context.ROLEs.Include(i => i.ROLE_QUEUE).Single(x => x.ROLEID == id);
            ViewBag.PossiblePermissions = context.PERMISSIONs.Include(i => i.PERMISSION_ROLE).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleQueues = context.QUEUEs.Where(i => i.ACTIVE == "Y").OrderBy(i => i.QUEUEID);

            return View(role);
        }

        [HttpPost]
        public ActionResult Edit(ROLE role, FormCollection form)
        {
            if (ModelState.IsValid)
            {
                // Attaching and marking Modified makes SaveChanges update all of the role's
                // columns without loading it first, so the posted role must carry its existing
                // ROLEID.
                context.ROLEs.Attach(role);
                context.Entry(role).State = System.Data.Entity.EntityState.Modified;

                // Same link sync as Create; no save is needed first because ROLEID comes from the
                // post.
                for (int i = 0; i < form.Count; i++)
                {
                    if (form.Keys[i].StartsWith("p_"))
                    {
                        int permissionId = int.Parse(form.Keys[i].Replace("p_", ""));

                        PERMISSION_ROLE pr = context.PERMISSION_ROLE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.PERMISSIONID == permissionId);

                        if (form[i].Contains("true") && pr == null)
                        {
                            context.PERMISSION_ROLE.Add(new PERMISSION_ROLE() { PERMISSIONID = permissionId, ROLEID = role.ROLEID });
                        }
                        else if (!form[i].Contains("true") && pr != null)
                        {
                            context.PERMISSION_ROLE.Remove(pr);
                        }
                    }

                    if (form.Keys[i].StartsWith("qv_"))
                    {
                        int queueId = int.Parse(form.Keys[i].Replace("qv_", ""));

                        ROLE_QUEUE rq = context.ROLE_QUEUE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.QUEUEID == queueId);
                        string ro = form["qu_" + queueId.ToString().Trim()];

                        if (form[i].Contains("true") && rq == null)
                        {
                            context.ROLE_QUEUE.Add(new ROLE_QUEUE() { ROLEID = role.ROLEID, QUEUEID = queueId, READONLY = ro.Contains("true") ? "N" : "Y" });
                        }
                        else if (!form[i].Contains("true") && rq != null)
                        {
                            context.ROLE_QUEUE.Remove(rq);
                        }
                        else
                        {
                            if (form[i].Contains("true") && rq != null)
                            {
                                context.ROLE_QUEUE.SingleOrDefault(x => x.ROLEID == role.ROLEID && x.QUEUEID == queueId).READONLY = ro.Contains("true") ? "N" : "Y";
                            }
                        }
                    }
                }

                // The role update and all link changes are written together here.
                context.SaveChanges();

                return RedirectToAction("Index");
            }
            ViewBag.PossiblePermissions = context.PERMISSIONs.Include(i => i.PERMISSION_ROLE).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleQueues = context.QUEUEs.Where(i => i.ACTIVE == "Y").OrderBy(i => i.QUEUEID);

            return View(role);
        }

        public ActionResult Delete(int id)
        {
            ROLE role = context.ROLEs.Single(x => x.ROLEID == id);
            return View(role);
        }

        /// <summary>
        /// ActionName routes this POST to "Delete"; it needs another C# name because its signature
        /// matches the GET Delete.
        /// </summary>
        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            ROLE role = context.ROLEs.Single(x => x.ROLEID == id);
            context.ROLEs.Remove(role);
            context.SaveChanges();

            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            // The context is released only when called for managed disposal.
            if (disposing)
            {
                context.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
