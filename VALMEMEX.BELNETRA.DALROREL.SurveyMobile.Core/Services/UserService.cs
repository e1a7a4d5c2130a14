/*
 * Logs a user in against the local user table first and falls back to the web service. Every
 * outcome is reported by publishing a LoginMessage through the MvvmCross messenger rather than by
 * returning a value. Login stores the typed password and the encoder in properties that the
 * asynchronous callbacks and LoginSuccess read later, so Login must run before those callbacks
 * fire. A successful web login replaces all stored users with the returned user and assessors.
 * GetAllUsersFromWebService refreshes that list and retries once after re-authenticating, with
 * _errorCount holding the retry state between callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using ServiceStack.ServiceClient.Web;
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class UserService : IUserService 
    {

        private readonly IUserRepository _repo;
        private IServiceStackAuthenticationService _authService;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Counts failures of the user-list refresh: at zero, one re-authenticate-and-retry is
        /// allowed; at one, the next failure goes straight to LoginFailure. Both refresh callbacks
        /// reset it to zero when they finish without retrying.
        /// </summary>
        private int _errorCount;

        /// <summary>
        /// Kept between Login and the web callbacks, because those callbacks receive only the
        /// response.
        /// </summary>
        private string EnteredPassword { get; set; }
        private LoginViewModel.EncodePassword PasswordEncoder { get; set; }

        public UserService(IUserRepository repo, IMvxMessenger messenger, IServiceStackAuthenticationService authService)
        {
            _repo = repo;
            _authService = authService;
            _messenger = messenger;
        }

        public int AddUser(User user)
        {
            return _repo.AddUser(user);

        }

        public int AddUsers(IEnumerable<User> users)
        {
            return _repo.AddUsers(users);
        }

        public IList<User> GetAll()
        {
            return _repo.GetAll();
        }

        public IList<User> GetAllByIds(IEnumerable<int> ids)
        {
            return _repo.GetAllByIDs(ids);
        }

        public User GetOneById(int id)
        {
            return _repo.GetOneById(id);
        }

        public User GetOneByUserName(string username)
        {
            return _repo.GetOneByUserName(username);
        }

        /// <summary>
        /// Check local database for username/password combination
        /// and if not found, check web service.
        /// </summary>
        public void Login(string username, string password, LoginViewModel.EncodePassword encodePassword)
        {
            User user = GetOneByUserName(username);
            EnteredPassword = password;
            PasswordEncoder = encodePassword;
            // Cleared before either branch, so the local path and the web path both start from a
            // reset authentication service.
            _authService.Clear();

            if(user == null) 
            {
                // We are dealing with a brand new install. Therefore we need
                // to get the user and users from the web service
                WebServiceLogin(username, password);
                
            } else { 

                // The encoder is given the stored user's RowGuid together with the password, the
                // same kind of inputs OnLoginSuccess uses to build a new user's blob, so the
                // correct password yields a matching blob.
                byte[] passwordBlob = encodePassword(password, new Guid(user.RowGuid));
                
                //byte blob matches and user ID matches username then we return Success.
                if(user.AuthenticateUser(passwordBlob))
                {
                    LoginSuccess(user); 
                } else {
                    // password is different as either this is a new phone being logged into 
                    // and the existing user is different from the last
                    WebServiceLogin(username, password);  
                }
            }
        }
        private void LoginSuccess(User user)
        {
            LoginMessage message = new LoginMessage(this)
            {
                Message = string.Empty,
                Success = true,
                User = user
            };
            // The plain password is put on the in-memory user because the refresh callbacks
            // re-authenticate with App.CurrentUser.Password when the service rejects them.
            user.Password = EnteredPassword;
            App.CurrentUser = user;

            //Log the user in via ServiceStack Auth
            if(_authService.AuthResponse == null)
                _authService.AuthenticateAsync(user.UserName,user.Password);

            _messenger.Publish(message);
        }
        public void LoginFailure(string failMessage)
        {
            LoginMessage message = new LoginMessage(this)
            {
                Message = failMessage,
                Success = false,
                User = null
            };
            _messenger.Publish(message);
        }      

        /// <summary>
        /// Adds the returned user and all assessors to the database,
        /// then publishes the result of the login.
        /// </summary>
        /// <param name="response"></param>
        public void OnLoginSuccess(LoginResponse response)
        {
            if (response.Success && response.User != null)
            {
                // Check if this is a new user, add the password blob and save it to the database
                if (response.User.PasswordBlob == null && !string.IsNullOrEmpty(EnteredPassword)  && PasswordEncoder != null) 
                {
					response.User.PasswordBlob = PasswordEncoder(EnteredPassword, response.User.RowGUID);
				}

                try 
                {
                    // Any exception while saving, from the mapper or the repository, becomes a
                    // failure message instead of escaping into the service client's callback.
                    User insertedUser = AddUsersToDatabase (response);
                    if (insertedUser != null) 
                    {
                        App.CurrentUser = insertedUser;
                        LoginSuccess (insertedUser);

                    } 
                    else 
                    {
                        LoginFailure ("User could not be added to the database");
                    }
                } 
                catch (Exception ex) 
                {
                    LoginFailure (ex.Message);
                }
            }
            else if (response.Success)
            {
                LoginFailure("User was not returned by web service");
            }
            else
            {
                LoginFailure(response.Message);
            }
        }

        public void OnLoginError(LoginResponse response, Exception ex)
        {
            LoginFailure("Exception Message: " + ex.Message);
        }

        private void WebServiceLogin(string username, string password)
        {
            try
            {
                // Authentication happens synchronously first, and the user request is sent only
                // once the service reports itself authorised; otherwise the stored LastError is
                // thrown into the catch blocks below.
                _authService.AuthenticateSync(username, password);

                if (!_authService.IsAuthorised)
                    throw _authService.LastError;

                // The reply arrives later on OnLoginSuccess or OnLoginError; the catch blocks here
                // see only errors raised while starting the request.
                App.ServiceClient.PostAsync<LoginResponse>(new LoginRequest
                    {
                        UserName = username,
                        GetAllAssessors = true
                    }, OnLoginSuccess, OnLoginError);

            }
            catch (WebServiceException ex)
            {
                // ServiceStack's WebServiceException carries the server's message in ErrorMessage,
                // so that message is reported without the prefix used for other exceptions.
                LoginFailure(ex.ErrorMessage);
            }
            catch (Exception ex)
            {
                LoginFailure("Exception Message: " + ex.Message);
            }
        }

        private User AddUsersToDatabase(LoginResponse response)
        {
            //Remove all in database
            _repo.DeleteAll();

            User userModel = Mapper.Map<User>(response.User);

            _repo.AddUser(userModel);

            //Remove the current user as it is already in the model
            var assessors = response.Assessors.ToList();
            // The returned user may also be among the assessors; it is matched by Id and dropped
            // so it is not inserted twice. For example, user 7 with assessors 3, 7 and 9 stores 7
            // once and then 3 and 9.
            var assUser = assessors.Find(u => u.Id == userModel.Id);
            if (assUser != null)
                assessors.Remove(assUser);

            _repo.AddUsers(Mapper.Map<List<User>>(assessors));
            return userModel;
        }

        public void GetAllUsersFromWebService(string username)
        {
            try 
            {
                App.ServiceClient.PostAsync<LoginResponse>(new LoginRequest { 
                    UserName = username,
                    GetAllAssessors = true
                },OnGetAllUsersSuccess, OnGetAllUsersError);
            }
            
            catch (Exception ex) {
                LoginFailure("Exception Message: " + ex.Message);
            }
        }

        public void OnGetAllUsersSuccess(LoginResponse response)
        {
            if (response.Success)
            {
                AddUsersToDatabase(response);

                // Success with User left null marks a list refresh rather than a login, so the
                // message carries no user to sign in.
                LoginMessage message = new LoginMessage(this)
                {
                    Message = string.Empty,
                    Success = true,
                    User = null
                };

                _messenger.Publish(message);
            }
            else
            {
                //Re-authenticate if an error occurs and try again.
                if (_errorCount == 0)
                {
                    _errorCount++;
                    if (!_authService.IsAuthorised)
                    {
                        _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                        GetAllUsersFromWebService("");
                        return;
                    }
                    else
                    {
                        LoginFailure(response.Message);
                    }
                }
                else
                        LoginFailure(response.Message); 
                
            }

            _errorCount = 0;
        }

        public void OnGetAllUsersError(LoginResponse response, Exception ex)
        {
            if (_errorCount == 0)
            {
                _errorCount++;
                // Same single retry as OnGetAllUsersSuccess, but it is triggered when the
                // exception is recognised as an authorisation failure rather than by the service's
                // IsAuthorised flag.
                if (ServiceStackAuthHelper.IsUnauthorised(ex))
                {
                    _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                    GetAllUsersFromWebService("");
                    return;
                }   
                else
                {
                    LoginFailure("Exception Message: " + ex.Message);
                }
            }
            else
                LoginFailure("Exception Message: " + ex.Message);
            _errorCount = 0;
        }
    }
}
