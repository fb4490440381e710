using System.Collections.Generic;
using System.Linq;
using TMapi.Models;

namespace TelsaVex.Models.ViewModels
{
    // A user as the users' create and edit pages show it: the Central USER and the role of its TM USER.
    public class User
    {
        public User() { }

        public User(TMapi.Models.Central.USER user)
        {
            UserId = user.USERID;
            UserName = user.USERNAME;
            FirstName = user.FIRSTNAME;
            LastName = user.LASTNAME;
            Email = user.EMAIL;
            Active = user.ACTIVE;
            KEYWORD = user.KEYWORD;
            BusinessIds = user.BUSINESS_USER.Select(i => i.BUSINESSID).ToList();
            using (var tme = new TMEntities())
                RoleId = tme.USERs.Where(i => i.USERID == user.USERID).Select(i => i.ROLEID).SingleOrDefault() ?? 0;
        }

        public int UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Active { get; set; }
        public string KEYWORD { get; set; }
        public int RoleId { get; set; }
        // The business units the user belongs to.
        public List<int> BusinessIds { get; set; }
    }
}
