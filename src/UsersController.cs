/*
 * Manages user accounts kept in two stores: the central database through CentralEntities, and a
 * copy in TMEntities that also holds the role. Create and Edit write the central USER first, then
 * copy name, email and role into the TMEntities USER with the same USERID. Each store gets its own
 * SaveChanges, so if the second save fails the first stays saved. The User view model carries form
 * data in both directions. AddBusinessUnit adds or removes a single user-business link, and the
 * Edit page lists the businesses to choose from.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using TMapi.Models.Central;
using TelsaVex.Models.ViewModels;

namespace TelsaVex.Controllers
{
    public class UsersController : Controller
    {
        /// <summary>
        /// Central context shared by every action of this instance and disposed in Dispose;
        /// TMEntities contexts are instead made inside each action that needs one.
        /// </summary>
        CentralEntities context = new CentralEntities();

        //
        // GET: /Users/

        public ViewResult Index()
        {
            // Eager-loads each user's BUSINESS_USER links for the list view.
            return View(context.USERs.Include("BUSINESS_USER").ToList());
        }

        //
        // GET: /Users/Details/5

        public ViewResult Details(int id)
        {
            USER user = context.USERs.Single(x => x.USERID == id);
            return View(user);
        }
        
        //
        // GET: /Users/Create

        public ActionResult Create()
        {
            // Blank view model, so the form binds to User rather than to the entity.
            return View(new User());
        } 

        //
        // POST: /Users/Create
        [HttpPost]
        public ActionResult Create(User user)
        {
            var tme = new TMapi.Models.TMEntities();

            if (ModelState.IsValid)
            {
                var cuser = new USER
                {
                    USERNAME = user.UserName,
                    FIRSTNAME = user.FirstName,
                    LASTNAME = user.LastName,
                    EMAIL = user.Email,
                    ACTIVE = user.Active,
                    KEYWORD = user.KEYWORD
                };

                context.USERs.Add(cuser);
                // Saved before the second record is built, so that record takes cuser.USERID as it
                // stands after this save; both stores then share the id.
                context.SaveChanges();

                var u = new TMapi.Models.USER
                {
                    USERID = cuser.USERID,
                    USERNAME = user.UserName,
                    FIRSTNAME = user.FirstName,
                    LASTNAME = user.LastName,
                    EMAIL = user.Email,
                    ROLEID = user.RoleId
                };
                tme.USERs.Add(u);
                tme.SaveChanges();
                tme.Dispose();
                // Goes to Edit rather than Index, the page where businesses can be assigned to the
                // new user.
                return RedirectToAction("Edit", new { id = cuser.USERID });
            }

            return View(user);
        }

        //
        // GET: /Users/Edit/5

        public ActionResult Edit(int id)
        {
            // Businesses sorted by DESCRIPTION for the picker; the user is then loaded together
            // with its BUSINESS_USER links before the view model is built.
            ViewBag.PossibleBusinesses = context.BUSINESSes.OrderBy(i => i.DESCRIPTION);
            var user = context.USERs.Include("BUSINESS_USER").Single(x => x.USERID == id);
            return View(new User(user)); 
        }

        //
        // POST: /Users/Edit/5

        [HttpPost]
        public ActionResult Edit(User user)
        {
            // A null KEYWORD becomes an empty string, so the central KEYWORD is stored as ""
            // rather than null.
            if (user.KEYWORD == null)
            {
                user.KEYWORD = "";
            }

            if (ModelState.IsValid)
            {
                // Matched by the posted UserId; a missing central user returns 404, and nothing is
                // written to either store.
                var cuser = context.USERs.SingleOrDefault(i => i.USERID == user.UserId);
                if (cuser == null)
                {
                    return HttpNotFound();
                }
                cuser.USERNAME = user.UserName;
                cuser.FIRSTNAME = user.FirstName;
                cuser.LASTNAME = user.LastName;
                cuser.EMAIL = user.Email;                   
                cuser.ACTIVE = user.Active;
                cuser.KEYWORD = user.KEYWORD;

                context.SaveChanges();

                // If no TMEntities user has this id, the copy step is skipped and the SaveChanges
                // below has nothing to write.
                var tme = new TMapi.Models.TMEntities();
                var u = tme.USERs.SingleOrDefault(i => i.USERID == user.UserId);
                if (u != null)
                {
                    u.USERNAME = user.UserName;
                    u.FIRSTNAME = user.FirstName;
                    u.LASTNAME = user.LastName;
                    u.EMAIL = user.Email;
                    u.ROLEID = user.RoleId;
                }
                tme.SaveChanges();
                tme.Dispose();
                return RedirectToAction("Index");
            }

            return View(user);
        }

        //
        // GET: /Users/Delete/5
 
        public ActionResult Delete(int id)
        {
            USER user = context.USERs.Single(x => x.USERID == id);
            return View(user);
        }

        //
        // POST: /Users/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            // Only the central user is removed here; the TMEntities copy is left unchanged.
            USER user = context.USERs.Single(x => x.USERID == id);
            context.USERs.Remove(user);
            context.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                context.Dispose();
            }
            base.Dispose(disposing);
        }

        //Add or Remove a business
        public ActionResult AddBusinessUnit(int UserId, int BusinessId, Boolean Selected)
        {
            // Selected true removes the matching link if one exists, and false adds a new link;
            // either change is saved at once.
            if (Selected)
            {
                //Delete BusinessUnit
                BUSINESS_USER bu = context.BUSINESS_USERs.SingleOrDefault(i => (i.USERID == UserId) && (i.BUSINESSID == BusinessId));
                if (bu != null)
                {
                    context.BUSINESS_USERs.Remove(bu);
                }
            }
            else
            {
                //Add BusinessUnit
                BUSINESS_USER bu = new BUSINESS_USER() { USERID = UserId, BUSINESSID = BusinessId };
                context.BUSINESS_USERs.Add(bu);
            }
            context.SaveChanges();
            // Empty body; the caller learns only whether the request succeeded.
            return Content(""); 
        }
    }
}
