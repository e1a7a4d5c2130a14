using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    /// <summary>
    /// Users are kept in the local database. GetAllUsersFromWebService is the only member that goes
    /// to the web service.
    /// </summary>
    public interface IUserService
    {
        int AddUser(User user);
        int AddUsers(IEnumerable<User> users);

        /// <summary>
        /// Get all users
        /// </summary>
        IList<User> GetAll();

        /// <summary>
        /// Get a list of users from a list of ids
        /// </summary>
        IList<User> GetAllByIds(IEnumerable<int> ids);

        /// <summary>
        /// Get a user by id
        /// </summary>
        User GetOneById(int id);
        
        /// <summary>
        /// Get a user by username
        /// </summary>
        User GetOneByUserName(string username);

        /// <summary>
        /// Perform a user login
        /// </summary>
        void Login(string username, string password, LoginViewModel.EncodePassword encodePassword);

        /// <summary>
        /// Gets all users from our WebService (not local db)
        /// </summary>
        void GetAllUsersFromWebService(string username);
    }
}
