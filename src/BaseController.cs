/*
 * Requires authentication for derived controllers and fetches the signed-in user's USER record by
 * login name.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{   
    [Authorize]
    public class BaseController : Controller
    {
        protected TMEntities db;

        public USER GetCurrentEndUser()
        {
            using (TMEntities db = new TMEntities())
            {
                string myName = User.Identity.Name;
                // Returns null when no row matches and throws if several rows do.
                return db.USERs.SingleOrDefault(i => i.USERNAME == myName);
            }
        }
    }

}
