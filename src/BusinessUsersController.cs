/*
 * Provides list, detail, create, edit and delete pages for BUSINESS_USER rows in the central
 * database. The actions share one CentralEntities context that Dispose releases. Create and edit
 * forms receive the BUSINESS and USER sets through ViewBag for choosing related rows, and the POST
 * handlers set them again before re-rendering an invalid form. Valid posts are saved and redirect
 * to Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models.Central;
using TMapi.Models;
using System.Data.Entity.Infrastructure;


namespace TelsaVex.Controllers
{
    public class BusinessUsersController : Controller
    {
        private CentralEntities context = new CentralEntities();

        //
        // GET: /BusinessUser/

        public ViewResult Index()
        {
            // Include loads each row's BUSINESS and ACCOUNT navigation properties in the same
            // query, so the list view can show them after ToList.
            return View(context.BUSINESS_USERs.Include("BUSINESS").Include("ACCOUNT").ToList());
        }

        //
        // GET: /BusinessUser/Details/5

        public ViewResult Details(int id)
        {
            BUSINESS_USER business_user = context.BUSINESS_USERs.Single(x => x.BUSINESSUSERID == id);
            return View(business_user);
        }

        //
        // GET: /BusinessUser/Create

        public ActionResult Create()
        {
            // The sets are assigned as queries, so they run against the database when the view
            // enumerates them, while the context is still open.
            ViewBag.PossibleBUSINESSes = context.BUSINESSes;
            ViewBag.PossibleUSERs = context.USERs;
            return View();
        } 

        //
        // POST: /BusinessUser/Create

        [HttpPost]
        public ActionResult Create(BUSINESS_USER business_user)
        {
            if (ModelState.IsValid)
            {
                context.BUSINESS_USERs.Add(business_user);
                context.SaveChanges();
                return RedirectToAction("Index");  
            }

            // ViewBag starts empty on each request, so without these lines the redisplayed form
            // would lack its choice lists.
            ViewBag.PossibleBUSINESSes = context.BUSINESSes;
            ViewBag.PossibleUSERs = context.USERs;
            return View(business_user);
        }
        
        //
        // GET: /BusinessUser/Edit/5
 
        public ActionResult Edit(int id)
        {
             BUSINESS_USER business_user = context.BUSINESS_USERs.Single(x => x.BUSINESSUSERID == id);
             ViewBag.PossibleBUSINESSes = context.BUSINESSes;
             ViewBag.PossibleUSERs = context.USERs;
             return View(business_user);
        }

        //
        // POST: /BusinessUser/Edit/5

        [HttpPost]
        public ActionResult Edit(BUSINESS_USER business_user)
        {
            if (ModelState.IsValid)
            {
                context.BUSINESS_USERs.Attach(business_user);
                // Marking the attached entity Modified makes SaveChanges write all its columns by
                // key without reading the row first.
                context.Entry(business_user).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return RedirectToAction("Index");
            }
            ViewBag.PossibleBUSINESSes = context.BUSINESSes;
            ViewBag.PossibleUSERs = context.USERs;
            return View(business_user);
        }

        //
        // GET: /BusinessUser/Delete/5
 
        public ActionResult Delete(int id)
        {
            BUSINESS_USER business_user = context.BUSINESS_USERs.Single(x => x.BUSINESSUSERID == id);
            return View(business_user);
        }

        //
        // POST: /BusinessUser/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            // Only the id is posted, so the row is loaded and tracked before Remove; Single throws
            // if the row no longer exists.
            BUSINESS_USER business_user = context.BUSINESS_USERs.Single(x => x.BUSINESSUSERID == id);
            context.BUSINESS_USERs.Remove(business_user);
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
    }
}
