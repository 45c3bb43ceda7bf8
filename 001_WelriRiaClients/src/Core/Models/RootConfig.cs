/*
 * Holds a root switch and a list of users, each with a name, a password and integer page entries;
 * both lists start empty, not null.
 */
using System.Collections.Generic;

namespace WelriRia.Clients.Core.Models
{
    public class RootConfig
    {
        public bool enableRoot;

        public List<User> listUsers;
        public RootConfig()
        {
            listUsers = new List<User>();
        }
    }

    public class User
    {
        public string userName;

        public string pwd;

        public List<int> enablePages;

        public User()
        {
            enablePages = new List<int>();
        }
    }
}
