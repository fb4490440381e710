// Stand-in for Windows sign-in, which IIS did: every request is signed in as the account that
// the Web.config setting "SignedInAccount" names. Registered in Web.config as an HTTP module.
using System;
using System.Configuration;
using System.Security.Principal;
using System.Web;

namespace TelsaVex.Stubs
{
    public class WindowsSignIn : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
                application.Context.User = new GenericPrincipal(
                    new GenericIdentity(ConfigurationManager.AppSettings["SignedInAccount"], "Windows"), new string[0]);
        }

        public void Dispose() { }
    }
}
