/*
 * Starts the site: builds the TM and Central SQLite tables from their schema files when a database
 * has none, then maps each request to a controller action by its URL.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using TMapi.Models;
using TMapi.Models.Central;

namespace TelsaVex
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // The schemas are applied before any route is mapped, so the first request already
            // finds every table.
            SQLiteConfiguration.CreateFromSchema(new TMEntities(), Server.MapPath("~/Models/TM.sql"));
            SQLiteConfiguration.CreateFromSchema(new CentralEntities(), Server.MapPath("~/Models/Central.sql"));

            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
