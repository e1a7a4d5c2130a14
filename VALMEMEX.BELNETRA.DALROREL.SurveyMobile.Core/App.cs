/*
 * Sets up the MvvmCross application and holds app-wide static state that the rest of the core
 * reads: the registered device, the signed-in user, the web service client and the app name.
 * Initialize registers repositories and services, configures AutoMapper and names LoginViewModel
 * as the start screen. Platform code supplies the service client and app name through the two Init
 * methods. ClearDatabase resolves repositories that Initialize registered, so Initialize must have
 * run first. GetAppState turns the static state into one line of text.
 */
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using AutoMapper;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using SQLite;
using ServiceStack.ServiceClient.Web;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    public class App : MvxApplication
    {
        #region Live Data Constants
        public const string WEBSERVICEURL = "https://mobile-service.example/MobileNLWebService";
        public const string DBNAME = "DALRORELWaterMobile.sql";

        #endregion Live Data Constants

        /// <summary>
        /// Built anew on each read as a three-item read-only list of Clean, Dirty and New, so
        /// callers cannot add to it or change what later reads return.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<RecordState> LiveRecordStates
        {
            get
            {
                return new System.Collections.Generic.List<RecordState>() { RecordState.Clean, RecordState.Dirty, RecordState.New }.AsReadOnly();
            }
        }

        /// <summary>
        /// Set from outside this class, and CurrentUser copies the user's Id into it, so a null
        /// Device at that moment means the Id is not recorded.
        /// </summary>
        public static Device Device { get; set; }

        private static User _currentUser;

        public static User CurrentUser
        {
            get { return _currentUser; }
            // A non-null user's Id is written to Device.CurrentUserId only when a Device exists.
            // Assigning null leaves Device.CurrentUserId at the previous user's Id. A Device
            // assigned after the user only gets the Id when CurrentUser is set again.
            set
            {
                _currentUser = value;
                if (value != null && Device != null)
                {
                    Device.CurrentUserId = _currentUser.Id;
                }
            }
        }

        /// <summary>
        /// The private setter means outside code sets this only through InitServiceClient, and it
        /// stays null until then, which GetAppState reports as unknown.
        /// </summary>
        public static JsonServiceClient ServiceClient
        {
            get; private set;
        }

        public static string AppName
        {
            get; private set;
        }

        public static bool BuildNumberVerfified
        {
            get; set;
        }


        /// <summary>
        /// Registers every creatable type whose name ends in Repository or Service against its
        /// interfaces as a lazy singleton. Each instance is built on its first Mvx.Resolve and then
        /// shared, so ClearDatabase works on the same repository objects as the rest of the app.
        /// </summary>
        public override void Initialize()
        {
            CreatableTypes()
            .EndingWith("Repository")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            //register automapper profiles
            AutoMapperCoreConfiguration.Configure();

            // Names LoginViewModel as the first view model shown when the app starts.
            RegisterAppStart<LoginViewModel>();
        }

        /// <summary>
        /// Empties each local table through its repository, then stores CurrentUser again. Any
        /// exception from resolving or deleting is rethrown as is.
        /// </summary>
        public static void ClearDatabase()
        {
            try
            {
                var actionTypeRepo = Mvx.Resolve<IActionTypeRepository>();
                var assessmentRepo = Mvx.Resolve<IAssessmentRepository>();
                var assessmentDocumentAssignRepo = Mvx.Resolve<IAssessmentDocumentAssignRepository>();
                var assessmentTableColumnRepo = Mvx.Resolve<IAssessmentTableColumnRepository>();
                var assessmentTableDataRepo = Mvx.Resolve<IAssessmentTableDataRepository>();
                var assessmentTypeAssetTypeAssignRepo = Mvx.Resolve<IAssessmentTypeAssetTypeAssignRepository>();
                var assessmentTypeRepo = Mvx.Resolve<IAssessmentTypeRepository>();
                var assetAssessmentAssignRepo = Mvx.Resolve<IAssetAssessmentAssignRepository>();
                var assetRepo = Mvx.Resolve<IAssetRepository>();
                var assetTypeRepo = Mvx.Resolve<IAssetTypeRepository>();
                var correctiveTaskRepo = Mvx.Resolve<ICorrectiveTaskRepository>();
                var documentRepo = Mvx.Resolve<IDocumentRepository>();
                var failureRepo = Mvx.Resolve<IFailureRepository>();
                var failureTypeRepo = Mvx.Resolve<IFailureTypeRepository>();
                var locationRepo = Mvx.Resolve<ILocationRepository>();
                var locationDataRepo = Mvx.Resolve<ILocationDataRepository>();
                var locationSurveyRepo = Mvx.Resolve<ILocationSurveyRepository>();
                var priorityOffsetRepo = Mvx.Resolve<IPriorityOffsetRepository>();
                var skillTypeRepo = Mvx.Resolve<ISkillTypeRepository>();
                var surveyRepo = Mvx.Resolve<ISurveyRepository>();
                var surveyGalleryDocRepo = Mvx.Resolve<ISurveyGalleryDocumentAssignRepository>();
                var userRepo = Mvx.Resolve<IUserRepository>();
                var surveyDataRepo = Mvx.Resolve<ISurveyDataRepository>();
                var surveyDataTypeRepo = Mvx.Resolve<ISurveyDataTypeResponseRepository>();
                var locationDataTypeRepo = Mvx.Resolve<ILocationDataTypeResponseRepository>();
                var autoTextRepo = Mvx.Resolve<IAutoTextRepository>();


                actionTypeRepo.DeleteAll();
                assessmentRepo.DeleteAll();
                assessmentTableColumnRepo.DeleteAll();
                assessmentTableDataRepo.DeleteAll();
                assessmentTypeAssetTypeAssignRepo.DeleteAll();
                assessmentTypeRepo.DeleteAll();
                assetAssessmentAssignRepo.DeleteAll();
                assetRepo.DeleteAll();
                assetTypeRepo.DeleteAll();
                correctiveTaskRepo.DeleteAll();
                documentRepo.DeleteAll();
                assessmentDocumentAssignRepo.DeleteAll();
                failureRepo.DeleteAll();
                failureTypeRepo.DeleteAll();
                locationRepo.DeleteAll();
                locationDataRepo.DeleteAll();
                locationSurveyRepo.DeleteAll();
                priorityOffsetRepo.DeleteAll();
                skillTypeRepo.DeleteAll();
                surveyRepo.DeleteAll();
                surveyGalleryDocRepo.DeleteAll();
                userRepo.DeleteAll();
                surveyDataRepo.DeleteAll();
                surveyDataTypeRepo.DeleteAll();
                locationDataTypeRepo.DeleteAll();
                autoTextRepo.DeleteAll();

                // Must stay after userRepo.DeleteAll: in the reverse order the re-added user would
                // be deleted with the rest of the user table.
                userRepo.AddUser(CurrentUser);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Instance method that writes the static ServiceClient, so the value is shared by every
        /// reader of App.ServiceClient rather than kept per App object.
        /// </summary>
        public void InitServiceClient(JsonServiceClient serviceClient)
        {
            App.ServiceClient = serviceClient;
        }

        public void InitAppName(string appName)
        {
            App.AppName=appName;
        }

        /// <summary>
        /// Each local function maps a missing object to "unknown". With nothing set the result is
        /// "App state [Device:unknown User:unknown WebService:unknown]". A device without an Id
        /// shows "no Id", and the service client is only checked for null, showing "ok" when
        /// present.
        /// </summary>
        public static string GetAppState()
        {
            //local function for user friendly Id display
            string deviceIdText(Device device)
            {
                if (device == null) return "unknown";
                if (!device.Id.HasValue) return "no Id";
                return Device.Id.ToString();
            }

            string currentUserUserName(User user)
            {
                if (user == null) return "unknown";
                return user.UserName;
            }

            string serviceClientState(JsonServiceClient serviceClient)
            {
                if (serviceClient == null) return "unknown";
                return "ok";
            }

            return $"App state [Device:{deviceIdText(App.Device)} User:{currentUserUserName(App.CurrentUser)} WebService:{serviceClientState(App.ServiceClient)}]";

        }
    }
}
