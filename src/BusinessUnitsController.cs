/*
 * Provides list, detail, create, edit and delete pages for BUSINESS rows in the central database.
 * The actions share one CentralEntities context, which is created with the controller and released
 * in Dispose. GET actions load a row and render a view. POST actions validate the bound model,
 * save it and redirect to Index, or re-render the form with the posted values when validation
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;
using TMapi.Models.Central;
using System.Data.Entity.Infrastructure;

namespace TelsaVex.Controllers
{
    public class BusinessUnitsController : Controller
    {
        private TMapi.Models.Central.CentralEntities context = new CentralEntities();

        //
        // GET: /BusinessUnit/

        public ViewResult Index()
        {
            return View(context.BUSINESSes.ToList());
        }

        //
        // GET: /BusinessUnit/Details/5

        public ViewResult Details(int id)
        {
            // Single throws when no BUSINESS has this id, so an unknown id produces an error
            // rather than an empty view.
            TMapi.Models.Central.BUSINESS business = context.BUSINESSes.Single(x => x.BUSINESSID == id);
            return View(business);
        }

        //
        // GET: /BusinessUnit/Create

        public ActionResult Create()
        {
            
            return View();
        } 

        //
        // POST: /BusinessUnit/Create

        [HttpPost]
        public ActionResult Create(BUSINESS business)
        {
            if (ModelState.IsValid)
            {
                context.BUSINESSes.Add(business);
                context.SaveChanges();
                return RedirectToAction("Index");  
            }

            return View(business);
        }


        //
        // GET: /BusinessUnit/Edit/5

        public ActionResult Edit(int id)
        {
            TMapi.Models.Central.BUSINESS business = context.BUSINESSes.Single(x => x.BUSINESSID == id);
            return View(business);
        }

        //
        // POST: /BusinessUnit/Edit/5

        [HttpPost]
        public ActionResult Edit(TMapi.Models.Central.BUSINESS business)
        {
            if (ModelState.IsValid)
            {
                context.BUSINESSes.Attach(business);
                // Attaching the posted object and marking it Modified makes SaveChanges update
                // every column of the row with that key, without first reading it from the
                // database.
                context.Entry(business).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(business);
        }

        //
        // GET: /BusinessUnit/Delete/5
 
        public ActionResult Delete(int id)
        {
            TMapi.Models.Central.BUSINESS business = context.BUSINESSes.Single(x => x.BUSINESSID == id);
            return View(business);
        }

        //
        // POST: /BusinessUnit/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            // The row is read again by id because only the id is posted, and Remove needs a
            // tracked entity.
            TMapi.Models.Central.BUSINESS business = context.BUSINESSes.Single(x => x.BUSINESSID == id);
            context.BUSINESSes.Remove(business);
            context.SaveChanges();
            return RedirectToAction("Index");
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Frees the shared context's resources along with the controller.
                context.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
