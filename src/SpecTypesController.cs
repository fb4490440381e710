/*
 * Serves MVC pages that list, create, edit and delete SPECTYPE records belonging to one equipment
 * class, plus POST and JSON actions that save, fetch, reorder and delete individual SPEC rows
 * under a spec type. Every action works through the one TMEntities context held by the controller,
 * which Dispose releases. Class scoping runs through EQUIPMENTFIELD.CLASSID: lists, dropdown
 * sources and redirect targets filter on it. The class id travels between actions as the route id
 * or a classId parameter, so redirects land back on the same class's index.
 */
namespace TelsaVex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using TMapi.Models;
    using System.Data.Entity.Validation;

    public class SpecTypesController : Controller
    {
        // Context variable for entity framework
        TMEntities context = new TMEntities();

        //
        // GET: /SpecTypes/
        public ViewResult Index(int id)
        {
            ViewBag.ClassId = id;
            // Eager-loads the field, child specs and SPECTYPE1 navigations alongside each row, and
            // keeps only spec types whose equipment field belongs to class id.
            return View(context.SPECTYPEs.Include("EQUIPMENTFIELD").Include("SPECs").Include("SPECTYPE1").Where(i => i.EQUIPMENTFIELD.CLASSID == id).ToList());
        }

        //
        // GET: /SpecTypes/Details/5
        public ViewResult Details(int id)
        {

            // Single throws when no row, or more than one row, matches, so an unknown id ends the
            // request with an exception instead of an empty view.
            SPECTYPE spectype = context.SPECTYPEs.Single(x => x.SPECTYPEID == id);
            return View(spectype);
        }

        //
        // GET: /SpecTypes/Create
        public ActionResult Create(int id)
        {
            // Here id is the equipment class id, not a spec type id; the dropdown sources are
            // stored as queries and run only when the view enumerates them.
            ViewBag.PossibleEQUIPMENTFIELDs = context.EQUIPMENTFIELDs.Where(i => i.CLASSID == id).OrderBy(i => i.FIELDNAME);
            ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == id).OrderBy(i => i.DESCRIPTION); 

            return View();
        }

        //
        // POST: /SpecTypes/Create
        [HttpPost]
        public ActionResult Create(int id, SPECTYPE spectype)
        {
            if (ModelState.IsValid)
            {
                context.SPECTYPEs.Add(spectype);
                context.SaveChanges();

                // SPECTYPEID is read after SaveChanges, so the redirect opens the saved record in
                // Edit and keeps the class id for later navigation.
                return RedirectToAction("Edit", new { id = spectype.SPECTYPEID, classId = id });
            }
            else
            {
                // ViewBag does not survive between requests, so an invalid post rebuilds the same
                // dropdown sources the GET action built.
                ViewBag.PossibleEQUIPMENTFIELDs = context.EQUIPMENTFIELDs.Where(i => i.CLASSID == id).OrderBy(i => i.FIELDNAME);
                ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == id).OrderBy(i => i.DESCRIPTION); 
            
        
                return View(spectype);
            }
        }
        
        //
        // GET: /SpecTypes/Edit/5

        public ActionResult Edit(int id, int classId)
        {
            SPECTYPE spectype = context.SPECTYPEs
            .Include(i => i.EQUIPMENTFIELD)
            .Include(i => i.SPECs.Select(s => s.SPEC2))
            .Single(x => x.SPECTYPEID == id);
            // The class filter comes from the loaded record's field, not from the classId
            // parameter; classId is only handed to the view.
            ViewBag.PossibleEQUIPMENTFIELDs = context.EQUIPMENTFIELDs.Where(i => i.CLASSID == spectype.EQUIPMENTFIELD.CLASSID).OrderBy(i => i.FIELDNAME);
            ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == spectype.EQUIPMENTFIELD.CLASSID).OrderBy(i => i.DESCRIPTION);
            ViewBag.ClassId = classId;

            // Spec choices are offered only when this type has a parent type, and they are that
            // parent type's specs.
            if (spectype.PARENTSPECTYPEID.HasValue)
            {
                ViewBag.PossibleSPECs = context.SPECs.Where(i => i.SPECTYPEID == spectype.PARENTSPECTYPEID).OrderBy(i => i.DESCRIPTION);
            }
            return View(spectype);
        }

        //
        // POST: /SpecTypes/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, int classId, SPECTYPE spectype)
        {

            if (ModelState.IsValid)
            {
                // Attach followed by Modified updates the row from the posted values without
                // loading it first.
                context.SPECTYPEs.Attach(spectype);
                context.Entry(spectype).State = System.Data.Entity.EntityState.Modified;


                context.SaveChanges();

                return RedirectToAction("Index", new { id = classId });
            }
            else
            {
                ViewBag.PossibleEQUIPMENTFIELDs = context.EQUIPMENTFIELDs.Where(i => i.CLASSID == classId).OrderBy(i => i.FIELDNAME);
                ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == classId).OrderBy(i => i.DESCRIPTION);
                ViewBag.ClassId = classId;


                return View(spectype);
            }
        }

        //
        // GET: /SpecTypes/Delete/5

        public ActionResult Delete(int id)
        {
            SPECTYPE spectype = context.SPECTYPEs.Single(x => x.SPECTYPEID == id);
            return View(spectype);
        }

        //
        // POST: /SpecTypes/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            SPECTYPE spectype = context.SPECTYPEs.Single(x => x.SPECTYPEID == id);
            // The class id is read before Remove so the redirect can still return to that class's
            // list once the row is gone.
            int classId = spectype.EQUIPMENTFIELD.CLASSID;
            context.SPECTYPEs.Remove(spectype);
            context.SaveChanges();
            return RedirectToAction("Index", new { id = classId });
        }

        [HttpPost]
        public ActionResult DeleteSpec(int id)
        {
            // SPEC1 and EQUIPMENT_SPEC are included so the in-use check below can count them.
            SPEC spec = context.SPECs.Include(x => x.SPEC1).Include(x => x.EQUIPMENT_SPEC).SingleOrDefault(x => x.SPECID == id);

            // Deletion happens only when no equipment link and no SPEC1 entry refers to the spec;
            // otherwise this message is the response body, while an empty body signals success.
            if (spec.EQUIPMENT_SPEC.Count() > 0 || spec.SPEC1.Count() > 0)
                return Content("This spec is currently in use and cannot be deleted.");

            context.SPECs.Remove(spec);
            context.SaveChanges();
            return Content("");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                context.Dispose();
            }
            base.Dispose(disposing);
        }

        [HttpPost]
        public ActionResult SaveSpec(int specId, int? parentSpecId, int specTypeId, string description, string printDescription, string active)
        {
            context.Database.Connection.Open();
            // A specId of 0 means a new spec; any other value loads the existing row to overwrite.
            SPEC spec = specId == 0 ? new SPEC() : context.SPECs.SingleOrDefault(i => i.SPECID == specId);

            // A parentSpecId of 0 is stored as null, so the client sends 0 for no parent.
            spec.PARENTSPECID = parentSpecId == 0 ? null : parentSpecId;
            spec.SPECTYPEID = specTypeId;
            spec.DESCRIPTION = description;
            spec.PRINTDESC = printDescription;
            spec.ACTIVE = active;

            if(specId == 0)
                context.SPECs.Add(spec);

            context.SaveChanges();
            context.Dispose();

            // The response body is the spec's id, letting the caller learn the id of a newly added
            // spec.
            return Content(spec.SPECID.ToString());
        }

        public JsonNetResult GetSpec(int specId)
        {
            // SingleOrDefault yields null when no spec has this id, and that null is what
            // JsonNetResult receives.
            return new JsonNetResult(context.SPECs.SingleOrDefault(i => i.SPECID == specId));
        }

        [HttpPost]
        public EmptyResult SaveSpecSort(List<int> ids)
        {
            // Each spec's ORDERBY becomes its position in the posted list: ids [7, 3] give spec 7
            // order 0 and spec 3 order 1. Only changed values are assigned, and one SaveChanges
            // writes them all.
            for (int i = 0; i < ids.Count; i++)
            {
                int id = ids[i];
                SPEC spec = context.SPECs.SingleOrDefault(x => x.SPECID == id);
                if(spec.ORDERBY != i)
                    spec.ORDERBY = i;
            }

            context.SaveChanges();
            return new EmptyResult();
        }
    }
}
