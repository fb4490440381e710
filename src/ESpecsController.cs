/*
 * Serves four pages on top of BaseController: index passes the user from the inherited
 * GetCurrentEndUser to its view as the model, while login, spec and companies render their views
 * with no model.
 */
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class ESpecsController : BaseController
    {
        private TMEntities context = new TMEntities();
        //
        // GET: /ESpecs/

        public ActionResult index()
        {
            USER currentUser = GetCurrentEndUser();
            return View(currentUser);
        }

        public ActionResult login()
        {
            return View();
        }

        public ActionResult spec()
        {
            return View();
        }

        public ActionResult companies()
        {
            return View();
        }

    }
}
