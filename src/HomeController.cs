/*
 * Index gets the current end user and renders its view; if a ReflectionTypeLoadException is
 * raised, it appends a report of the loader errors to a log file and still renders the view. About
 * and Contact set a message in ViewBag, and Admin only renders its view.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Mvc;
using TMapi.Models;

namespace TelsaVex.Controllers
{
    public class HomeController : BaseController
    {
        private TMEntities context = new TMEntities();
        public ActionResult Index()
        {
            try {
            // Calling GetCurrentEndUser inside the try means a type-load failure it raises is
            // logged, and the page still renders.
            USER currentUser = GetCurrentEndUser();
           
            return View();}
            catch(ReflectionTypeLoadException ex)
            {
               
                
                StringBuilder sb = new StringBuilder();
                // Each loader exception adds its message, followed by the FusionLog text when it
                // is a FileNotFoundException with a non-empty log, then a blank line to separate
                // entries.
                foreach (Exception exSub in ex.LoaderExceptions)
                {         
                    sb.AppendLine(exSub.Message);
                    FileNotFoundException exFileNotFound = exSub as FileNotFoundException;
                    if (exFileNotFound != null)
                    {
                        if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                        {
                            sb.AppendLine("Fusion Log:");
                            sb.AppendLine(exFileNotFound.FusionLog);
                        }
                    }
                    sb.AppendLine();
                }
                string errorMessage = sb.ToString();

                // The true argument appends to the file; the c:\temp\logs folder must already
                // exist, or the StreamWriter constructor throws outside the try.
                StreamWriter swriter = new StreamWriter(@"c:\temp\logs\error1.txt", true);
                swriter.WriteLine(errorMessage);
                swriter.Close();

                return View();
            }
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your app description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        public ActionResult Admin()
        {
            return View();
        }
    }
}
