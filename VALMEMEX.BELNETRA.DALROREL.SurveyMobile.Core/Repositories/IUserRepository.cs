/*
 * Declares the user storage contract: adding one or many users, updating one, deleting one or all,
 * and lookups by id, by a set of ids and by user name, with each write returning an int.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IUserRepository
    {
        int AddUser(User user);
        int AddUsers(IEnumerable<User> users);
        int DeleteAll();
        int DeleteUser(User user);
        IList<User> GetAll();
        IList<User> GetAllByIDs(IEnumerable<int> ids);
        User GetOneById(int id);
        User GetOneByUserName(string username);
        int UpdateOne(User user);
    }
}
