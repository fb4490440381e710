/*
 * Manages FIELDGROUP rows through one TMEntities context per controller: Index lists them by
 * ORDERBY, the usual create, edit and delete actions change single rows, and SaveGroupSort
 * renumbers ORDERBY from a posted id list. Every lookup by id uses Single, so an unknown id throws
 * instead of giving a 404.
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
    public class FieldGroupsController : BaseController
    {

        private TMEntities context = new TMEntities();

        public ViewResult Index()
        {
            // ToList runs the ordered query before the view renders, giving groups in ascending
            // ORDERBY, the same numbers SaveGroupSort writes.
            return View(context.FIELDGROUPs.OrderBy(i => i.ORDERBY).ToList());
        }

        public ViewResult Details(int id)
        {
            FIELDGROUP fieldgroup = context.FIELDGROUPs.Single(x => x.FIELDGROUPID == id);
            return View(fieldgroup);
        }

        public ActionResult Create()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Create(FIELDGROUP fieldgroup)
        {
            if (ModelState.IsValid)
            {
                context.FIELDGROUPs.Add(fieldgroup);
                context.SaveChanges();   
                return RedirectToAction("/");
                
            }

            return View(fieldgroup);
        }

        public ActionResult Edit(int id)
        {
            FIELDGROUP fieldgroup = context.FIELDGROUPs.Single(x => x.FIELDGROUPID == id);
            return View(fieldgroup);
        }

        [HttpPost]
        public ActionResult Edit(FIELDGROUP fieldgroup)
        {
            if (ModelState.IsValid)
            {
                // Marking the attached object Modified writes all of its columns, ORDERBY
                // included, from the posted values, so the edit form has to carry ORDERBY back or
                // the stored sort position is replaced by the bound value.
                context.FIELDGROUPs.Attach(fieldgroup);
                context.Entry(fieldgroup).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return RedirectToAction("/");
            }
            return View(fieldgroup);
        }

        public ActionResult Delete(int id)
        {
            FIELDGROUP fieldgroup = context.FIELDGROUPs.Single(x => x.FIELDGROUPID == id );
            return View(fieldgroup);
        }

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            FIELDGROUP fieldgroup = context.FIELDGROUPs.Single(x => x.FIELDGROUPID == id);
            foreach (EQUIPMENTFIELD ef in fieldgroup.EQUIPMENTFIELDs)
            {
            }
            context.FIELDGROUPs.Remove(fieldgroup);
            context.SaveChanges();
            
            return RedirectToAction("/");
            
        }


        /// <summary>
        /// Each group's new ORDERBY is its index in the posted list; for ids [7, 3, 9], group 7
        /// gets 0, group 3 gets 1 and group 9 gets 2. Groups whose value already matches are left
        /// as they are, and one SaveChanges at the end commits every change together.
        /// </summary>
        [HttpPost]
        public EmptyResult SaveGroupSort(List<int> ids)
        {
            int id;
            FIELDGROUP group;
            for (int i = 0; i < ids.Count; i++)
            {
                id = ids[i];
                group = context.FIELDGROUPs.SingleOrDefault(x => x.FIELDGROUPID == id );
                if (group.ORDERBY != i)
                {
                    group.ORDERBY = i;
                }
            }
            context.SaveChanges(); 
        
            return new EmptyResult();
        }
    }
}
