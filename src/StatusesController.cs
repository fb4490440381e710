/*
 * Serves list, detail, create, edit and delete pages for STATUS records through one TMEntities
 * context, which lives as long as the controller and is released in Dispose. GET actions load a
 * record, or the queue list the form needs. POST actions write through the same context and
 * redirect to Index on success, or show the form again with the queue list when validation fails.
 * Lookups by id use Single, so an id with no match, or with more than one, throws instead of
 * giving a not-found result.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class StatusesController : Controller
    {
        /// <summary>
        /// Created with the controller instance, shared by every action it runs, and disposed in
        /// Dispose.
        /// </summary>
        TMEntities context = new TMEntities();

        //
        // GET: /Statuses/

        public ViewResult Index()
        {
            // Include eager-loads each status's QUEUE so the view can show it without further
            // queries; rows come back sorted by ORDERBY.
            return View(context.STATUS.Include("QUEUE").OrderBy(i => i.ORDERBY).ToList());
        }

        //
        // GET: /Statuses/Details/5

        public ViewResult Details(int id)
        {
            STATUS status = context.STATUS.Single(x => x.STATUSID == id);
            return View(status);
        }

        //
        // GET: /Statuses/Create

        public ActionResult Create()
        {
            // Queue choices for the form; a failed POST sets them again because ViewBag does not
            // carry over between requests.
            ViewBag.PossibleQUEUEs = context.QUEUEs;
            return View();
        } 

        //
        // POST: /Statuses/Create

        [HttpPost]
        public ActionResult Create(STATUS status)
        {
            if (ModelState.IsValid)
            {
                context.STATUS.Add(status);
                context.SaveChanges();
                return RedirectToAction("Index");
            }

            ViewBag.PossibleQUEUEs = context.QUEUEs;
            return View(status);
        }
        
        //
        // GET: /Statuses/Edit/5
 
        public ActionResult Edit(int id)
        {
            STATUS status = context.STATUS.Single(x => x.STATUSID == id);
            ViewBag.PossibleQUEUEs = context.QUEUEs;
            return View(status);
        }

        //
        // POST: /Statuses/Edit/5

        [HttpPost]
        public ActionResult Edit(STATUS status)
        {
            if (ModelState.IsValid)
            {
                // The posted status is not tracked by this context; attaching it and marking it
                // Modified makes SaveChanges update the row with that STATUSID using every mapped
                // property from the posted values.
                context.STATUS.Attach(status);
                context.Entry(status).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return RedirectToAction("Index");
            }
            ViewBag.PossibleQUEUEs = context.QUEUEs;
            return View(status);
        }

        //
        // GET: /Statuses/Delete/5
 
        public ActionResult Delete(int id)
        {
            STATUS status = context.STATUS.Single(x => x.STATUSID == id);
            return View(status);
        }

        //
        // POST: /Statuses/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            // Reloaded by id so the context tracks the entity that Remove needs.
            STATUS status = context.STATUS.Single(x => x.STATUSID == id);
            context.STATUS.Remove(status);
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
