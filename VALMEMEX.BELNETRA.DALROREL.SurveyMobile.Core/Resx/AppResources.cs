/*
 * Exposes each string of the embedded AppResources resource as a static property that looks up its
 * key through one shared ResourceManager. The manager is built on first use from the resource's
 * manifest name and the assembly that holds this class. Each property then calls GetString with
 * Culture; when Culture is null, the manager uses the current UI culture. No string is cached, so
 * a change of culture shows at the next read.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx
{
    /// <summary>
    /// The Core's user-facing strings, read from the embedded AppResources.resx for the current UI
    /// culture (or Culture, when set).
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read. Every property goes through that getter,
        /// so the manager is built at the first string lookup.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Internal, so no code outside this assembly creates instances; every member is static in
        /// any case.
        /// </summary>
        internal AppResources()
        {
        }

        /// <summary>
        /// Public, so other code can read keys that have no property here, with the same manager
        /// and the same culture fallback.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The name must be the default namespace, the Resx folder and the file name
                    // joined by dots. If it matches no embedded resource, GetString throws
                    // MissingManifestResourceException at the first lookup. GetTypeInfo reaches
                    // the assembly through the TypeInfo reflection API.
                    _resourceManager = new ResourceManager("VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Null by default, which makes GetString use the current thread's UI culture. Because the
        /// property is static, setting it changes the text of every property below for all callers.
        /// A culture without its own resources falls back toward the neutral ones.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Answer_NA
        {
            // GetString returns null when a key is missing from both the culture's resources and
            // the neutral ones. A property whose key has no entry therefore yields null rather
            // than throwing.
            get { return ResourceManager.GetString("Answer_NA", Culture); }
        }

        public static string Answer_No
        {
            get { return ResourceManager.GetString("Answer_No", Culture); }
        }

        public static string Answer_SeeComments
        {
            get { return ResourceManager.GetString("Answer_SeeComments", Culture); }
        }

        public static string Answer_Yes
        {
            get { return ResourceManager.GetString("Answer_Yes", Culture); }
        }

        public static string Answer_YesWithRecommendations
        {
            get { return ResourceManager.GetString("Answer_YesWithRecommendations", Culture); }
        }

        /// <summary>
        /// AssessmentCount and AssessmentCountMultiple are separate keys. Choosing one by count is
        /// left to the caller, because these properties only return text.
        /// </summary>
        public static string AssessmentCount
        {
            get { return ResourceManager.GetString("AssessmentCount", Culture); }
        }

        public static string AssessmentCountMultiple
        {
            get { return ResourceManager.GetString("AssessmentCountMultiple", Culture); }
        }

        public static string AssetNameAlreadyExists
        {
            get { return ResourceManager.GetString("AssetNameAlreadyExists", Culture); }
        }

        public static string AssetTable
        {
            get { return ResourceManager.GetString("AssetTable", Culture); }
        }

        public static string Certain
        {
            get { return ResourceManager.GetString("Certain", Culture); }
        }

        /// <summary>
        /// Clashing1 and Clashing2 are two independent lookups; any joining of the two is done by
        /// the caller.
        /// </summary>
        public static string Clashing1
        {
            get { return ResourceManager.GetString("Clashing1", Culture); }
        }

        public static string Clashing2
        {
            get { return ResourceManager.GetString("Clashing2", Culture); }
        }

        public static string ConnectedTo
        {
            get { return ResourceManager.GetString("ConnectedTo", Culture); }
        }

        public static string DeviceNotRegistered
        {
            get { return ResourceManager.GetString("DeviceNotRegistered", Culture); }
        }

        public static string EditRow
        {
            get { return ResourceManager.GetString("EditRow", Culture); }
        }

        public static string EditVerticalTable
        {
            get { return ResourceManager.GetString("EditVerticalTable", Culture); }
        }

        public static string EnterName
        {
            get { return ResourceManager.GetString("EnterName", Culture); }
        }

        /// <summary>
        /// EnterName and EnterNamePlantFixture are separate keys, and the choice of which one a
        /// naming prompt uses is made outside this class.
        /// </summary>
        public static string EnterNamePlantFixture
        {
            get { return ResourceManager.GetString("EnterNamePlantFixture", Culture); }
        }

        /// <summary>
        /// The Error_ keys only return message text and record nothing. A view model that keys its
        /// errors by property name, as in an ObservableDictionary, stores the text itself, and a
        /// missing key would store null.
        /// </summary>
        public static string Error_AssessmentNotSet
        {
            get { return ResourceManager.GetString("Error_AssessmentNotSet", Culture); }
        }

        public static string Error_AssetAssignmentNotFound
        {
            get { return ResourceManager.GetString("Error_AssetAssignmentNotFound", Culture); }
        }

        public static string Error_AssetNotSet
        {
            get { return ResourceManager.GetString("Error_AssetNotSet", Culture); }
        }

        public static string Error_BuildingEmpty
        {
            get { return ResourceManager.GetString("Error_BuildingEmpty", Culture); }
        }

        public static string Error_FloorEmpty
        {
            get { return ResourceManager.GetString("Error_FloorEmpty", Culture); }
        }

        public static string Error_NameEmpty
        {
            get { return ResourceManager.GetString("Error_NameEmpty", Culture); }
        }

        public static string Error_RoomEmpty
        {
            get { return ResourceManager.GetString("Error_RoomEmpty", Culture); }
        }

        public static string Error_WrongType
        {
            get { return ResourceManager.GetString("Error_WrongType", Culture); }
        }

        public static string Error_exceeds100char
        {
            get { return ResourceManager.GetString("Error_exceeds100char", Culture); }
        }

        /// <summary>
        /// FailureCount, FailureCountOne, FailureCountMultiple and FailureCountRecommendation are
        /// four separate keys; which one fits a given count is decided outside this class.
        /// </summary>
        public static string FailureCount
        {
            get { return ResourceManager.GetString("FailureCount", Culture); }
        }

        public static string FailureCountMultiple
        {
            get { return ResourceManager.GetString("FailureCountMultiple", Culture); }
        }

        public static string FailureCountOne
        {
            get { return ResourceManager.GetString("FailureCountOne", Culture); }
        }

        public static string FailureCountRecommendation
        {
            get { return ResourceManager.GetString("FailureCountRecommendation", Culture); }
        }

        public static string Fatal_Error
        {
            get { return ResourceManager.GetString("Fatal_Error", Culture); }
        }

        public static string Fatality
        {
            get { return ResourceManager.GetString("Fatality", Culture); }
        }

        /// <summary>
        /// Floor and Room are labels kept apart from Error_FloorEmpty, Error_RoomEmpty,
        /// PleaseSelectFloor and PleaseSelectRoom, so each can be worded on its own in every
        /// culture.
        /// </summary>
        public static string Floor
        {
            get { return ResourceManager.GetString("Floor", Culture); }
        }

        public static string HasErrors
        {
            get { return ResourceManager.GetString("HasErrors", Culture); }
        }

        /// <summary>
        /// Low, Medium, High and VeryHigh are unrelated lookups as far as this class is concerned;
        /// any order or scale among them is kept by the caller.
        /// </summary>
        public static string High
        {
            get { return ResourceManager.GetString("High", Culture); }
        }

        public static string LocationNameAlreadyExists
        {
            get { return ResourceManager.GetString("LocationNameAlreadyExists", Culture); }
        }

        public static string Low
        {
            get { return ResourceManager.GetString("Low", Culture); }
        }

        public static string Medium
        {
            get { return ResourceManager.GetString("Medium", Culture); }
        }

        public static string Minor
        {
            get { return ResourceManager.GetString("Minor", Culture); }
        }

        public static string Moderate
        {
            get { return ResourceManager.GetString("Moderate", Culture); }
        }

        /// <summary>
        /// OneAssetAdded with MultipleAssetsAdded, and OneRowAdded with MultipleRowsAdded, come in
        /// singular and plural pairs; picking by count is up to the caller.
        /// </summary>
        public static string MultipleAssetsAdded
        {
            get { return ResourceManager.GetString("MultipleAssetsAdded", Culture); }
        }

        public static string MultipleRowsAdded
        {
            get { return ResourceManager.GetString("MultipleRowsAdded", Culture); }
        }

        public static string NameAlreadyExists
        {
            get { return ResourceManager.GetString("NameAlreadyExists", Culture); }
        }

        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        public static string NoAssetsAddedQuestion
        {
            get { return ResourceManager.GetString("NoAssetsAddedQuestion", Culture); }
        }

        public static string NoFurtherObservations
        {
            get { return ResourceManager.GetString("NoFurtherObservations", Culture); }
        }

        public static string NoRowsAddedQuestion
        {
            get { return ResourceManager.GetString("NoRowsAddedQuestion", Culture); }
        }

        public static string NonAssetAssesmentView
        {
            get { return ResourceManager.GetString("NonAssetAssesmentView", Culture); }
        }

        public static string NonAssetTable
        {
            get { return ResourceManager.GetString("NonAssetTable", Culture); }
        }

        /// <summary>
        /// NonCompliancePhotos and QuestionPhotos are independent of the Photo_Suffix_ keys, so
        /// rewording a title changes no suffix.
        /// </summary>
        public static string NonCompliancePhotos
        {
            get { return ResourceManager.GetString("NonCompliancePhotos", Culture); }
        }

        public static string None
        {
            get { return ResourceManager.GetString("None", Culture); }
        }

        public static string NotChosen
        {
            get { return ResourceManager.GetString("NotChosen", Culture); }
        }

        public static string NothingCheckIn
        {
            get { return ResourceManager.GetString("NothingCheckIn", Culture); }
        }

        public static string NothingSync
        {
            get { return ResourceManager.GetString("NothingSync", Culture); }
        }

        public static string OneAssetAdded
        {
            get { return ResourceManager.GetString("OneAssetAdded", Culture); }
        }

        public static string OneRowAdded
        {
            get { return ResourceManager.GetString("OneRowAdded", Culture); }
        }

        public static string PageChangedTo
        {
            get { return ResourceManager.GetString("PageChangedTo", Culture); }
        }

        /// <summary>
        /// Photos.GeneratePhotoName puts its suffix between the underscore and the running number.
        /// A suffix read from here depends on the culture, so under another UI culture the same
        /// gallery would get differently named photos. The uniqueness check there only compares
        /// against names already present.
        /// </summary>
        public static string Photo_Suffix_NonCompliance
        {
            get { return ResourceManager.GetString("Photo_Suffix_NonCompliance", Culture); }
        }

        public static string Photo_Suffix_Question
        {
            get { return ResourceManager.GetString("Photo_Suffix_Question", Culture); }
        }

        public static string Photo_Suffix_Survey
        {
            get { return ResourceManager.GetString("Photo_Suffix_Survey", Culture); }
        }

        /// <summary>
        /// The PleaseSelect and PleaseEnter properties take no arguments and return the stored text
        /// as it is; filling in any placeholder that text holds is left to the caller.
        /// </summary>
        public static string PleaseAddNonCompliance
        {
            get { return ResourceManager.GetString("PleaseAddNonCompliance", Culture); }
        }

        public static string PleaseContactSupportDeviceID
        {
            get { return ResourceManager.GetString("PleaseContactSupportDeviceID", Culture); }
        }

        public static string PleaseEnterHazard
        {
            get { return ResourceManager.GetString("PleaseEnterHazard", Culture); }
        }

        public static string PleaseEnterTaskTitle
        {
            get { return ResourceManager.GetString("PleaseEnterTaskTitle", Culture); }
        }

        public static string PleaseSelectAssetType
        {
            get { return ResourceManager.GetString("PleaseSelectAssetType", Culture); }
        }

        public static string PleaseSelectFloor
        {
            get { return ResourceManager.GetString("PleaseSelectFloor", Culture); }
        }

        public static string PleaseSelectFromList
        {
            get { return ResourceManager.GetString("PleaseSelectFromList", Culture); }
        }

        public static string PleaseSelectLocation
        {
            get { return ResourceManager.GetString("PleaseSelectLocation", Culture); }
        }

        public static string PleaseSelectNonCompliance
        {
            get { return ResourceManager.GetString("PleaseSelectNonCompliance", Culture); }
        }

        public static string PleaseSelectOneHeading
        {
            get { return ResourceManager.GetString("PleaseSelectOneHeading", Culture); }
        }

        public static string PleaseSelectPriority
        {
            get { return ResourceManager.GetString("PleaseSelectPriority", Culture); }
        }

        public static string PleaseSelectRecommendation
        {
            get { return ResourceManager.GetString("PleaseSelectRecommendation", Culture); }
        }

        public static string PleaseSelectRoom
        {
            get { return ResourceManager.GetString("PleaseSelectRoom", Culture); }
        }

        public static string PleaseWait
        {
            get { return ResourceManager.GetString("PleaseWait", Culture); }
        }

        public static string PropertyDamage
        {
            get { return ResourceManager.GetString("PropertyDamage", Culture); }
        }

        public static string QuestionPhotos
        {
            get { return ResourceManager.GetString("QuestionPhotos", Culture); }
        }

        public static string Questions
        {
            get { return ResourceManager.GetString("Questions", Culture); }
        }

        public static string Room
        {
            get { return ResourceManager.GetString("Room", Culture); }
        }

        public static string Select
        {
            get { return ResourceManager.GetString("Select", Culture); }
        }

        public static string Serious
        {
            get { return ResourceManager.GetString("Serious", Culture); }
        }

        public static string SurveyNotCache
        {
            get { return ResourceManager.GetString("SurveyNotCache", Culture); }
        }

        /// <summary>
        /// Unknown, UnknownCount and UnknownLocation are three independent keys; none is derived
        /// from another here.
        /// </summary>
        public static string Unknown
        {
            get { return ResourceManager.GetString("Unknown", Culture); }
        }

        public static string UnknownCount
        {
            get { return ResourceManager.GetString("UnknownCount", Culture); }
        }

        public static string UnknownLocation
        {
            get { return ResourceManager.GetString("UnknownLocation", Culture); }
        }

        public static string Unlikely
        {
            get { return ResourceManager.GetString("Unlikely", Culture); }
        }

        public static string VeryHigh
        {
            get { return ResourceManager.GetString("VeryHigh", Culture); }
        }

        /// <summary>
        /// Yes and No are different keys from Answer_Yes and Answer_No, so a culture can word the
        /// two pairs differently even though they are read the same way.
        /// </summary>
        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }

        /// <summary>
        /// next and save_next keep the lowercase of their keys. ResourceManager matches names
        /// case-sensitively unless IgnoreCase is set, which this class never does, so renaming the
        /// key to Next would make this property return null.
        /// </summary>
        public static string next
        {
            get { return ResourceManager.GetString("next", Culture); }
        }

        public static string save_next
        {
            get { return ResourceManager.GetString("save_next", Culture); }
        }
    }
}
