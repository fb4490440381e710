/*
 * Serves customer pages whose GET actions render views with no model, and whose POST actions
 * redirect to Index, returning to the view if an exception is raised. Only the Create post does
 * work before redirecting: it puts the posted record into a new Db2CustomerCollection and builds
 * three named parameter objects.
 */
using System;
using System.Web;
using System.Web.Mvc;

using TMapi.Models;


namespace TelsaVex.Controllers
{ 
    public class CustomersController : Controller
    {
        //
        // GET: /Customers/

		private TMEntities db = new TMEntities();

		
        public ActionResult Index()
        {
            return View();
        }

        //
        // GET: /Customers/Details/5

        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /Customers/Create

        public ActionResult Create()
        {
            return View();
        } 

        //
        // POST: /Customers/Create

        [HttpPost]
        public ActionResult Create(Db2CustomerRecord customer)
        {
            // The bare catch takes any exception from the block and shows the Create view again
            // with no model.
            try
            {
                Db2CustomerCollection customerCol = new Db2CustomerCollection();

                customerCol.Add(customer);

                
                // The name-and-type ObjectParameter constructor leaves Value unset, the Entity
                // Framework form used to receive output values from a function import; these are
                // named CUSTNBROUT, CNTCNBROUT and RETURNRESULT, each typed as char.
                System.Data.Entity.Core.Objects.ObjectParameter CustNBRoutObj = new System.Data.Entity.Core.Objects.ObjectParameter("CUSTNBROUT", typeof(char));
                System.Data.Entity.Core.Objects.ObjectParameter CntcNBRoutObj  = new System.Data.Entity.Core.Objects.ObjectParameter("CNTCNBROUT", typeof(char));
                System.Data.Entity.Core.Objects.ObjectParameter ReturnResultObj = new System.Data.Entity.Core.Objects.ObjectParameter("RETURNRESULT", typeof(char));

                // Redirecting after the post sends the browser a GET for Index, so refreshing the
                // page does not submit the form again.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
        
        //
        // GET: /Customers/Edit/5
 
        public ActionResult Edit(int id)
        {
            return View();
        }

        //
        // POST: /Customers/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        //
        // GET: /Customers/Delete/5
 
        public ActionResult Delete(int id)
        {
            return View();
        }

        //
        // POST: /Customers/Delete/5

        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
