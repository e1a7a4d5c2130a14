/*
 * Keeps users in the local SQLite database through the shared connection, creating the User table
 * when the repository is built so later calls can assume it exists. Each data method is a single
 * sqlite-net call or query, and the list reads return users sorted by Name.
 */
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class UserRepository : IUserRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public UserRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<User>();
        }

        public int AddUser(User user)
        {
            return _waterconnection.Connection.Insert(user);
        }

        public int AddUsers(IEnumerable<User> users)
        {
            return _waterconnection.Connection.InsertAll(users);
        }

        public User GetOneById(int id)
        {
            // Throws through sqlite-net Get when no user has this id, whereas GetOneByUserName
            // yields null for an unknown name.
            return _waterconnection.Connection.Get<User>(id);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<User>();
        }

        public int DeleteUser(User user)
        {
            return _waterconnection.Connection.Delete(user);
        }

        public IList<User> GetAll()
        {
            return _waterconnection.Connection.Table<User>().OrderBy(u => u.Name).ToList();
        }

        public IList<User> GetAllByIDs(IEnumerable<int> ids)
        {
            // Ids with no matching user are skipped; an empty id list gives an empty result.
            return _waterconnection.Connection.Table<User>().Where(u => ids.Contains(u.Id)).OrderBy(u => u.Name).ToList();
        }

        public User GetOneByUserName(string username)
        {
            return _waterconnection.Connection.Query<User>("SELECT * FROM User WHERE UserName = ?", username).FirstOrDefault();
        }

        public int UpdateOne(User user)
        {
            return _waterconnection.Connection.Update(user);
        }                    
    }
}
