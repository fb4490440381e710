/*
 * Serves make pages whose GET actions render their views with no model, while each POST action
 * redirects to Index and falls back to its view with no model if an exception is raised.
 */
using System;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class MakesController : Controller
    {
        private TMEntities db = new TMEntities();
        //
        // GET: /Makes/

        public ActionResult Index()
        {
            return View();
        }

        //
        // GET: /Makes/Details/5

        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /Makes/Create

        public ActionResult Create()
        {
            return View();
        } 

        //
        // POST: /Makes/Create

        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // Redirecting after the post makes the browser request Index with a GET, so a page
                // refresh does not send the form again.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
        
        //
        // GET: /Makes/Edit/5
 
        public ActionResult Edit(int id)
        {
            return View();
        }

        //
        // POST: /Makes/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                // Like Create, a successful edit ends with a redirect to Index rather than a
                // rendered view.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        //
        // GET: /Makes/Delete/5
 
        public ActionResult Delete(int id)
        {
            return View();
        }

        //
        // POST: /Makes/Delete/5

        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // The delete post follows the same pattern, redirecting to Index after success and
                // showing the Delete view on an exception.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
