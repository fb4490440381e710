/*
 * Handles create, read, update and delete for EQPCLAS rows through one TMEntities context held by
 * the controller. Details and both Delete actions find a row by CLASSID, but the Edit GET finds it
 * by the CLASS text and CLTYPE pair. Create and Edit posts save only when model validation passes;
 * otherwise they show the form again with the posted object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class ClassController : Controller
    {
        /// <summary>
        /// A context is created with each controller instance, so every query and save in one
        /// request goes through it until Dispose releases it.
        /// </summary>
        private TMEntities db = new TMEntities();

        //
        // GET: /Class/

        public ActionResult Index()
        {
            return View();
        }

        //
        // GET: /Class/Details/5

        public ActionResult Details(int id = 0)
        {
            // A missing id binds as 0. SingleOrDefault gives null when no row matches, which
            // becomes a 404, and throws if two rows share the CLASSID.
            EQPCLA eqpcla = db.EQPCLAS.SingleOrDefault(e => e.CLASSID == id);
            if (eqpcla == null)
            {
                return HttpNotFound();
            }
            return View(eqpcla);
        }

        //
        // GET: /Class/Create

        public ActionResult Create()
        {
            return View();
        } 

        //
        // POST: /Class/Create

        [HttpPost]
        public ActionResult Create(EQPCLA eqpcla)
        {
            if (ModelState.IsValid)
            {
                db.EQPCLAS.Add(eqpcla);
                db.SaveChanges();
                return RedirectToAction("Index");
            }

            return View(eqpcla);
        }
        
        //
        // GET: /Class/Edit/5
 
        public ActionResult Edit(int type,string id= null )
        {
            // Unlike Details, the key here is the CLASS and CLTYPE pair, so that pair is expected
            // to match at most one row; a second match makes SingleOrDefault throw.
            EQPCLA eqpcla = db.EQPCLAS.SingleOrDefault(e => e.CLASS == id && e.CLTYPE == type);
            if (eqpcla == null)
            {
                return HttpNotFound();
            }
            return View(eqpcla);
        }

        //
        // POST: /Class/Edit/5

        [HttpPost]
        public ActionResult Edit(EQPCLA eqpcla)
        {
            if (ModelState.IsValid)
            {
                // Attaching the posted object and marking it Modified makes SaveChanges write
                // every mapped column from the bound values, without reading the row first.
                db.EQPCLAS.Attach(eqpcla);
                db.Entry(eqpcla).State = System.Data.Entity.EntityState.Modified; //this is done to have the new value from the screen   
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(eqpcla);
        }

        //
        // GET: /Class/Delete/5
 
        public ActionResult Delete(int id = 0)
        {
            EQPCLA eqpcla = db.EQPCLAS.SingleOrDefault(e => e.CLASSID == id);
            if (eqpcla == null)
            {
                return HttpNotFound();
            }
            return View(eqpcla);
        }

        //
        // POST: /Class/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            // Single throws when the id has no row, so a second delete post for the same id raises
            // an exception instead of returning 404.
            EQPCLA eqpcla = db.EQPCLAS.Single(e => e.CLASSID == id);
            db.EQPCLAS.Remove(eqpcla);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
