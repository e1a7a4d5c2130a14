// Stand-in for the framework resource ids (Android.Resource) (Mono.Android is not on this machine).
namespace Android
{
    /// <summary>Framework resource ids (values in the 0x01xxxxxx range as on a device).</summary>
    public partial class Resource
    {
        public partial class Attribute
        {
            /// <summary>
            /// Each nested class here declares only a small set of framework ids, while the
            /// Mono.Android Android.Resource class declares many more, so code that uses an id not
            /// listed here will not build against this stub.
            /// </summary>
            public const int AlertDialogIcon = 16843605;
            public const int State_checked = 16842912;
            public const int State_pressed = 16842919;
            public const int State_enabled = 16842910;
            public const int Text = 16843087;
            public const int Id = 16842960;
        }

        public partial class Id
        {
            public const int Background = 16908288;
            public const int Checkbox = 16908289;
            public const int Content = 16908290;
            public const int Edit = 16908291;
            public const int Empty = 16908292;
            public const int Hint = 16908293;
            public const int Icon = 16908294;
            public const int Icon1 = 16908295;
            public const int Icon2 = 16908296;
            public const int Input = 16908297;
            public const int List = 16908298;
            public const int Message = 16908299;
            public const int Primary = 16908300;
            public const int Progress = 16908301;
            public const int SecondaryProgress = 16908303;
            public const int SelectedIcon = 16908302;
            public const int Summary = 16908304;
            public const int Tabcontent = 16908305;
            public const int Tabhost = 16908306;
            public const int Tabs = 16908307;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Title = 16908310;
            public const int Toggle = 16908311;
            public const int Widget_frame = 16908312;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Home = 16908332;
            public const int Custom = 16908331;
        }

        public partial class Layout
        {
            public const int ActivityListItem = 17367040;
            public const int ExpandableListContent = 17367041;
            public const int PreferenceCategory = 17367042;
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SimpleListItemChecked = 17367045;
            public const int SimpleExpandableListItem1 = 17367046;
            public const int SimpleExpandableListItem2 = 17367047;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
            public const int SimpleGalleryItem = 17367051;
            public const int TestListItem = 17367052;
            public const int TwoLineListItem = 17367053;
            public const int BrowserLinkContextHeader = 17367054;
            public const int SimpleListItemSingleChoice = 17367055;
            public const int SimpleListItemMultipleChoice = 17367056;
            public const int SelectDialogItem = 17367057;
            public const int SelectDialogSingleChoice = 17367058;
            public const int SelectDialogMultiChoice = 17367059;
            public const int SimpleListItemActivated1 = 17367062;
            public const int SimpleListItemActivated2 = 17367063;
        }

        public partial class String
        {
            public const int Cancel = 17039360;
            public const int Copy = 17039361;
            public const int CopyUrl = 17039362;
            public const int Cut = 17039363;
            public const int DefaultTextEncoding = 17039364;
            public const int DialogAlertTitle = 17039380;
            public const int EmptyPhoneNumber = 17039365;
            public const int No = 17039369;
            public const int Ok = 17039370;
            public const int Paste = 17039371;
            public const int SelectAll = 17039373;
            public const int Unknown = 17039374;
            public const int UnknownName = 17039375;
            public const int Untitled = 17039376;
            public const int Yes = 17039379;
        }

        public partial class Drawable
        {
            public const int AlertDarkFrame = 17301504;
            public const int AlertLightFrame = 17301505;
            public const int ArrowDownFloat = 17301506;
            public const int ArrowUpFloat = 17301507;
            public const int ButtonDefault = 17301508;
            public const int CheckboxOffBackground = 17301519;
            public const int CheckboxOnBackground = 17301520;
            public const int EditboxBackground = 17301527;
            public const int EditboxBackgroundNormal = 17301528;
            public const int IcDialogAlert = 17301543;
            public const int IcDialogInfo = 17301659;
            public const int IcMenuAdd = 17301555;
            public const int IcMenuCamera = 17301559;
            public const int IcMenuDelete = 17301564;
            public const int IcMenuEdit = 17301566;
            public const int IcMenuSave = 17301582;
            public const int IcMenuPreferences = 17301577;
            public const int Star_big_on = 17301516;
        }

        public partial class Color
        {
            public const int Black = 17170444;
            public const int DarkerGray = 17170432;
            public const int HoloBlueDark = 17170451;
            public const int HoloBlueLight = 17170450;
            public const int HoloGreenLight = 17170452;
            public const int HoloOrangeLight = 17170456;
            public const int HoloRedLight = 17170454;
            public const int Transparent = 17170445;
            public const int White = 17170443;
        }

        public partial class Style
        {
            public const int Theme = 16973829;
            public const int ThemeHoloLight = 16973934;
            public const int ThemeHoloLightDialog = 16973935;
            public const int ThemeDeviceDefaultLightDialog = 16974131;
        }
    }
}
