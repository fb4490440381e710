/*
 * Serves MVC pages to list, view, create, edit and delete EQPCLAS records through one TMEntities
 * context held by the controller instance and released in Dispose. GET actions load records and
 * pass them to views; the detail and edit pages also load each record's EQUIPMENTFIELDs with their
 * FIELDGROUP and FIELDTYPE. POST actions write changes and then redirect. Create and Edit fill
 * ViewBag.PossibleTypes with EQPTYPEs sorted by TYDESC, and refill it when validation fails so the
 * redisplayed form still has its type list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Runtime.Remoting.Contexts;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class ClassDefinitionsController : BaseController
    {
        /// <summary>
        /// Shared by every action on this controller instance and disposed in Dispose below.
        /// </summary>
        TMEntities context = new TMEntities();

        public ViewResult Index()
        {
            // Sorted by CLSTFG, then CLTYPE, then CLASS; ToList runs the query before the view
            // renders.
            var result = context.EQPCLAS.Include("EQPTYPE")
                .OrderBy(i => i.CLSTFG).ThenBy(i => i.CLTYPE).ThenBy(i => i.CLASS);
            return View(result.ToList());
        }

        public ViewResult Details(int id)
        {
            // Single throws when no record, or more than one record, has this id.
            EQPCLA classDefinition = context.EQPCLAS.Include("EQUIPMENTFIELDs")
                .Include(x => x.EQUIPMENTFIELDs.Select(i => i.FIELDGROUP))
                .Include(x => x.EQUIPMENTFIELDs.Select(i => i.FIELDTYPE))
                .Single(x => x.CLASSID == id);
            return View(classDefinition);
        }

        public ActionResult Create()
        {
            ViewBag.PossibleTypes = context.EQPTYPEs.OrderBy(i => i.TYDESC);
            return View();
        }

        [HttpPost]
        public ActionResult Create(EQPCLA classDefinition)
        {
            if (ModelState.IsValid)
            {
                // Looks up the chosen type so that CLTYPE can copy its TYPE value.
                EQPTYPE tmType = context.EQPTYPEs.SingleOrDefault(i => i.TYPEID == classDefinition.TYPEID);
                // Columns not bound from the form are set to empty strings or zero before the
                // insert.
                classDefinition.CLSTFG = "";
                classDefinition.CLTYPE = tmType.TYPE;
                classDefinition.CLTYCD = "";
                classDefinition.CLDES2 = "";
                classDefinition.CLUSER = "";
                classDefinition.CLDSTP = 0;
                classDefinition.CLTSTP = 0;
                classDefinition.CLCRTD = 0;
                classDefinition.CLCRTT = 0;
                context.EQPCLAS.Add(classDefinition);
                context.SaveChanges();
                // Redirects to the edit page using the CLASSID the entity holds after SaveChanges.
                return RedirectToAction("Edit", new { id = classDefinition.CLASSID });
            }
            ViewBag.PossibleTypes = context.EQPTYPEs.OrderBy(i => i.TYDESC);
            return View(classDefinition);
        }

        public ActionResult Edit(int id)
        {
            ViewBag.PossibleTypes = context.EQPTYPEs.OrderBy(i => i.TYDESC);

            EQPCLA classDefinition = context.EQPCLAS.Include("EQUIPMENTFIELDs")
                .Include(x => x.EQUIPMENTFIELDs.Select(i => i.FIELDGROUP))
                .Include(x => x.EQUIPMENTFIELDs.Select(i => i.FIELDTYPE))
                .Single(x => x.CLASSID == id);
            return View(classDefinition);
        }

        [HttpPost]
        public ActionResult Edit(EQPCLA classDefinition)
        {
            if (ModelState.IsValid)
            {
                // Attaching the entity and marking it Modified makes SaveChanges update every
                // mapped column from the posted values without reloading the row first.
                context.EQPCLAS.Attach(classDefinition);
                context.Entry(classDefinition).State = EntityState.Modified;

                context.SaveChanges();

                return RedirectToAction("/");
            }
            ViewBag.PossibleTypes = context.EQPTYPEs.OrderBy(i => i.TYDESC);
            return View(classDefinition);
        }

        public ActionResult Delete(int id)
        {
            EQPCLA classDefinition = context.EQPCLAS.Single(x => x.CLASSID == id);

            return View(classDefinition);
        }

        /// <summary>
        /// ActionName lets this POST share the Delete URL while its C# name keeps it distinct from
        /// the GET Delete(int).
        /// </summary>
        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            // The row is loaded first because Remove works on an entity the context tracks.
            EQPCLA classDefinition = context.EQPCLAS.Single(x => x.CLASSID == id);
            context.EQPCLAS.Remove(classDefinition);
            context.SaveChanges();
            return RedirectToAction("/");
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on explicit disposal, not during finalization.
            if (disposing)
            {
                context.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
