/*
 * Manages the equipment field records of an equipment class through list, detail, create, edit,
 * delete and reorder actions, all sharing one TMEntities context that lives as long as the
 * controller instance. The create and edit GET actions fill ViewBag with lookup lists, such as
 * field types, field groups and the class description, and the POST actions rebuild some of those
 * lists when validation fails. A saved field with FIELDTYPEID 14 gets a linked SPECTYPE row
 * created or updated, and the user is sent to this field's Edit page. Other fields go back to the
 * owning class definition's Edit page. Deletion removes dependent EQUIPMENT_SPEC, SPEC and
 * SPECTYPE rows before the field itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class EquipmentFieldsController : BaseController
    {
        //
        // GET: /EquipmentField/

        TMEntities context = new TMEntities();

        public ViewResult Index()
        {
            // Lists fields from every class, not one class, sorted only by ORDERBY and
            // materialized before reaching the view.
            var eQUIPMENTFIELDs = context.EQUIPMENTFIELDs.OrderBy(i => i.ORDERBY).ToList();
            return View(eQUIPMENTFIELDs);
        }

        //
        // GET: /EquipmentField/Details/5

        public ViewResult Details(int id)
        {
            // Single throws when no field, or more than one field, has this id.
            var equipmentfield = context.EQUIPMENTFIELDs.Single(x => x.EQUIPMENTFIELDID == id);
            ViewBag.EquipmentFieldId = equipmentfield.EQUIPMENTFIELDID;
            return View(equipmentfield);
        } //Details

        //
        // GET: /EquipmentField/Create

        public ActionResult Create(int id)
        {
            ViewBag.ClassDefinitionId = id;
            ViewBag.PossibleFieldTypes = context.FIELDTYPEs.OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleFieldGroups = context.FIELDGROUPs.OrderBy(i => i.ORDERBY);
            // Single throws if the class id has no EQPCLAS row.
            ViewBag.ClassDescription = context.EQPCLAS.Where(x => x.CLASSID == id).Single().CLDESC;

            // The count check comes first because Max over an empty set of a non-nullable column
            // throws; with existing ORDERBY values 1, 2 and 5, NextOrderBy becomes 6.
            if (context.EQUIPMENTFIELDs.Count(i => i.CLASSID == id) == 0)
            { ViewBag.NextOrderBy = 1; }
            else
            { ViewBag.NextOrderBy = (context.EQUIPMENTFIELDs.Where(i => i.CLASSID == id).Max(i => i.ORDERBY)) + 1; }


            // The int? cast makes Max return null for a class with no fields, so the sum stays
            // null; with a highest PRINTORDERBY of 3 it gives 4.
            ViewBag.NextPrintOrderBy = context.EQUIPMENTFIELDs.Where(i => i.CLASSID == id).Max(i => (int?)i.PRINTORDERBY) + 1;

            // These defaults pre-fill the flags on the new-field form.
            EQUIPMENTFIELD equipfield = new EQUIPMENTFIELD()
            {
                ACTIVE = "Y",
                MAJORSPEC = "N",
                CHANGECARD = "N",
                CHANGELABEL = " "

            };
            return View(equipfield);
        }

        //
        // POST: /EquipmentField/Create


        [HttpPost]
        public ActionResult Create(int id, EQUIPMENTFIELD equipfield, FormCollection form)
        {
            // This repeats the GET computation so NextOrderBy is still set if the form is shown
            // again after validation fails.
            if (context.EQUIPMENTFIELDs.Count(i => i.CLASSID == id) == 0)
            { ViewBag.NextOrderBy = 1; }
            else
            { ViewBag.NextOrderBy = (context.EQUIPMENTFIELDs.Where(i => i.CLASSID == id).Max(i => i.ORDERBY)) + 1; }



            // Check NULL. 
            if (equipfield.MAJORSPEC == null)
            { equipfield.MAJORSPEC = "N"; }

            if (equipfield.CHANGECARD == null)
            { equipfield.CHANGECARD = "N"; }

            if (equipfield.CHANGELABEL == null)
            { equipfield.CHANGELABEL = "N"; }


            // The CLASSID on the saved entity comes from the bound model, not from the id route
            // value.
            if (ModelState.IsValid)
            {
                context.EQUIPMENTFIELDs.Add(equipfield);

                // Saving before the SPECTYPE step makes the field's stored EQUIPMENTFIELDID
                // available for the link.
                context.SaveChanges();

                //  if the field type is "SPECS", then create a record in spectype
                if (equipfield.FIELDTYPEID == 14)   
                    if(context.SPECTYPEs.Where(i => i.EQUIPMENTFIELDID == equipfield.EQUIPMENTFIELDID).Count() == 0)
                    { 
                    // A SPECTYPE is created only when none is linked to this field yet, so the
                    // field keeps a single spec type.
                    SPECTYPE st = new SPECTYPE();

                    st.EQUIPMENTFIELDID = equipfield.EQUIPMENTFIELDID;

                    st.DESCRIPTION = equipfield.FIELDNAME;
                    st.ACTIVE = "Y";

                    context.SPECTYPEs.Add(st);
                    context.SaveChanges();
                    }
                // Type-14 fields return to this controller's Edit page, which loads the linked
                // SPECTYPE and its SPECs.
                if (equipfield.FIELDTYPEID== 14)
                {
                    return RedirectToAction("Edit", new { id = equipfield.EQUIPMENTFIELDID});
                }
                            return RedirectToAction("Edit","ClassDefinitions", new { id = equipfield.CLASSID});
            }


            // On a failed validation the lookup lists are rebuilt so the redisplayed form still
            // has its dropdown sources.
            ViewBag.ClassDefinitionId = id;
            ViewBag.PossibleFieldTypes = context.FIELDTYPEs.OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleFieldGroups = context.FIELDGROUPs.OrderBy(i => i.ORDERBY);

            return View(equipfield);
        }

        //
        // GET: /EquipmentField/Edit/5

        public ActionResult Edit(int id)
        {
            // Include eagerly loads the field's SPECTYPEs and each type's SPECs in one query.
            EQUIPMENTFIELD equipfield = context.EQUIPMENTFIELDs.Include("SPECTYPEs.SPECs").Single(x => x.EQUIPMENTFIELDID == id);

            // Offers the spec types of every field in the same class, not just this field's.
            ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == equipfield.CLASSID).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleSpecs = context.SPECs.Where(i => i.SPECTYPE.EQUIPMENTFIELDID == id).OrderBy(i => i.ORDERBY);
            ViewBag.ClassDescription = context.EQPCLAS.Where(x => x.CLASSID == equipfield.CLASSID).Single().CLDESC;
            ViewBag.PossibleFieldTypes = context.FIELDTYPEs.OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleFieldGroups = context.FIELDGROUPs.OrderBy(i => i.ORDERBY);
            ViewBag.ClassDefinitionId = equipfield.CLASSID;
            ViewBag.MajorSpec = equipfield.MAJORSPEC;
            ViewBag.ChangeCard = equipfield.CHANGECARD;

            // THIS IS FOR SPECS TYPE 
            SPECTYPE spectype = context.SPECTYPEs.Include("SPECs.SPEC2")
                                .SingleOrDefault(i => i.EQUIPMENTFIELDID == id);

            // This is null when the field has no SPECTYPE; SingleOrDefault throws if the field has
            // more than one.
            ViewBag.SPECTYPE = spectype;

            if (spectype != null)
            { 
                // PossibleSPECs is set only when the spec type has a parent, and then holds the
                // parent type's SPECs; otherwise the view gets no such entry.
                if (spectype.PARENTSPECTYPEID != null)
                {
                    ViewBag.PossibleSPECs = context.SPECs.Where(i => i.SPECTYPEID == spectype.PARENTSPECTYPEID)
                        .OrderBy(i => i.DESCRIPTION);
                }           
            }

            return View(equipfield);
        }

        //
        // POST: /EquipmentField/Edit/5

        [HttpPost]
        public ActionResult Edit(EQUIPMENTFIELD equipfield, FormCollection form)
        {
            if (ModelState.IsValid)
            {
                // Attach plus the Modified state writes the posted entity's properties as an
                // update without loading the row first.
                context.EQUIPMENTFIELDs.Attach(equipfield);
                context.Entry(equipfield).State = EntityState.Modified;
                context.SaveChanges();

                if(equipfield.FIELDTYPEID == 14)
                {

                    int ParentSpectypeId;

                    // The parsed default spec id goes onto the SPECTYPE in both the create and
                    // update branches.
                    int? DefaultSpecId = ValvaTor.Helper.TryParseNullable(form["DefaultSpecId"].ToString());

                    if (context.SPECTYPEs.Where(i => i.EQUIPMENTFIELDID == equipfield.EQUIPMENTFIELDID).Count() == 0)
                    { 
                        SPECTYPE st = new SPECTYPE();

                        st.EQUIPMENTFIELDID = equipfield.EQUIPMENTFIELDID;

                        st.DESCRIPTION = equipfield.FIELDNAME;
                        st.ACTIVE = "Y";
                        st.DEFAULTSPECID = DefaultSpecId;

                        // PARENTSPECTYPEID is set only when the posted value parses as an int;
                        // otherwise a new type keeps its default.
                        if (int.TryParse(form["PARENTSPECTYPEID"], out ParentSpectypeId)) { st.PARENTSPECTYPEID = ParentSpectypeId; }
                  
                        context.SPECTYPEs.Add(st);
                    }

                    else
                    {
                        var st = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELDID == equipfield.EQUIPMENTFIELDID).SingleOrDefault();

                        // On an existing type the default spec id is overwritten even when the
                        // parsed value is null, while the parent id below keeps its stored value
                        // unless a number was posted.
                        st.DEFAULTSPECID = DefaultSpecId;

                        if (int.TryParse(form["PARENTSPECTYPEID"], out ParentSpectypeId)) { st.PARENTSPECTYPEID = ParentSpectypeId; }
                    }

                    // One SaveChanges stores either the added or the updated SPECTYPE.
                    context.SaveChanges();
                }
                if(equipfield.FIELDTYPEID == 14)
                {
                    return RedirectToAction("Edit", new { id = equipfield.EQUIPMENTFIELDID });
                }
                else
                            return RedirectToAction("Edit", "ClassDefinitions", new { id = equipfield.CLASSID });
            }
            // The failure path sets PossibleClassDefinitions, which the GET Edit does not set, and
            // omits ClassDescription and the spec lists.
            ViewBag.PossibleSPECTYPEs = context.SPECTYPEs.Where(i => i.EQUIPMENTFIELD.CLASSID == equipfield.CLASSID).OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleClassDefinitions = context.EQPCLAS.OrderBy(i => i.CLDESC);
            ViewBag.PossibleFieldTypes = context.FIELDTYPEs.OrderBy(i => i.DESCRIPTION);
            ViewBag.PossibleFieldGroups = context.FIELDGROUPs.OrderBy(i => i.ORDERBY);
            ViewBag.ClassDefinitionId = equipfield.CLASSID;
            return View(equipfield);
        }

        //
        // GET: /EquipmentField/Delete/5

        public ActionResult Delete(int id)
        {
            EQUIPMENTFIELD equipfield = context.EQUIPMENTFIELDs.Single(x => x.EQUIPMENTFIELDID == id);
            // The class id lets the confirmation view link back to its class.
            ViewBag.ClassDefinitionId = equipfield.CLASSID;
            return View(equipfield);
        }

        //
        // POST: /EquipmentField/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            EQUIPMENTFIELD equipfield = context.EQUIPMENTFIELDs.Single(x => x.EQUIPMENTFIELDID == id);

            // The class id is kept before removal so the redirect can still use it.
            int ClassDefinitionId = equipfield.CLASSID;

            // first delete any values from this ClassField
            foreach (var equipspec
                     in context.EQUIPMENT_SPEC.Where(i => i.EQUIPMENTFIELDID == id).ToList())
            {
                // Equipment values that point at this field are removed and saved before the spec
                // types are touched.
                context.EQUIPMENT_SPEC.Remove(equipspec);
            }

            context.SaveChanges();

            // if this fieldtype belongs to the spectype, then we need to remove all specs & spectypes
            foreach (var specType in context.SPECTYPEs.Where(i => i.EQUIPMENTFIELDID == id).ToList())
            {
                // Each type's SPECs are removed and saved before the type itself; ToList
                // materializes each query before Remove changes the set.
                foreach (var Spec in context.SPECs.Where(i => i.SPECTYPEID == specType.SPECTYPEID).ToList())
                {
                    context.SPECs.Remove(Spec);
                }
                 
                context.SaveChanges();

                context.SPECTYPEs.Remove(specType);
            }

            context.SaveChanges();

            // The field row is removed last, after every dependent row above has been saved away.
            context.EQUIPMENTFIELDs.Remove(equipfield);
            context.SaveChanges();

            // Unlike Create and Edit, this returns to the class definition's Details page.
            return RedirectToAction("Details", "ClassDefinitions", new {id = ClassDefinitionId});
        }

        [HttpPost]
        public EmptyResult SaveFieldSort(List<int> ids)
        {
            int position;
            EQUIPMENTFIELD equipfield;

            // Each field's new ORDERBY is its zero-based index in ids; ids 7, 3, 9 give field 7
            // order 0, field 3 order 1 and field 9 order 2.
            for (position = 0; position < (ids.Count); position++)
            {
                int id = ids[position];
                equipfield = context.EQUIPMENTFIELDs.SingleOrDefault(x => x.EQUIPMENTFIELDID == id);

                // Only changed values are assigned, and the single SaveChanges below writes every
                // change at once.
                if (equipfield.ORDERBY != position)
                {
                    equipfield.ORDERBY = position;
                }
            }
            
            context.SaveChanges();

            // Returns no content.
            return new EmptyResult();
        }// SaveFieldSort

    }
}
