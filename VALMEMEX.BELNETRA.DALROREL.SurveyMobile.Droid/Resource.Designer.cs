#pragma warning disable 1591

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::Cirrious.MvvmCross.Droid.FullFragging.Resource.String.ApplicationName = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.String.ApplicationName;
            global::Cirrious.MvvmCross.Droid.FullFragging.Resource.String.Hello = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.String.Hello;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxBind = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxBind;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxDropDownItemTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxDropDownItemTemplate;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxItemTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxItemTemplate;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxLang = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxLang;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxSource = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxSource;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Attribute.MvxTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Attribute.MvxTemplate;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Drawable.splash = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Drawable.splash;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Id.MvxBindingTagUnique = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Id.MvxBindingTagUnique;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Layout.FirstView = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Layout.FirstView;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Layout.SplashScreen = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Layout.SplashScreen;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.String.ApplicationName = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.String.ApplicationName;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.String.Hello = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.String.Hello;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Style.Theme_Splash = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Style.Theme_Splash;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxBinding = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxBinding;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxBinding_MvxBind = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxBinding_MvxBind;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxBinding_MvxLang = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxBinding_MvxLang;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxControl = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxControl;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxControl_MvxTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxControl_MvxTemplate;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxImageView = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxImageView;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxImageView_MvxSource = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxImageView_MvxSource;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxListView = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxListView;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxListView_MvxDropDownItemTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxListView_MvxDropDownItemTemplate;
            global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resource.Styleable.MvxListView_MvxItemTemplate = global::VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource.Styleable.MvxListView_MvxItemTemplate;
        }
        
        public partial class Array {
            
            // aapt resource value: 0x7f010000
            public const int asset_defaults = 2130771968;
            
            // aapt resource value: 0x7f010001
            public const int building_defaults = 2130771969;
            
            // aapt resource value: 0x7f010002
            public const int dev_emails = 2130771970;
            
            // aapt resource value: 0x7f010003
            public const int floor_defaults = 2130771971;
            
            // aapt resource value: 0x7f010004
            public const int room_defaults = 2130771972;
            
            // aapt resource value: 0x7f010005
            public const int sync_frequency_text = 2130771973;
            
            // aapt resource value: 0x7f010006
            public const int sync_frequency_values = 2130771974;
            
            static Array() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array() {
            }
        }
        
        public partial class Attribute {
            
            // aapt resource value: 0x7f020006
            public const int debugDraw = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int defaultValue = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int endRange = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int font = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int fontProviderAuthority = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int fontProviderCerts = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int fontProviderFetchStrategy = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int fontProviderFetchTimeout = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int fontProviderPackage = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int fontProviderQuery = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int fontStyle = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int fontWeight = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int horizontalSpacing = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int layout_horizontalSpacing = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int layout_newLine = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int layout_verticalSpacing = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int maxValue = 2130837526;
            
            // aapt resource value: 0x7f020000
            public const int MvxBind = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int MvxDropDownItemTemplate = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int MvxItemTemplate = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int MvxLang = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int MvxSource = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int MvxTemplate = 2130837509;
            
            // aapt resource value: 0x7f020017
            public const int numberPickerDownButtonStyle = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int numberPickerInputTextStyle = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int numberPickerStyle = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int numberPickerUpButtonStyle = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int orientation = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int startRange = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int verticalSpacing = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int wrap = 2130837534;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public partial class Boolean {
            
            // aapt resource value: 0x7f030000
            public const int abc_action_bar_embed_tabs = 2130903040;
            
            static Boolean() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Boolean() {
            }
        }
        
        public partial class Color {
            
            // aapt resource value: 0x7f040000
            public const int bhibackground = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int bhidarkblue = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int bhiheaderblue = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int bhiorange = 2130968579;
            
            // aapt resource value: 0x7f040004
            public const int bhipink = 2130968580;
            
            // aapt resource value: 0x7f040005
            public const int bhired = 2130968581;
            
            // aapt resource value: 0x7f040006
            public const int button_text = 2130968582;
            
            // aapt resource value: 0x7f040007
            public const int holoblue = 2130968583;
            
            // aapt resource value: 0x7f040008
            public const int notification_action_color_filter = 2130968584;
            
            // aapt resource value: 0x7f040009
            public const int notification_icon_bg_color = 2130968585;
            
            // aapt resource value: 0x7f04000a
            public const int notification_material_background_media_default_color = 2130968586;
            
            // aapt resource value: 0x7f04000b
            public const int primary_text_default_material_dark = 2130968587;
            
            // aapt resource value: 0x7f04000c
            public const int red = 2130968588;
            
            // aapt resource value: 0x7f04000d
            public const int ripple_material_light = 2130968589;
            
            // aapt resource value: 0x7f04000e
            public const int rpsgrey = 2130968590;
            
            // aapt resource value: 0x7f04000f
            public const int secondary_text_default_material_dark = 2130968591;
            
            // aapt resource value: 0x7f040010
            public const int secondary_text_default_material_light = 2130968592;
            
            // aapt resource value: 0x7f040011
            public const int textinput = 2130968593;
            
            // aapt resource value: 0x7f040012
            public const int white = 2130968594;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public partial class Dimension {
            
            // aapt resource value: 0x7f050000
            public const int compat_button_inset_horizontal_material = 2131034112;
            
            // aapt resource value: 0x7f050001
            public const int compat_button_inset_vertical_material = 2131034113;
            
            // aapt resource value: 0x7f050002
            public const int compat_button_padding_horizontal_material = 2131034114;
            
            // aapt resource value: 0x7f050003
            public const int compat_button_padding_vertical_material = 2131034115;
            
            // aapt resource value: 0x7f050004
            public const int compat_control_corner_material = 2131034116;
            
            // aapt resource value: 0x7f050005
            public const int notification_action_icon_size = 2131034117;
            
            // aapt resource value: 0x7f050006
            public const int notification_action_text_size = 2131034118;
            
            // aapt resource value: 0x7f050007
            public const int notification_big_circle_margin = 2131034119;
            
            // aapt resource value: 0x7f050008
            public const int notification_content_margin_start = 2131034120;
            
            // aapt resource value: 0x7f050009
            public const int notification_large_icon_height = 2131034121;
            
            // aapt resource value: 0x7f05000a
            public const int notification_large_icon_width = 2131034122;
            
            // aapt resource value: 0x7f05000b
            public const int notification_main_column_padding_top = 2131034123;
            
            // aapt resource value: 0x7f05000c
            public const int notification_media_narrow_margin = 2131034124;
            
            // aapt resource value: 0x7f05000d
            public const int notification_right_icon_size = 2131034125;
            
            // aapt resource value: 0x7f05000e
            public const int notification_right_side_padding_top = 2131034126;
            
            // aapt resource value: 0x7f05000f
            public const int notification_small_icon_background_padding = 2131034127;
            
            // aapt resource value: 0x7f050010
            public const int notification_small_icon_size_as_large = 2131034128;
            
            // aapt resource value: 0x7f050011
            public const int notification_subtext_size = 2131034129;
            
            // aapt resource value: 0x7f050012
            public const int notification_top_pad = 2131034130;
            
            // aapt resource value: 0x7f050013
            public const int notification_top_pad_large_text = 2131034131;
            
            static Dimension() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension() {
            }
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f060001
            public const int bhibutton = 2131099649;
            
            // aapt resource value: 0x7f060000
            public const int dalrorel_button_small = 2131099648;
            
            // aapt resource value: 0x7f060002
            public const int editbox_background_error = 2131099650;
            
            // aapt resource value: 0x7f060003
            public const int frameborder = 2131099651;
            
            // aapt resource value: 0x7f060034
            public const int Icon = 2131099700;
            
            // aapt resource value: 0x7f060004
            public const int ic_action_add = 2131099652;
            
            // aapt resource value: 0x7f060005
            public const int ic_action_camera = 2131099653;
            
            // aapt resource value: 0x7f060006
            public const int ic_action_cancel = 2131099654;
            
            // aapt resource value: 0x7f060007
            public const int ic_action_download = 2131099655;
            
            // aapt resource value: 0x7f060008
            public const int ic_action_edit = 2131099656;
            
            // aapt resource value: 0x7f060009
            public const int ic_action_export = 2131099657;
            
            // aapt resource value: 0x7f06000a
            public const int ic_action_foursquare = 2131099658;
            
            // aapt resource value: 0x7f06000b
            public const int ic_action_frequency = 2131099659;
            
            // aapt resource value: 0x7f06000c
            public const int ic_action_frequency_dark = 2131099660;
            
            // aapt resource value: 0x7f06000d
            public const int ic_action_import = 2131099661;
            
            // aapt resource value: 0x7f06000e
            public const int ic_action_logfile = 2131099662;
            
            // aapt resource value: 0x7f06000f
            public const int ic_action_logfile_dark = 2131099663;
            
            // aapt resource value: 0x7f060010
            public const int ic_action_notification = 2131099664;
            
            // aapt resource value: 0x7f060011
            public const int ic_action_notification_dark = 2131099665;
            
            // aapt resource value: 0x7f060012
            public const int ic_action_picture = 2131099666;
            
            // aapt resource value: 0x7f060013
            public const int ic_action_playback_forw = 2131099667;
            
            // aapt resource value: 0x7f060014
            public const int ic_action_playback_rew = 2131099668;
            
            // aapt resource value: 0x7f060015
            public const int ic_action_reload = 2131099669;
            
            // aapt resource value: 0x7f060016
            public const int ic_action_reload_dark = 2131099670;
            
            // aapt resource value: 0x7f060017
            public const int ic_action_reload_image = 2131099671;
            
            // aapt resource value: 0x7f060018
            public const int ic_action_reset = 2131099672;
            
            // aapt resource value: 0x7f060019
            public const int ic_action_reset_dark = 2131099673;
            
            // aapt resource value: 0x7f06001a
            public const int ic_action_save = 2131099674;
            
            // aapt resource value: 0x7f06001b
            public const int ic_action_save_dark = 2131099675;
            
            // aapt resource value: 0x7f06001c
            public const int ic_action_save_light_blue = 2131099676;
            
            // aapt resource value: 0x7f06001d
            public const int ic_action_settings = 2131099677;
            
            // aapt resource value: 0x7f06001e
            public const int ic_action_settings_dark = 2131099678;
            
            // aapt resource value: 0x7f06001f
            public const int ic_action_share_dark = 2131099679;
            
            // aapt resource value: 0x7f060020
            public const int ic_action_trash = 2131099680;
            
            // aapt resource value: 0x7f060021
            public const int ic_action_upload = 2131099681;
            
            // aapt resource value: 0x7f060022
            public const int ic_action_upload_dark = 2131099682;
            
            // aapt resource value: 0x7f060023
            public const int ic_action_wizard = 2131099683;
            
            // aapt resource value: 0x7f060024
            public const int ic_background = 2131099684;
            
            // aapt resource value: 0x7f060025
            public const int ic_foreground = 2131099685;
            
            // aapt resource value: 0x7f060026
            public const int ic_launcher = 2131099686;
            
            // aapt resource value: 0x7f060027
            public const int ic_launcher_NL = 2131099687;
            
            // aapt resource value: 0x7f060028
            public const int ic_menu_add = 2131099688;
            
            // aapt resource value: 0x7f060029
            public const int ic_menu_add_floor = 2131099689;
            
            // aapt resource value: 0x7f06002a
            public const int ic_menu_add_room = 2131099690;
            
            // aapt resource value: 0x7f06002b
            public const int ic_menu_btn_add = 2131099691;
            
            // aapt resource value: 0x7f06002c
            public const int ic_menu_building = 2131099692;
            
            // aapt resource value: 0x7f06002d
            public const int ic_menu_camera = 2131099693;
            
            // aapt resource value: 0x7f06002e
            public const int ic_menu_download = 2131099694;
            
            // aapt resource value: 0x7f06002f
            public const int ic_menu_edit = 2131099695;
            
            // aapt resource value: 0x7f060030
            public const int ic_menu_note = 2131099696;
            
            // aapt resource value: 0x7f060031
            public const int ic_menu_picture = 2131099697;
            
            // aapt resource value: 0x7f060032
            public const int ic_menu_trash = 2131099698;
            
            // aapt resource value: 0x7f060033
            public const int ic_menu_upload = 2131099699;
            
            // aapt resource value: 0x7f060035
            public const int lock_closed = 2131099701;
            
            // aapt resource value: 0x7f060036
            public const int lock_open = 2131099702;
            
            // aapt resource value: 0x7f060037
            public const int lock_partial = 2131099703;
            
            // aapt resource value: 0x7f060038
            public const int notification_action_background = 2131099704;
            
            // aapt resource value: 0x7f060039
            public const int notification_bg = 2131099705;
            
            // aapt resource value: 0x7f06003a
            public const int notification_bg_low = 2131099706;
            
            // aapt resource value: 0x7f06003b
            public const int notification_bg_low_normal = 2131099707;
            
            // aapt resource value: 0x7f06003c
            public const int notification_bg_low_pressed = 2131099708;
            
            // aapt resource value: 0x7f06003d
            public const int notification_bg_normal = 2131099709;
            
            // aapt resource value: 0x7f06003e
            public const int notification_bg_normal_pressed = 2131099710;
            
            // aapt resource value: 0x7f06003f
            public const int notification_icon_background = 2131099711;
            
            // aapt resource value: 0x7f060040
            public const int notification_template_icon_bg = 2131099712;
            
            // aapt resource value: 0x7f060041
            public const int notification_template_icon_low_bg = 2131099713;
            
            // aapt resource value: 0x7f060042
            public const int notification_tile_bg = 2131099714;
            
            // aapt resource value: 0x7f060043
            public const int notify_panel_notification_icon_bg = 2131099715;
            
            // aapt resource value: 0x7f060044
            public const int rounded_corner = 2131099716;
            
            // aapt resource value: 0x7f060045
            public const int splash = 2131099717;
            
            // aapt resource value: 0x7f060046
            public const int splash_NL = 2131099718;
            
            // aapt resource value: 0x7f060047
            public const int textview_heading_back = 2131099719;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f070008
            public const int action0 = 2131165192;
            
            // aapt resource value: 0x7f07000d
            public const int actions = 2131165197;
            
            // aapt resource value: 0x7f070009
            public const int action_container = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public const int action_divider = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public const int action_image = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public const int action_text = 2131165196;
            
            // aapt resource value: 0x7f07000e
            public const int add_building_floor_room_building = 2131165198;
            
            // aapt resource value: 0x7f07000f
            public const int add_building_floor_room_building_error = 2131165199;
            
            // aapt resource value: 0x7f070010
            public const int add_building_floor_room_building_error_exists = 2131165200;
            
            // aapt resource value: 0x7f070011
            public const int add_building_floor_room_building_label = 2131165201;
            
            // aapt resource value: 0x7f070012
            public const int add_building_floor_room_building_layout = 2131165202;
            
            // aapt resource value: 0x7f070013
            public const int add_building_floor_room_building_wizard = 2131165203;
            
            // aapt resource value: 0x7f070014
            public const int add_building_floor_room_floor = 2131165204;
            
            // aapt resource value: 0x7f070015
            public const int add_building_floor_room_floor_error = 2131165205;
            
            // aapt resource value: 0x7f070016
            public const int add_building_floor_room_floor_error_exists = 2131165206;
            
            // aapt resource value: 0x7f070017
            public const int add_building_floor_room_floor_label = 2131165207;
            
            // aapt resource value: 0x7f070018
            public const int add_building_floor_room_floor_wizard = 2131165208;
            
            // aapt resource value: 0x7f070019
            public const int add_building_floor_room_room = 2131165209;
            
            // aapt resource value: 0x7f07001a
            public const int add_building_floor_room_room_error = 2131165210;
            
            // aapt resource value: 0x7f07001b
            public const int add_building_floor_room_room_error_exists = 2131165211;
            
            // aapt resource value: 0x7f07001c
            public const int add_building_floor_room_room_label = 2131165212;
            
            // aapt resource value: 0x7f07001d
            public const int add_building_floor_room_room_wizard = 2131165213;
            
            // aapt resource value: 0x7f07001e
            public const int add_heading_cancel_button = 2131165214;
            
            // aapt resource value: 0x7f07001f
            public const int add_heading_checkbox = 2131165215;
            
            // aapt resource value: 0x7f070021
            public const int add_heading_listview = 2131165217;
            
            // aapt resource value: 0x7f070020
            public const int add_heading_list_item_name = 2131165216;
            
            // aapt resource value: 0x7f070022
            public const int add_heading_save_button = 2131165218;
            
            // aapt resource value: 0x7f070023
            public const int add_plant_cancel_button = 2131165219;
            
            // aapt resource value: 0x7f070024
            public const int add_plant_save_button = 2131165220;
            
            // aapt resource value: 0x7f070025
            public const int add_vm_asset_layout = 2131165221;
            
            // aapt resource value: 0x7f070026
            public const int assessment_gallery_details = 2131165222;
            
            // aapt resource value: 0x7f070027
            public const int assessment_gallery_empty = 2131165223;
            
            // aapt resource value: 0x7f070028
            public const int assessment_gallery_gridview = 2131165224;
            
            // aapt resource value: 0x7f070029
            public const int assessment_select_photo = 2131165225;
            
            // aapt resource value: 0x7f07002a
            public const int assessment_take_photo = 2131165226;
            
            // aapt resource value: 0x7f070000
            public const int AssetAssessments = 2131165184;
            
            // aapt resource value: 0x7f070031
            public const int asset_assessments_add_assessment = 2131165233;
            
            // aapt resource value: 0x7f070032
            public const int asset_assessments_delete_assessment = 2131165234;
            
            // aapt resource value: 0x7f07002b
            public const int asset_assessment_buttons = 2131165227;
            
            // aapt resource value: 0x7f07002c
            public const int asset_assessment_question_answer_wizard = 2131165228;
            
            // aapt resource value: 0x7f07002d
            public const int asset_assessment_question_item_answer = 2131165229;
            
            // aapt resource value: 0x7f07002e
            public const int asset_assessment_question_item_question = 2131165230;
            
            // aapt resource value: 0x7f07002f
            public const int asset_assessment_reset = 2131165231;
            
            // aapt resource value: 0x7f070030
            public const int asset_assessment_save = 2131165232;
            
            // aapt resource value: 0x7f070033
            public const int asset_cancel_button = 2131165235;
            
            // aapt resource value: 0x7f070034
            public const int asset_save_button = 2131165236;
            
            // aapt resource value: 0x7f070035
            public const int asset_table_listview = 2131165237;
            
            // aapt resource value: 0x7f070036
            public const int asset_table_menu_locations = 2131165238;
            
            // aapt resource value: 0x7f070037
            public const int asset_type_list_item_name = 2131165239;
            
            // aapt resource value: 0x7f070038
            public const int asset_vm_building_button = 2131165240;
            
            // aapt resource value: 0x7f070039
            public const int asset_vm_building_label = 2131165241;
            
            // aapt resource value: 0x7f07003a
            public const int asset_vm_button_divider = 2131165242;
            
            // aapt resource value: 0x7f07003b
            public const int asset_vm_floor_button = 2131165243;
            
            // aapt resource value: 0x7f07003c
            public const int asset_vm_floor_label = 2131165244;
            
            // aapt resource value: 0x7f07003d
            public const int asset_vm_name = 2131165245;
            
            // aapt resource value: 0x7f07003e
            public const int asset_vm_name_error = 2131165246;
            
            // aapt resource value: 0x7f07003f
            public const int asset_vm_name_exists_error = 2131165247;
            
            // aapt resource value: 0x7f070040
            public const int asset_vm_name_label = 2131165248;
            
            // aapt resource value: 0x7f070041
            public const int asset_vm_name_wizard = 2131165249;
            
            // aapt resource value: 0x7f070042
            public const int asset_vm_room_button = 2131165250;
            
            // aapt resource value: 0x7f070043
            public const int asset_vm_room_error = 2131165251;
            
            // aapt resource value: 0x7f070044
            public const int asset_vm_room_label = 2131165252;
            
            // aapt resource value: 0x7f070045
            public const int asset_vm_type_button = 2131165253;
            
            // aapt resource value: 0x7f070046
            public const int asset_vm_type_button_disabled = 2131165254;
            
            // aapt resource value: 0x7f070047
            public const int asset_vm_type_error = 2131165255;
            
            // aapt resource value: 0x7f070048
            public const int asset_vm_type_label = 2131165256;
            
            // aapt resource value: 0x7f070049
            public const int @async = 2131165257;
            
            // aapt resource value: 0x7f07004a
            public const int blocking = 2131165258;
            
            // aapt resource value: 0x7f07004b
            public const int building_locked_icon = 2131165259;
            
            // aapt resource value: 0x7f07004c
            public const int building_select_checkbox = 2131165260;
            
            // aapt resource value: 0x7f07004d
            public const int building_select_list = 2131165261;
            
            // aapt resource value: 0x7f07004e
            public const int building_select_name = 2131165262;
            
            // aapt resource value: 0x7f07004f
            public const int buttons = 2131165263;
            
            // aapt resource value: 0x7f070050
            public const int cancel_action = 2131165264;
            
            // aapt resource value: 0x7f070056
            public const int checkin_menu_checkin_survey = 2131165270;
            
            // aapt resource value: 0x7f070057
            public const int checkin_menu_sync_survey = 2131165271;
            
            // aapt resource value: 0x7f070058
            public const int checkin_menu_sync_survey_images = 2131165272;
            
            // aapt resource value: 0x7f070001
            public const int CheckOutSurveysMenuItem = 2131165185;
            
            // aapt resource value: 0x7f070059
            public const int checkout_client_select_button = 2131165273;
            
            // aapt resource value: 0x7f07005a
            public const int checkout_listview = 2131165274;
            
            // aapt resource value: 0x7f07005b
            public const int checkout_location_locked_icon = 2131165275;
            
            // aapt resource value: 0x7f07005c
            public const int checkout_select_survey_checkbox = 2131165276;
            
            // aapt resource value: 0x7f07005d
            public const int checkout_survey_list_item_survey_projectcode_and_date = 2131165277;
            
            // aapt resource value: 0x7f07005e
            public const int checkout_survey_list_item_survey_site_name = 2131165278;
            
            // aapt resource value: 0x7f070051
            public const int check_in_image_warn = 2131165265;
            
            // aapt resource value: 0x7f070052
            public const int check_in_message = 2131165266;
            
            // aapt resource value: 0x7f070053
            public const int check_out_context_item = 2131165267;
            
            // aapt resource value: 0x7f070054
            public const int check_out_menu_checkout_survey = 2131165268;
            
            // aapt resource value: 0x7f070055
            public const int check_out_menu_checkout_surveys = 2131165269;
            
            // aapt resource value: 0x7f07005f
            public const int chronometer = 2131165279;
            
            // aapt resource value: 0x7f070060
            public const int closed_on_tour_checkbox = 2131165280;
            
            // aapt resource value: 0x7f070061
            public const int copyloc_cancel_button = 2131165281;
            
            // aapt resource value: 0x7f070062
            public const int copyloc_save_button = 2131165282;
            
            // aapt resource value: 0x7f070063
            public const int copyloc_vm_building_label = 2131165283;
            
            // aapt resource value: 0x7f070064
            public const int copyloc_vm_button_divider = 2131165284;
            
            // aapt resource value: 0x7f070065
            public const int copyloc_vm_floor_button = 2131165285;
            
            // aapt resource value: 0x7f070066
            public const int copyloc_vm_floor_error = 2131165286;
            
            // aapt resource value: 0x7f070067
            public const int copyloc_vm_floor_label = 2131165287;
            
            // aapt resource value: 0x7f070068
            public const int copyloc_vm_name = 2131165288;
            
            // aapt resource value: 0x7f070069
            public const int copyloc_vm_name_error = 2131165289;
            
            // aapt resource value: 0x7f07006a
            public const int copyloc_vm_name_exists_error = 2131165290;
            
            // aapt resource value: 0x7f07006b
            public const int copyloc_vm_name_label = 2131165291;
            
            // aapt resource value: 0x7f07006c
            public const int corrective_menu_delete = 2131165292;
            
            // aapt resource value: 0x7f07006d
            public const int corrective_title_error = 2131165293;
            
            // aapt resource value: 0x7f07006e
            public const int download_cover_photo = 2131165294;
            
            // aapt resource value: 0x7f07006f
            public const int end_padder = 2131165295;
            
            // aapt resource value: 0x7f070072
            public const int failure_buttons = 2131165298;
            
            // aapt resource value: 0x7f070070
            public const int failure_button_reset = 2131165296;
            
            // aapt resource value: 0x7f070071
            public const int failure_button_save = 2131165297;
            
            // aapt resource value: 0x7f070073
            public const int failure_edit_menu_add = 2131165299;
            
            // aapt resource value: 0x7f070074
            public const int failure_edit_menu_delete = 2131165300;
            
            // aapt resource value: 0x7f070075
            public const int failure_gallery_empty = 2131165301;
            
            // aapt resource value: 0x7f070076
            public const int failure_gallery_gridview = 2131165302;
            
            // aapt resource value: 0x7f070078
            public const int failure_listview = 2131165304;
            
            // aapt resource value: 0x7f070077
            public const int failure_list_menu_add = 2131165303;
            
            // aapt resource value: 0x7f070079
            public const int failure_recommendation_error = 2131165305;
            
            // aapt resource value: 0x7f07007a
            public const int failure_root = 2131165306;
            
            // aapt resource value: 0x7f07007b
            public const int failure_type_cancel_button = 2131165307;
            
            // aapt resource value: 0x7f07007c
            public const int forever = 2131165308;
            
            // aapt resource value: 0x7f07007d
            public const int fragment_container = 2131165309;
            
            // aapt resource value: 0x7f07007e
            public const int hazard_error = 2131165310;
            
            // aapt resource value: 0x7f070081
            public const int headings_list = 2131165313;
            
            // aapt resource value: 0x7f070082
            public const int headings_menu_add_heading = 2131165314;
            
            // aapt resource value: 0x7f070083
            public const int headings_menu_remove_heading = 2131165315;
            
            // aapt resource value: 0x7f07007f
            public const int heading_list_item_name = 2131165311;
            
            // aapt resource value: 0x7f070080
            public const int heading_list_item_section = 2131165312;
            
            // aapt resource value: 0x7f070084
            public const int horizontal = 2131165316;
            
            // aapt resource value: 0x7f070085
            public const int icon = 2131165317;
            
            // aapt resource value: 0x7f070086
            public const int icon_group = 2131165318;
            
            // aapt resource value: 0x7f070087
            public const int info = 2131165319;
            
            // aapt resource value: 0x7f070088
            public const int italic = 2131165320;
            
            // aapt resource value: 0x7f070089
            public const int label_empty = 2131165321;
            
            // aapt resource value: 0x7f07008a
            public const int label_empty2 = 2131165322;
            
            // aapt resource value: 0x7f07008b
            public const int line1 = 2131165323;
            
            // aapt resource value: 0x7f07008c
            public const int line3 = 2131165324;
            
            // aapt resource value: 0x7f07008f
            public const int locationData_buttons = 2131165327;
            
            // aapt resource value: 0x7f07008d
            public const int locationData_button_cancel = 2131165325;
            
            // aapt resource value: 0x7f07008e
            public const int locationData_button_save = 2131165326;
            
            // aapt resource value: 0x7f070090
            public const int locationData_root = 2131165328;
            
            // aapt resource value: 0x7f070002
            public const int LocationDateTextEntry = 2131165186;
            
            // aapt resource value: 0x7f070091
            public const int location_cancel_button = 2131165329;
            
            // aapt resource value: 0x7f070092
            public const int location_context_menu_copy = 2131165330;
            
            // aapt resource value: 0x7f070093
            public const int location_context_menu_delete = 2131165331;
            
            // aapt resource value: 0x7f070094
            public const int location_context_menu_edit = 2131165332;
            
            // aapt resource value: 0x7f070095
            public const int location_context_menu_move = 2131165333;
            
            // aapt resource value: 0x7f070096
            public const int location_menu_save = 2131165334;
            
            // aapt resource value: 0x7f070097
            public const int location_name = 2131165335;
            
            // aapt resource value: 0x7f070098
            public const int location_name_error = 2131165336;
            
            // aapt resource value: 0x7f070099
            public const int location_name_exists_error = 2131165337;
            
            // aapt resource value: 0x7f07009a
            public const int location_name_label = 2131165338;
            
            // aapt resource value: 0x7f07009b
            public const int location_name_wizard = 2131165339;
            
            // aapt resource value: 0x7f07009c
            public const int location_order = 2131165340;
            
            // aapt resource value: 0x7f07009d
            public const int location_order_label = 2131165341;
            
            // aapt resource value: 0x7f07009e
            public const int location_save_button = 2131165342;
            
            // aapt resource value: 0x7f07009f
            public const int login_build_number_label = 2131165343;
            
            // aapt resource value: 0x7f0700a0
            public const int login_device_allowed = 2131165344;
            
            // aapt resource value: 0x7f0700a1
            public const int login_device_allowed_label = 2131165345;
            
            // aapt resource value: 0x7f0700a2
            public const int login_device_build_number = 2131165346;
            
            // aapt resource value: 0x7f0700a3
            public const int login_device_id = 2131165347;
            
            // aapt resource value: 0x7f0700a4
            public const int login_device_id_label = 2131165348;
            
            // aapt resource value: 0x7f0700a5
            public const int login_device_name = 2131165349;
            
            // aapt resource value: 0x7f0700a6
            public const int login_device_name_label = 2131165350;
            
            // aapt resource value: 0x7f0700a7
            public const int login_device_test_changeset_flag = 2131165351;
            
            // aapt resource value: 0x7f0700a8
            public const int login_device_test_webservice_flag = 2131165352;
            
            // aapt resource value: 0x7f0700a9
            public const int login_device_version_name = 2131165353;
            
            // aapt resource value: 0x7f0700aa
            public const int login_login_button = 2131165354;
            
            // aapt resource value: 0x7f0700ab
            public const int login_register_button = 2131165355;
            
            // aapt resource value: 0x7f0700ac
            public const int login_version_name_label = 2131165356;
            
            // aapt resource value: 0x7f0700ad
            public const int media_actions = 2131165357;
            
            // aapt resource value: 0x7f0700ae
            public const int move_location_building_button = 2131165358;
            
            // aapt resource value: 0x7f0700af
            public const int move_location_building_label = 2131165359;
            
            // aapt resource value: 0x7f0700b0
            public const int move_location_floor_button = 2131165360;
            
            // aapt resource value: 0x7f0700b1
            public const int move_location_floor_label = 2131165361;
            
            // aapt resource value: 0x7f070003
            public const int MvxBindingTagUnique = 2131165187;
            
            // aapt resource value: 0x7f0700b2
            public const int non_asset_assessment_question_answer_wizard = 2131165362;
            
            // aapt resource value: 0x7f0700b3
            public const int non_asset_assessment_question_item_answer = 2131165363;
            
            // aapt resource value: 0x7f0700b4
            public const int non_asset_assessment_question_item_question = 2131165364;
            
            // aapt resource value: 0x7f0700b5
            public const int non_asset_menu_delete = 2131165365;
            
            // aapt resource value: 0x7f0700b6
            public const int non_asset_questions_list = 2131165366;
            
            // aapt resource value: 0x7f0700b7
            public const int non_asset_table_listview = 2131165367;
            
            // aapt resource value: 0x7f0700b8
            public const int non_asset_table_menu_add = 2131165368;
            
            // aapt resource value: 0x7f0700b9
            public const int normal = 2131165369;
            
            // aapt resource value: 0x7f0700ba
            public const int notification_background = 2131165370;
            
            // aapt resource value: 0x7f0700bb
            public const int notification_main_column = 2131165371;
            
            // aapt resource value: 0x7f0700bc
            public const int notification_main_column_container = 2131165372;
            
            // aapt resource value: 0x7f0700bd
            public const int plant_name_error = 2131165373;
            
            // aapt resource value: 0x7f0700be
            public const int plant_name_exists_error = 2131165374;
            
            // aapt resource value: 0x7f0700bf
            public const int plant_selected_error = 2131165375;
            
            // aapt resource value: 0x7f0700c0
            public const int priority_error = 2131165376;
            
            // aapt resource value: 0x7f0700c4
            public const int questions_buttons = 2131165380;
            
            // aapt resource value: 0x7f0700c1
            public const int questions_button_reset = 2131165377;
            
            // aapt resource value: 0x7f0700c2
            public const int questions_button_save = 2131165378;
            
            // aapt resource value: 0x7f0700c3
            public const int questions_button_save_next = 2131165379;
            
            // aapt resource value: 0x7f0700c5
            public const int questions_root = 2131165381;
            
            // aapt resource value: 0x7f0700c6
            public const int radioGroup1 = 2131165382;
            
            // aapt resource value: 0x7f0700c7
            public const int radio_plant_existing = 2131165383;
            
            // aapt resource value: 0x7f0700c8
            public const int radio_plant_new = 2131165384;
            
            // aapt resource value: 0x7f0700c9
            public const int right_icon = 2131165385;
            
            // aapt resource value: 0x7f0700ca
            public const int right_side = 2131165386;
            
            // aapt resource value: 0x7f0700cb
            public const int select_all_heading_button = 2131165387;
            
            // aapt resource value: 0x7f0700cc
            public const int select_client_layout = 2131165388;
            
            // aapt resource value: 0x7f0700cd
            public const int select_cover_photo = 2131165389;
            
            // aapt resource value: 0x7f0700ce
            public const int select_failure_type__listview = 2131165390;
            
            // aapt resource value: 0x7f0700cf
            public const int select_none_heading_button = 2131165391;
            
            // aapt resource value: 0x7f0700d0
            public const int status_bar_latest_event_content = 2131165392;
            
            // aapt resource value: 0x7f070004
            public const int SurveyAssets = 2131165188;
            
            // aapt resource value: 0x7f0700d1
            public const int surveyData_root = 2131165393;
            
            // aapt resource value: 0x7f070005
            public const int SurveyDateTextEntry = 2131165189;
            
            // aapt resource value: 0x7f070006
            public const int SurveyLocations = 2131165190;
            
            // aapt resource value: 0x7f070007
            public const int Surveys = 2131165191;
            
            // aapt resource value: 0x7f070144
            public const int surveys_menu_settings_item = 2131165508;
            
            // aapt resource value: 0x7f070145
            public const int surveys_menu_sync_all_item = 2131165509;
            
            // aapt resource value: 0x7f0700d2
            public const int survey_assessment_asset_context_menu_copy = 2131165394;
            
            // aapt resource value: 0x7f0700d3
            public const int survey_assessment_asset_context_menu_delete = 2131165395;
            
            // aapt resource value: 0x7f0700d4
            public const int survey_assessment_asset_context_menu_edit = 2131165396;
            
            // aapt resource value: 0x7f0700d5
            public const int survey_assessment_menu_add_asset = 2131165397;
            
            // aapt resource value: 0x7f0700d6
            public const int survey_assessment_menu_add_building = 2131165398;
            
            // aapt resource value: 0x7f0700d7
            public const int survey_assessment_menu_add_locations = 2131165399;
            
            // aapt resource value: 0x7f0700d8
            public const int survey_assessment_menu_go_to_survey_gallery = 2131165400;
            
            // aapt resource value: 0x7f0700d9
            public const int survey_assessment_menu_notes = 2131165401;
            
            // aapt resource value: 0x7f0700da
            public const int survey_assessment_menu_take_gallery_photo = 2131165402;
            
            // aapt resource value: 0x7f0700db
            public const int survey_assessment_survey_consultant_notes = 2131165403;
            
            // aapt resource value: 0x7f0700dc
            public const int survey_asset_list_item_name = 2131165404;
            
            // aapt resource value: 0x7f0700dd
            public const int survey_asset_list_item_type = 2131165405;
            
            // aapt resource value: 0x7f0700de
            public const int survey_checkin_assessment_photo_row = 2131165406;
            
            // aapt resource value: 0x7f0700df
            public const int survey_checkin_assessment_photo_row_deleted_cell = 2131165407;
            
            // aapt resource value: 0x7f0700e0
            public const int survey_checkin_assessment_photo_row_item_cell = 2131165408;
            
            // aapt resource value: 0x7f0700e1
            public const int survey_checkin_assessment_photo_row_new_cell = 2131165409;
            
            // aapt resource value: 0x7f0700e2
            public const int survey_checkin_assessment_photo_row_total_cell = 2131165410;
            
            // aapt resource value: 0x7f0700e3
            public const int survey_checkin_assessment_photo_row_updated_cell = 2131165411;
            
            // aapt resource value: 0x7f0700e4
            public const int survey_checkin_assessments_row = 2131165412;
            
            // aapt resource value: 0x7f0700e5
            public const int survey_checkin_assessments_row_deleted_cell = 2131165413;
            
            // aapt resource value: 0x7f0700e6
            public const int survey_checkin_assessments_row_item_cell = 2131165414;
            
            // aapt resource value: 0x7f0700e7
            public const int survey_checkin_assessments_row_new_cell = 2131165415;
            
            // aapt resource value: 0x7f0700e8
            public const int survey_checkin_assessments_row_total_cell = 2131165416;
            
            // aapt resource value: 0x7f0700e9
            public const int survey_checkin_assessments_row_updated_cell = 2131165417;
            
            // aapt resource value: 0x7f0700ea
            public const int survey_checkin_assets_row = 2131165418;
            
            // aapt resource value: 0x7f0700eb
            public const int survey_checkin_assets_row_deleted_cell = 2131165419;
            
            // aapt resource value: 0x7f0700ec
            public const int survey_checkin_assets_row_item_cell = 2131165420;
            
            // aapt resource value: 0x7f0700ed
            public const int survey_checkin_assets_row_new_cell = 2131165421;
            
            // aapt resource value: 0x7f0700ee
            public const int survey_checkin_assets_row_total_cell = 2131165422;
            
            // aapt resource value: 0x7f0700ef
            public const int survey_checkin_assets_row_updated_cell = 2131165423;
            
            // aapt resource value: 0x7f0700f0
            public const int survey_checkin_document_row = 2131165424;
            
            // aapt resource value: 0x7f0700f1
            public const int survey_checkin_document_row_deleted_cell = 2131165425;
            
            // aapt resource value: 0x7f0700f2
            public const int survey_checkin_document_row_item_cell = 2131165426;
            
            // aapt resource value: 0x7f0700f3
            public const int survey_checkin_document_row_new_cell = 2131165427;
            
            // aapt resource value: 0x7f0700f4
            public const int survey_checkin_document_row_total_cell = 2131165428;
            
            // aapt resource value: 0x7f0700f5
            public const int survey_checkin_document_row_updated_cell = 2131165429;
            
            // aapt resource value: 0x7f0700f6
            public const int survey_checkin_failure_row = 2131165430;
            
            // aapt resource value: 0x7f0700f7
            public const int survey_checkin_failure_row_item_cell = 2131165431;
            
            // aapt resource value: 0x7f0700f8
            public const int survey_checkin_failure_row_new_cell = 2131165432;
            
            // aapt resource value: 0x7f0700f9
            public const int survey_checkin_failure_row_total_cell = 2131165433;
            
            // aapt resource value: 0x7f0700fa
            public const int survey_checkin_gallery_row = 2131165434;
            
            // aapt resource value: 0x7f0700fb
            public const int survey_checkin_gallery_row_deleted_cell = 2131165435;
            
            // aapt resource value: 0x7f0700fc
            public const int survey_checkin_gallery_row_item_cell = 2131165436;
            
            // aapt resource value: 0x7f0700fd
            public const int survey_checkin_gallery_row_new_cell = 2131165437;
            
            // aapt resource value: 0x7f0700fe
            public const int survey_checkin_gallery_row_total_cell = 2131165438;
            
            // aapt resource value: 0x7f0700ff
            public const int survey_checkin_gallery_row_updated_cell = 2131165439;
            
            // aapt resource value: 0x7f070100
            public const int survey_checkin_header_row = 2131165440;
            
            // aapt resource value: 0x7f070101
            public const int survey_checkin_header_row_deleted_cell = 2131165441;
            
            // aapt resource value: 0x7f070102
            public const int survey_checkin_header_row_item_cell = 2131165442;
            
            // aapt resource value: 0x7f070103
            public const int survey_checkin_header_row_new_cell = 2131165443;
            
            // aapt resource value: 0x7f070104
            public const int survey_checkin_header_row_total_cell = 2131165444;
            
            // aapt resource value: 0x7f070105
            public const int survey_checkin_header_row_updated_cell = 2131165445;
            
            // aapt resource value: 0x7f070106
            public const int survey_checkin_location_data_row = 2131165446;
            
            // aapt resource value: 0x7f070107
            public const int survey_checkin_location_data_row_deleted_cell = 2131165447;
            
            // aapt resource value: 0x7f070108
            public const int survey_checkin_location_data_row_item_cell = 2131165448;
            
            // aapt resource value: 0x7f070109
            public const int survey_checkin_location_data_row_new_cell = 2131165449;
            
            // aapt resource value: 0x7f07010a
            public const int survey_checkin_location_data_row_total_cell = 2131165450;
            
            // aapt resource value: 0x7f07010b
            public const int survey_checkin_location_data_row_updated_cell = 2131165451;
            
            // aapt resource value: 0x7f07010c
            public const int survey_checkin_location_row = 2131165452;
            
            // aapt resource value: 0x7f07010d
            public const int survey_checkin_location_row_deleted_cell = 2131165453;
            
            // aapt resource value: 0x7f07010e
            public const int survey_checkin_location_row_item_cell = 2131165454;
            
            // aapt resource value: 0x7f07010f
            public const int survey_checkin_location_row_new_cell = 2131165455;
            
            // aapt resource value: 0x7f070110
            public const int survey_checkin_location_row_total_cell = 2131165456;
            
            // aapt resource value: 0x7f070111
            public const int survey_checkin_location_row_updated_cell = 2131165457;
            
            // aapt resource value: 0x7f070112
            public const int survey_checkin_survey_data_row = 2131165458;
            
            // aapt resource value: 0x7f070113
            public const int survey_checkin_survey_data_row_deleted_cell = 2131165459;
            
            // aapt resource value: 0x7f070114
            public const int survey_checkin_survey_data_row_item_cell = 2131165460;
            
            // aapt resource value: 0x7f070115
            public const int survey_checkin_survey_data_row_new_cell = 2131165461;
            
            // aapt resource value: 0x7f070116
            public const int survey_checkin_survey_data_row_total_cell = 2131165462;
            
            // aapt resource value: 0x7f070117
            public const int survey_checkin_survey_data_row_updated_cell = 2131165463;
            
            // aapt resource value: 0x7f070118
            public const int survey_checkin_survey_failure_updated_cell = 2131165464;
            
            // aapt resource value: 0x7f070119
            public const int survey_checkin_survey_row = 2131165465;
            
            // aapt resource value: 0x7f07011a
            public const int survey_checkin_survey_row_deleted_cell = 2131165466;
            
            // aapt resource value: 0x7f07011b
            public const int survey_checkin_survey_row_item_cell = 2131165467;
            
            // aapt resource value: 0x7f07011c
            public const int survey_checkin_survey_row_new_cell = 2131165468;
            
            // aapt resource value: 0x7f07011d
            public const int survey_checkin_survey_row_total_cell = 2131165469;
            
            // aapt resource value: 0x7f07011e
            public const int survey_checkin_survey_row_updated_cell = 2131165470;
            
            // aapt resource value: 0x7f07011f
            public const int survey_checkin_tabledata_row = 2131165471;
            
            // aapt resource value: 0x7f070120
            public const int survey_checkin_tabledata_row_deleted_cell = 2131165472;
            
            // aapt resource value: 0x7f070121
            public const int survey_checkin_tabledata_row_item_cell = 2131165473;
            
            // aapt resource value: 0x7f070122
            public const int survey_checkin_tabledata_row_new_cell = 2131165474;
            
            // aapt resource value: 0x7f070123
            public const int survey_checkin_tabledata_row_total_cell = 2131165475;
            
            // aapt resource value: 0x7f070124
            public const int survey_checkin_tabledata_row_updated_cell = 2131165476;
            
            // aapt resource value: 0x7f070125
            public const int survey_context_menu_checkin = 2131165477;
            
            // aapt resource value: 0x7f070126
            public const int survey_context_menu_delete = 2131165478;
            
            // aapt resource value: 0x7f070127
            public const int survey_context_menu_edit = 2131165479;
            
            // aapt resource value: 0x7f070128
            public const int survey_edit_assessor = 2131165480;
            
            // aapt resource value: 0x7f070129
            public const int survey_edit_assessor_label = 2131165481;
            
            // aapt resource value: 0x7f07012a
            public const int survey_edit_cover_photo_available = 2131165482;
            
            // aapt resource value: 0x7f07012b
            public const int survey_edit_coverphoto_label = 2131165483;
            
            // aapt resource value: 0x7f07012c
            public const int survey_edit_project = 2131165484;
            
            // aapt resource value: 0x7f07012d
            public const int survey_edit_project_label = 2131165485;
            
            // aapt resource value: 0x7f07012e
            public const int survey_edit_site = 2131165486;
            
            // aapt resource value: 0x7f07012f
            public const int survey_edit_site_label = 2131165487;
            
            // aapt resource value: 0x7f070130
            public const int survey_gallery_context_menu_debug = 2131165488;
            
            // aapt resource value: 0x7f070131
            public const int survey_gallery_context_menu_delete = 2131165489;
            
            // aapt resource value: 0x7f070132
            public const int survey_gallery_context_menu_download = 2131165490;
            
            // aapt resource value: 0x7f070133
            public const int survey_gallery_empty = 2131165491;
            
            // aapt resource value: 0x7f070134
            public const int survey_gallery_gridview = 2131165492;
            
            // aapt resource value: 0x7f070135
            public const int survey_list_item_survey_projectcode_and_date = 2131165493;
            
            // aapt resource value: 0x7f070136
            public const int survey_list_item_survey_site_name = 2131165494;
            
            // aapt resource value: 0x7f070137
            public const int survey_locations_list_item_count = 2131165495;
            
            // aapt resource value: 0x7f070138
            public const int survey_locations_list_item_name = 2131165496;
            
            // aapt resource value: 0x7f070139
            public const int survey_menu_check_in_button = 2131165497;
            
            // aapt resource value: 0x7f07013a
            public const int survey_menu_edit_headings_button = 2131165498;
            
            // aapt resource value: 0x7f07013c
            public const int survey_menu_edit_locations_button = 2131165500;
            
            // aapt resource value: 0x7f07013b
            public const int survey_menu_edit_location_data_button = 2131165499;
            
            // aapt resource value: 0x7f07013d
            public const int survey_menu_edit_survey_button = 2131165501;
            
            // aapt resource value: 0x7f07013e
            public const int survey_menu_gallery = 2131165502;
            
            // aapt resource value: 0x7f07013f
            public const int survey_menu_project = 2131165503;
            
            // aapt resource value: 0x7f070140
            public const int survey_menu_project_label = 2131165504;
            
            // aapt resource value: 0x7f070141
            public const int survey_menu_save = 2131165505;
            
            // aapt resource value: 0x7f070142
            public const int survey_menu_site = 2131165506;
            
            // aapt resource value: 0x7f070143
            public const int survey_menu_site_label = 2131165507;
            
            // aapt resource value: 0x7f070146
            public const int take_cover_photo = 2131165510;
            
            // aapt resource value: 0x7f070147
            public const int take_gallery_photo_description = 2131165511;
            
            // aapt resource value: 0x7f070148
            public const int take_gallery_photo_layout = 2131165512;
            
            // aapt resource value: 0x7f070149
            public const int take_gallery_photo_name = 2131165513;
            
            // aapt resource value: 0x7f07014a
            public const int task_title_error = 2131165514;
            
            // aapt resource value: 0x7f07014b
            public const int text = 2131165515;
            
            // aapt resource value: 0x7f07014c
            public const int text2 = 2131165516;
            
            // aapt resource value: 0x7f07014d
            public const int textView1 = 2131165517;
            
            // aapt resource value: 0x7f07014e
            public const int time = 2131165518;
            
            // aapt resource value: 0x7f07014f
            public const int title = 2131165519;
            
            // aapt resource value: 0x7f070150
            public const int userName = 2131165520;
            
            // aapt resource value: 0x7f070151
            public const int vertical = 2131165521;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Integer {
            
            // aapt resource value: 0x7f080000
            public const int cancel_button_image_alpha = 2131230720;
            
            // aapt resource value: 0x7f080001
            public const int status_bar_notification_info_maxnum = 2131230721;
            
            static Integer() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f090000
            public const int add_building_floor_room_layout = 2131296256;
            
            // aapt resource value: 0x7f090001
            public const int add_heading_layout = 2131296257;
            
            // aapt resource value: 0x7f090002
            public const int add_heading_list_item_layout = 2131296258;
            
            // aapt resource value: 0x7f090003
            public const int add_plant_fixtures_layout = 2131296259;
            
            // aapt resource value: 0x7f090004
            public const int assessment_gallery_layout = 2131296260;
            
            // aapt resource value: 0x7f09000b
            public const int AssetAssessmentLayout = 2131296267;
            
            // aapt resource value: 0x7f09000c
            public const int AssetAssessmentQuestionItem = 2131296268;
            
            // aapt resource value: 0x7f09000d
            public const int AssetAssessmentsLayout = 2131296269;
            
            // aapt resource value: 0x7f090005
            public const int asset_copy_layout = 2131296261;
            
            // aapt resource value: 0x7f090006
            public const int asset_layout = 2131296262;
            
            // aapt resource value: 0x7f090007
            public const int asset_table_layout = 2131296263;
            
            // aapt resource value: 0x7f090008
            public const int asset_table_row_layout = 2131296264;
            
            // aapt resource value: 0x7f090009
            public const int asset_type_listitem = 2131296265;
            
            // aapt resource value: 0x7f09000a
            public const int asset_type_select = 2131296266;
            
            // aapt resource value: 0x7f09000e
            public const int BasicListItem = 2131296270;
            
            // aapt resource value: 0x7f09000f
            public const int building_select = 2131296271;
            
            // aapt resource value: 0x7f090010
            public const int building_select_item = 2131296272;
            
            // aapt resource value: 0x7f090011
            public const int CheckoutSurveyListItem = 2131296273;
            
            // aapt resource value: 0x7f090012
            public const int CheckOutSurveysLayout = 2131296274;
            
            // aapt resource value: 0x7f090013
            public const int corrective_row_layout = 2131296275;
            
            // aapt resource value: 0x7f090014
            public const int corrective_task_layout = 2131296276;
            
            // aapt resource value: 0x7f090015
            public const int failure_edit_layout = 2131296277;
            
            // aapt resource value: 0x7f090016
            public const int failure_list_layout = 2131296278;
            
            // aapt resource value: 0x7f090017
            public const int FirstView = 2131296279;
            
            // aapt resource value: 0x7f090019
            public const int headings_layout = 2131296281;
            
            // aapt resource value: 0x7f090018
            public const int heading_list_item_layout = 2131296280;
            
            // aapt resource value: 0x7f09001d
            public const int locationDataDatePicker = 2131296285;
            
            // aapt resource value: 0x7f09001e
            public const int locationDataDropDown = 2131296286;
            
            // aapt resource value: 0x7f09001f
            public const int locationDataSubHeading = 2131296287;
            
            // aapt resource value: 0x7f090020
            public const int locationDataTextArea = 2131296288;
            
            // aapt resource value: 0x7f090021
            public const int locationDataTextBox = 2131296289;
            
            // aapt resource value: 0x7f09001c
            public const int locationData_layout = 2131296284;
            
            // aapt resource value: 0x7f090022
            public const int LocationLayout = 2131296290;
            
            // aapt resource value: 0x7f090023
            public const int LocationListItem = 2131296291;
            
            // aapt resource value: 0x7f09001a
            public const int location_copy_layout = 2131296282;
            
            // aapt resource value: 0x7f09001b
            public const int location_select = 2131296283;
            
            // aapt resource value: 0x7f090024
            public const int LoginLayout = 2131296292;
            
            // aapt resource value: 0x7f090025
            public const int move_location_layout = 2131296293;
            
            // aapt resource value: 0x7f090026
            public const int non_asset_assessment_layout = 2131296294;
            
            // aapt resource value: 0x7f090027
            public const int non_asset_assessment_question_item = 2131296295;
            
            // aapt resource value: 0x7f090028
            public const int non_asset_table_layout = 2131296296;
            
            // aapt resource value: 0x7f090029
            public const int notification_action = 2131296297;
            
            // aapt resource value: 0x7f09002a
            public const int notification_action_tombstone = 2131296298;
            
            // aapt resource value: 0x7f09002b
            public const int notification_media_action = 2131296299;
            
            // aapt resource value: 0x7f09002c
            public const int notification_media_cancel_action = 2131296300;
            
            // aapt resource value: 0x7f09002d
            public const int notification_template_big_media = 2131296301;
            
            // aapt resource value: 0x7f09002e
            public const int notification_template_big_media_custom = 2131296302;
            
            // aapt resource value: 0x7f09002f
            public const int notification_template_big_media_narrow = 2131296303;
            
            // aapt resource value: 0x7f090030
            public const int notification_template_big_media_narrow_custom = 2131296304;
            
            // aapt resource value: 0x7f090031
            public const int notification_template_custom_big = 2131296305;
            
            // aapt resource value: 0x7f090032
            public const int notification_template_icon_group = 2131296306;
            
            // aapt resource value: 0x7f090033
            public const int notification_template_lines_media = 2131296307;
            
            // aapt resource value: 0x7f090034
            public const int notification_template_media = 2131296308;
            
            // aapt resource value: 0x7f090035
            public const int notification_template_media_custom = 2131296309;
            
            // aapt resource value: 0x7f090036
            public const int notification_template_part_chronometer = 2131296310;
            
            // aapt resource value: 0x7f090037
            public const int notification_template_part_time = 2131296311;
            
            // aapt resource value: 0x7f090042
            public const int questions_layout = 2131296322;
            
            // aapt resource value: 0x7f090038
            public const int question_generalinfo = 2131296312;
            
            // aapt resource value: 0x7f090039
            public const int question_header = 2131296313;
            
            // aapt resource value: 0x7f09003a
            public const int question_observations = 2131296314;
            
            // aapt resource value: 0x7f09003b
            public const int question_riskassessment = 2131296315;
            
            // aapt resource value: 0x7f09003c
            public const int question_standardtable = 2131296316;
            
            // aapt resource value: 0x7f09003d
            public const int question_subheading = 2131296317;
            
            // aapt resource value: 0x7f09003e
            public const int question_textbox = 2131296318;
            
            // aapt resource value: 0x7f09003f
            public const int question_unknown = 2131296319;
            
            // aapt resource value: 0x7f090040
            public const int question_verticaltable = 2131296320;
            
            // aapt resource value: 0x7f090041
            public const int question_yesnoseecomments = 2131296321;
            
            // aapt resource value: 0x7f090043
            public const int remove_heading_layout = 2131296323;
            
            // aapt resource value: 0x7f090044
            public const int select_failure_type_layout = 2131296324;
            
            // aapt resource value: 0x7f090045
            public const int spinner_item = 2131296325;
            
            // aapt resource value: 0x7f090046
            public const int spinner_with_description = 2131296326;
            
            // aapt resource value: 0x7f090047
            public const int SplashScreen = 2131296327;
            
            // aapt resource value: 0x7f09004c
            public const int SurveyAssessmentLayout = 2131296332;
            
            // aapt resource value: 0x7f09004d
            public const int SurveyAssetListItem = 2131296333;
            
            // aapt resource value: 0x7f09004e
            public const int SurveyAssetsLayout = 2131296334;
            
            // aapt resource value: 0x7f09004f
            public const int surveyDataDatePicker = 2131296335;
            
            // aapt resource value: 0x7f090050
            public const int surveyDataDropDown = 2131296336;
            
            // aapt resource value: 0x7f090051
            public const int surveyDataSubHeading = 2131296337;
            
            // aapt resource value: 0x7f090052
            public const int surveyDataTextArea = 2131296338;
            
            // aapt resource value: 0x7f090053
            public const int surveyDataTextBox = 2131296339;
            
            // aapt resource value: 0x7f090054
            public const int surveyDataYesNoComments = 2131296340;
            
            // aapt resource value: 0x7f090055
            public const int SurveyEditLayout = 2131296341;
            
            // aapt resource value: 0x7f090056
            public const int SurveyListItem = 2131296342;
            
            // aapt resource value: 0x7f090057
            public const int SurveyLocationListItem = 2131296343;
            
            // aapt resource value: 0x7f090058
            public const int SurveyLocationsLayout = 2131296344;
            
            // aapt resource value: 0x7f090059
            public const int SurveyMenuLayout = 2131296345;
            
            // aapt resource value: 0x7f09005a
            public const int Surveys = 2131296346;
            
            // aapt resource value: 0x7f090048
            public const int survey_assessment_notes_dialog = 2131296328;
            
            // aapt resource value: 0x7f090049
            public const int survey_checkin_layout = 2131296329;
            
            // aapt resource value: 0x7f09004a
            public const int survey_gallery_document_item_layout = 2131296330;
            
            // aapt resource value: 0x7f09004b
            public const int survey_gallery_layout = 2131296331;
            
            // aapt resource value: 0x7f09005b
            public const int take_gallery_photo_layout = 2131296347;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class Menu {
            
            // aapt resource value: 0x7f0a0001
            public const int AssetAssessmentMenu = 2131361793;
            
            // aapt resource value: 0x7f0a0000
            public const int asset_table_menu = 2131361792;
            
            // aapt resource value: 0x7f0a0002
            public const int checkin_menu = 2131361794;
            
            // aapt resource value: 0x7f0a0003
            public const int checkout_context_menu = 2131361795;
            
            // aapt resource value: 0x7f0a0004
            public const int checkout_menu = 2131361796;
            
            // aapt resource value: 0x7f0a0005
            public const int checkout_single_menu = 2131361797;
            
            // aapt resource value: 0x7f0a0006
            public const int corrective_menu = 2131361798;
            
            // aapt resource value: 0x7f0a0007
            public const int failure_edit_menu = 2131361799;
            
            // aapt resource value: 0x7f0a0008
            public const int failure_list_menu = 2131361800;
            
            // aapt resource value: 0x7f0a0009
            public const int headings_menu = 2131361801;
            
            // aapt resource value: 0x7f0a000b
            public const int LocationContextMenu = 2131361803;
            
            // aapt resource value: 0x7f0a000a
            public const int location_menu = 2131361802;
            
            // aapt resource value: 0x7f0a000c
            public const int non_asset_edit_menu = 2131361804;
            
            // aapt resource value: 0x7f0a000d
            public const int non_asset_table_menu = 2131361805;
            
            // aapt resource value: 0x7f0a0012
            public const int SurveyContextMenu = 2131361810;
            
            // aapt resource value: 0x7f0a0013
            public const int SurveyEditMenu = 2131361811;
            
            // aapt resource value: 0x7f0a0014
            public const int SurveysMenu = 2131361812;
            
            // aapt resource value: 0x7f0a000e
            public const int survey_assessment_asset_context_menu = 2131361806;
            
            // aapt resource value: 0x7f0a000f
            public const int survey_assessment_menu = 2131361807;
            
            // aapt resource value: 0x7f0a0010
            public const int survey_gallery_context_menu = 2131361808;
            
            // aapt resource value: 0x7f0a0011
            public const int survey_gallery_menu = 2131361809;
            
            static Menu() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Menu() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7f0b0002
            public const int @add = 2131427330;
            
            // aapt resource value: 0x7f0b0003
            public const int add_assessment = 2131427331;
            
            // aapt resource value: 0x7f0b0004
            public const int add_assessment_no_options = 2131427332;
            
            // aapt resource value: 0x7f0b0005
            public const int add_asset = 2131427333;
            
            // aapt resource value: 0x7f0b0006
            public const int add_bl_fl_rm = 2131427334;
            
            // aapt resource value: 0x7f0b0007
            public const int add_building = 2131427335;
            
            // aapt resource value: 0x7f0b0008
            public const int add_building_floor_room = 2131427336;
            
            // aapt resource value: 0x7f0b0009
            public const int add_building_to_site = 2131427337;
            
            // aapt resource value: 0x7f0b000a
            public const int add_edit_non_compliance = 2131427338;
            
            // aapt resource value: 0x7f0b000b
            public const int add_existing_photo = 2131427339;
            
            // aapt resource value: 0x7f0b000c
            public const int add_floor_to_building = 2131427340;
            
            // aapt resource value: 0x7f0b000d
            public const int add_heading = 2131427341;
            
            // aapt resource value: 0x7f0b000e
            public const int add_location = 2131427342;
            
            // aapt resource value: 0x7f0b000f
            public const int add_plant_location = 2131427343;
            
            // aapt resource value: 0x7f0b0010
            public const int add_room_to_floor = 2131427344;
            
            // aapt resource value: 0x7f0b0011
            public const int add_row = 2131427345;
            
            // aapt resource value: 0x7f0b0012
            public const int add_task = 2131427346;
            
            // aapt resource value: 0x7f0b0013
            public const int all_files_label = 2131427347;
            
            // aapt resource value: 0x7f0b0000
            public const int ApplicationName = 2131427328;
            
            // aapt resource value: 0x7f0b0014
            public const int are_you_sure_you_want_to_delete = 2131427348;
            
            // aapt resource value: 0x7f0b001a
            public const int assessments_label = 2131427354;
            
            // aapt resource value: 0x7f0b0015
            public const int assessment_gallery_empty = 2131427349;
            
            // aapt resource value: 0x7f0b0016
            public const int assessment_other_surveys = 2131427350;
            
            // aapt resource value: 0x7f0b0017
            public const int assessment_photos_label = 2131427351;
            
            // aapt resource value: 0x7f0b0018
            public const int assessment_saved = 2131427352;
            
            // aapt resource value: 0x7f0b0019
            public const int assessment_types_refreshed = 2131427353;
            
            // aapt resource value: 0x7f0b001e
            public const int assets = 2131427358;
            
            // aapt resource value: 0x7f0b001f
            public const int assets_label = 2131427359;
            
            // aapt resource value: 0x7f0b001b
            public const int asset_table_prompt = 2131427355;
            
            // aapt resource value: 0x7f0b001d
            public const int asset_types_refreshed = 2131427357;
            
            // aapt resource value: 0x7f0b001c
            public const int asset_type_label = 2131427356;
            
            // aapt resource value: 0x7f0b0020
            public const int dalrorel_support_please_enable = 2131427360;
            
            // aapt resource value: 0x7f0b0021
            public const int dalrorel_water_mobile_database = 2131427361;
            
            // aapt resource value: 0x7f0b0022
            public const int breadcrumb_separator = 2131427362;
            
            // aapt resource value: 0x7f0b0023
            public const int build_no_label = 2131427363;
            
            // aapt resource value: 0x7f0b0024
            public const int cancel = 2131427364;
            
            // aapt resource value: 0x7f0b0025
            public const int change_asset_type = 2131427365;
            
            // aapt resource value: 0x7f0b0026
            public const int change_asset_type_warning = 2131427366;
            
            // aapt resource value: 0x7f0b0027
            public const int change_cover_photo = 2131427367;
            
            // aapt resource value: 0x7f0b0032
            public const int checking_out_survey = 2131427378;
            
            // aapt resource value: 0x7f0b0033
            public const int checking_out_surveys = 2131427379;
            
            // aapt resource value: 0x7f0b0030
            public const int checkin_isvalid_dialog_message = 2131427376;
            
            // aapt resource value: 0x7f0b0031
            public const int checkin_isvalid_dialog_title = 2131427377;
            
            // aapt resource value: 0x7f0b0035
            public const int checkoutsurvey = 2131427381;
            
            // aapt resource value: 0x7f0b0036
            public const int checkoutsurveys = 2131427382;
            
            // aapt resource value: 0x7f0b0034
            public const int checkout_completed = 2131427380;
            
            // aapt resource value: 0x7f0b0028
            public const int check_in = 2131427368;
            
            // aapt resource value: 0x7f0b0029
            public const int check_in_busy = 2131427369;
            
            // aapt resource value: 0x7f0b002a
            public const int check_in_or_sync = 2131427370;
            
            // aapt resource value: 0x7f0b002b
            public const int check_in_retry_message = 2131427371;
            
            // aapt resource value: 0x7f0b002c
            public const int check_in_text = 2131427372;
            
            // aapt resource value: 0x7f0b002d
            public const int check_in_warning = 2131427373;
            
            // aapt resource value: 0x7f0b002e
            public const int check_out_by_building = 2131427374;
            
            // aapt resource value: 0x7f0b002f
            public const int check_out_null_asset_warning = 2131427375;
            
            // aapt resource value: 0x7f0b0037
            public const int clear_database = 2131427383;
            
            // aapt resource value: 0x7f0b0038
            public const int clear_database_warning = 2131427384;
            
            // aapt resource value: 0x7f0b0039
            public const int continue_label = 2131427385;
            
            // aapt resource value: 0x7f0b003a
            public const int copy = 2131427386;
            
            // aapt resource value: 0x7f0b003b
            public const int corrective_saved = 2131427387;
            
            // aapt resource value: 0x7f0b003c
            public const int cover_photo = 2131427388;
            
            // aapt resource value: 0x7f0b003d
            public const int cover_photo_available = 2131427389;
            
            // aapt resource value: 0x7f0b003e
            public const int critical_data_issue = 2131427390;
            
            // aapt resource value: 0x7f0b003f
            public const int data_integrity_heading = 2131427391;
            
            // aapt resource value: 0x7f0b0040
            public const int data_integrity_message = 2131427392;
            
            // aapt resource value: 0x7f0b0041
            public const int data_not_saved = 2131427393;
            
            // aapt resource value: 0x7f0b0042
            public const int db_backed_up_to = 2131427394;
            
            // aapt resource value: 0x7f0b0043
            public const int delete = 2131427395;
            
            // aapt resource value: 0x7f0b0050
            public const int deleted = 2131427408;
            
            // aapt resource value: 0x7f0b0044
            public const int delete_assessment = 2131427396;
            
            // aapt resource value: 0x7f0b0045
            public const int delete_assessment_failed = 2131427397;
            
            // aapt resource value: 0x7f0b0046
            public const int delete_assessment_question = 2131427398;
            
            // aapt resource value: 0x7f0b0047
            public const int delete_asset_failed = 2131427399;
            
            // aapt resource value: 0x7f0b0048
            public const int delete_asset_question = 2131427400;
            
            // aapt resource value: 0x7f0b0049
            public const int delete_location_failed = 2131427401;
            
            // aapt resource value: 0x7f0b004a
            public const int delete_location_question = 2131427402;
            
            // aapt resource value: 0x7f0b004b
            public const int delete_non_compliance = 2131427403;
            
            // aapt resource value: 0x7f0b004c
            public const int delete_old_files = 2131427404;
            
            // aapt resource value: 0x7f0b004d
            public const int delete_old_files_warning = 2131427405;
            
            // aapt resource value: 0x7f0b004e
            public const int delete_survey_question = 2131427406;
            
            // aapt resource value: 0x7f0b004f
            public const int delete_task = 2131427407;
            
            // aapt resource value: 0x7f0b0051
            public const int deleting_survey = 2131427409;
            
            // aapt resource value: 0x7f0b0052
            public const int device_allowed_label = 2131427410;
            
            // aapt resource value: 0x7f0b0053
            public const int device_granted_access = 2131427411;
            
            // aapt resource value: 0x7f0b0054
            public const int device_id_label = 2131427412;
            
            // aapt resource value: 0x7f0b0055
            public const int device_name_label = 2131427413;
            
            // aapt resource value: 0x7f0b0056
            public const int device_not_granted_access = 2131427414;
            
            // aapt resource value: 0x7f0b0057
            public const int device_registered = 2131427415;
            
            // aapt resource value: 0x7f0b0058
            public const int device_registered_id = 2131427416;
            
            // aapt resource value: 0x7f0b0059
            public const int device_registered_label = 2131427417;
            
            // aapt resource value: 0x7f0b005a
            public const int dialog_cancel = 2131427418;
            
            // aapt resource value: 0x7f0b005c
            public const int downloaded_survey_data = 2131427420;
            
            // aapt resource value: 0x7f0b005d
            public const int downloading_autotext = 2131427421;
            
            // aapt resource value: 0x7f0b005e
            public const int downloading_photo = 2131427422;
            
            // aapt resource value: 0x7f0b005f
            public const int downloading_survey_data = 2131427423;
            
            // aapt resource value: 0x7f0b005b
            public const int download_photo = 2131427419;
            
            // aapt resource value: 0x7f0b0060
            public const int edit = 2131427424;
            
            // aapt resource value: 0x7f0b0061
            public const int edit_location_data = 2131427425;
            
            // aapt resource value: 0x7f0b0062
            public const int edit_survey_data = 2131427426;
            
            // aapt resource value: 0x7f0b0063
            public const int enter_photo_ref = 2131427427;
            
            // aapt resource value: 0x7f0b0064
            public const int error_occurred = 2131427428;
            
            // aapt resource value: 0x7f0b0065
            public const int error_sync_in_progress = 2131427429;
            
            // aapt resource value: 0x7f0b0066
            public const int existing_plant_location = 2131427430;
            
            // aapt resource value: 0x7f0b0067
            public const int exit = 2131427431;
            
            // aapt resource value: 0x7f0b006a
            public const int failures_label = 2131427434;
            
            // aapt resource value: 0x7f0b0068
            public const int failure_saved = 2131427432;
            
            // aapt resource value: 0x7f0b0069
            public const int failure_types_refreshed = 2131427433;
            
            // aapt resource value: 0x7f0b006b
            public const int fetching_buildings = 2131427435;
            
            // aapt resource value: 0x7f0b006c
            public const int fetching_clients = 2131427436;
            
            // aapt resource value: 0x7f0b006d
            public const int fetching_surveys = 2131427437;
            
            // aapt resource value: 0x7f0b006e
            public const int gallery_empty = 2131427438;
            
            // aapt resource value: 0x7f0b006f
            public const int gallery_label_assessments = 2131427439;
            
            // aapt resource value: 0x7f0b0070
            public const int gallery_label_failure = 2131427440;
            
            // aapt resource value: 0x7f0b0071
            public const int gallery_label_survey = 2131427441;
            
            // aapt resource value: 0x7f0b0072
            public const int gallery_photos_label = 2131427442;
            
            // aapt resource value: 0x7f0b0073
            public const int headings = 2131427443;
            
            // aapt resource value: 0x7f0b0001
            public const int Hello = 2131427329;
            
            // aapt resource value: 0x7f0b0074
            public const int import_database = 2131427444;
            
            // aapt resource value: 0x7f0b0075
            public const int import_success = 2131427445;
            
            // aapt resource value: 0x7f0b0076
            public const int initalising_check_in = 2131427446;
            
            // aapt resource value: 0x7f0b0077
            public const int label_assessmentdate = 2131427447;
            
            // aapt resource value: 0x7f0b0078
            public const int label_assessmenttime = 2131427448;
            
            // aapt resource value: 0x7f0b0079
            public const int label_assessor = 2131427449;
            
            // aapt resource value: 0x7f0b007a
            public const int label_building = 2131427450;
            
            // aapt resource value: 0x7f0b007b
            public const int label_camera = 2131427451;
            
            // aapt resource value: 0x7f0b007c
            public const int label_client = 2131427452;
            
            // aapt resource value: 0x7f0b007d
            public const int label_comments = 2131427453;
            
            // aapt resource value: 0x7f0b007e
            public const int label_corrective_task = 2131427454;
            
            // aapt resource value: 0x7f0b007f
            public const int label_cover_photo = 2131427455;
            
            // aapt resource value: 0x7f0b0080
            public const int label_days_to_complete = 2131427456;
            
            // aapt resource value: 0x7f0b0081
            public const int label_description = 2131427457;
            
            // aapt resource value: 0x7f0b0082
            public const int label_floor = 2131427458;
            
            // aapt resource value: 0x7f0b0083
            public const int label_hazard = 2131427459;
            
            // aapt resource value: 0x7f0b0084
            public const int label_location = 2131427460;
            
            // aapt resource value: 0x7f0b0085
            public const int label_name = 2131427461;
            
            // aapt resource value: 0x7f0b0086
            public const int label_order = 2131427462;
            
            // aapt resource value: 0x7f0b0087
            public const int label_password = 2131427463;
            
            // aapt resource value: 0x7f0b0088
            public const int label_photo_ref = 2131427464;
            
            // aapt resource value: 0x7f0b0089
            public const int label_priority = 2131427465;
            
            // aapt resource value: 0x7f0b008a
            public const int label_project = 2131427466;
            
            // aapt resource value: 0x7f0b008b
            public const int label_recommendations = 2131427467;
            
            // aapt resource value: 0x7f0b008c
            public const int label_reference = 2131427468;
            
            // aapt resource value: 0x7f0b008d
            public const int label_room = 2131427469;
            
            // aapt resource value: 0x7f0b008e
            public const int label_site = 2131427470;
            
            // aapt resource value: 0x7f0b008f
            public const int label_skill_type = 2131427471;
            
            // aapt resource value: 0x7f0b0090
            public const int label_stopwatch = 2131427472;
            
            // aapt resource value: 0x7f0b0091
            public const int label_task_title = 2131427473;
            
            // aapt resource value: 0x7f0b0092
            public const int label_tasks = 2131427474;
            
            // aapt resource value: 0x7f0b0093
            public const int label_thermometer = 2131427475;
            
            // aapt resource value: 0x7f0b0094
            public const int label_title = 2131427476;
            
            // aapt resource value: 0x7f0b0095
            public const int label_username = 2131427477;
            
            // aapt resource value: 0x7f0b0097
            public const int locations = 2131427479;
            
            // aapt resource value: 0x7f0b0098
            public const int locations_and_assets = 2131427480;
            
            // aapt resource value: 0x7f0b0099
            public const int locations_label = 2131427481;
            
            // aapt resource value: 0x7f0b0096
            public const int location_data_label = 2131427478;
            
            // aapt resource value: 0x7f0b009a
            public const int login = 2131427482;
            
            // aapt resource value: 0x7f0b009b
            public const int login_failed = 2131427483;
            
            // aapt resource value: 0x7f0b009c
            public const int login_process = 2131427484;
            
            // aapt resource value: 0x7f0b009d
            public const int maximum_length_reached = 2131427485;
            
            // aapt resource value: 0x7f0b009e
            public const int missing_asset = 2131427486;
            
            // aapt resource value: 0x7f0b00a0
            public const int missing_assets = 2131427488;
            
            // aapt resource value: 0x7f0b00a1
            public const int missing_assets_partial = 2131427489;
            
            // aapt resource value: 0x7f0b009f
            public const int missing_asset_partial = 2131427487;
            
            // aapt resource value: 0x7f0b00a2
            public const int move = 2131427490;
            
            // aapt resource value: 0x7f0b00a3
            public const int na = 2131427491;
            
            // aapt resource value: 0x7f0b00a4
            public const int new_column_header = 2131427492;
            
            // aapt resource value: 0x7f0b00a5
            public const int next = 2131427493;
            
            // aapt resource value: 0x7f0b00a6
            public const int no = 2131427494;
            
            // aapt resource value: 0x7f0b00b2
            public const int non_asset_table_prompt = 2131427506;
            
            // aapt resource value: 0x7f0b00b1
            public const int non_compliance = 2131427505;
            
            // aapt resource value: 0x7f0b00a7
            public const int no_assessments = 2131427495;
            
            // aapt resource value: 0x7f0b00a8
            public const int no_assets_can_be_added = 2131427496;
            
            // aapt resource value: 0x7f0b00a9
            public const int no_autotext = 2131427497;
            
            // aapt resource value: 0x7f0b00aa
            public const int no_buildings_in_this_site = 2131427498;
            
            // aapt resource value: 0x7f0b00ab
            public const int no_floors_in_this_building = 2131427499;
            
            // aapt resource value: 0x7f0b00ac
            public const int no_location_data = 2131427500;
            
            // aapt resource value: 0x7f0b00ad
            public const int no_locations = 2131427501;
            
            // aapt resource value: 0x7f0b00ae
            public const int no_rooms_in_this_floor = 2131427502;
            
            // aapt resource value: 0x7f0b00af
            public const int no_survey_data = 2131427503;
            
            // aapt resource value: 0x7f0b00b0
            public const int no_surveys = 2131427504;
            
            // aapt resource value: 0x7f0b00b3
            public const int not_found = 2131427507;
            
            // aapt resource value: 0x7f0b00b5
            public const int nothing_to_save = 2131427509;
            
            // aapt resource value: 0x7f0b00b4
            public const int notes = 2131427508;
            
            // aapt resource value: 0x7f0b00b6
            public const int ok = 2131427510;
            
            // aapt resource value: 0x7f0b00b7
            public const int photo_added_to_gallery = 2131427511;
            
            // aapt resource value: 0x7f0b00b8
            public const int photo_added_to_survey = 2131427512;
            
            // aapt resource value: 0x7f0b00b9
            public const int photo_description = 2131427513;
            
            // aapt resource value: 0x7f0b00ba
            public const int photo_name = 2131427514;
            
            // aapt resource value: 0x7f0b00bb
            public const int please_enter = 2131427515;
            
            // aapt resource value: 0x7f0b00bc
            public const int please_select = 2131427516;
            
            // aapt resource value: 0x7f0b00bd
            public const int please_select_spinner_item = 2131427517;
            
            // aapt resource value: 0x7f0b00be
            public const int please_wait = 2131427518;
            
            // aapt resource value: 0x7f0b00bf
            public const int please_wait_only = 2131427519;
            
            // aapt resource value: 0x7f0b00c0
            public const int refreshing_assessment_types = 2131427520;
            
            // aapt resource value: 0x7f0b00c1
            public const int refreshing_asset_types = 2131427521;
            
            // aapt resource value: 0x7f0b00c2
            public const int refreshing_failure_types = 2131427522;
            
            // aapt resource value: 0x7f0b00c3
            public const int refreshing_table_structure = 2131427523;
            
            // aapt resource value: 0x7f0b00c5
            public const int registering_device = 2131427525;
            
            // aapt resource value: 0x7f0b00c4
            public const int register_device = 2131427524;
            
            // aapt resource value: 0x7f0b00c6
            public const int remove_heading = 2131427526;
            
            // aapt resource value: 0x7f0b00c7
            public const int replace_photo = 2131427527;
            
            // aapt resource value: 0x7f0b00c8
            public const int reset = 2131427528;
            
            // aapt resource value: 0x7f0b00c9
            public const int retrieving_clients = 2131427529;
            
            // aapt resource value: 0x7f0b00ca
            public const int retry = 2131427530;
            
            // aapt resource value: 0x7f0b00cb
            public const int rows_in_table = 2131427531;
            
            // aapt resource value: 0x7f0b00cc
            public const int save = 2131427532;
            
            // aapt resource value: 0x7f0b00cd
            public const int save_location = 2131427533;
            
            // aapt resource value: 0x7f0b00ce
            public const int save_next = 2131427534;
            
            // aapt resource value: 0x7f0b00cf
            public const int save_survey = 2131427535;
            
            // aapt resource value: 0x7f0b00d0
            public const int saving_survey_data = 2131427536;
            
            // aapt resource value: 0x7f0b00d1
            public const int select = 2131427537;
            
            // aapt resource value: 0x7f0b00d2
            public const int select_all = 2131427538;
            
            // aapt resource value: 0x7f0b00d3
            public const int select_assessment = 2131427539;
            
            // aapt resource value: 0x7f0b00d4
            public const int select_building_prompt = 2131427540;
            
            // aapt resource value: 0x7f0b00d5
            public const int select_client = 2131427541;
            
            // aapt resource value: 0x7f0b00d6
            public const int select_heading_prompt = 2131427542;
            
            // aapt resource value: 0x7f0b00d7
            public const int select_location_prompt = 2131427543;
            
            // aapt resource value: 0x7f0b00d9
            public const int select_none = 2131427545;
            
            // aapt resource value: 0x7f0b00d8
            public const int select_non_compliance = 2131427544;
            
            // aapt resource value: 0x7f0b00da
            public const int select_photo = 2131427546;
            
            // aapt resource value: 0x7f0b00db
            public const int select_survey_prompt = 2131427547;
            
            // aapt resource value: 0x7f0b00dc
            public const int sending_email = 2131427548;
            
            // aapt resource value: 0x7f0b00dd
            public const int settings = 2131427549;
            
            // aapt resource value: 0x7f0b00de
            public const int settings_autosave = 2131427550;
            
            // aapt resource value: 0x7f0b00df
            public const int settings_autosave_off = 2131427551;
            
            // aapt resource value: 0x7f0b00e0
            public const int settings_autosave_on = 2131427552;
            
            // aapt resource value: 0x7f0b00e1
            public const int settings_autosave_summary = 2131427553;
            
            // aapt resource value: 0x7f0b00e2
            public const int settings_autosync = 2131427554;
            
            // aapt resource value: 0x7f0b00e3
            public const int settings_autosync_automatic = 2131427555;
            
            // aapt resource value: 0x7f0b00e4
            public const int settings_autosync_frequency = 2131427556;
            
            // aapt resource value: 0x7f0b00e5
            public const int settings_autosync_frequency_update = 2131427557;
            
            // aapt resource value: 0x7f0b00e6
            public const int settings_backup = 2131427558;
            
            // aapt resource value: 0x7f0b00e7
            public const int settings_backup_summary = 2131427559;
            
            // aapt resource value: 0x7f0b00e8
            public const int settings_delete = 2131427560;
            
            // aapt resource value: 0x7f0b00e9
            public const int settings_delete_summary = 2131427561;
            
            // aapt resource value: 0x7f0b00ea
            public const int settings_logfile = 2131427562;
            
            // aapt resource value: 0x7f0b00eb
            public const int settings_logfile_summary = 2131427563;
            
            // aapt resource value: 0x7f0b00ec
            public const int settings_maintenance = 2131427564;
            
            // aapt resource value: 0x7f0b00ed
            public const int settings_refresh = 2131427565;
            
            // aapt resource value: 0x7f0b00ee
            public const int settings_refresh_summary = 2131427566;
            
            // aapt resource value: 0x7f0b00ef
            public const int settings_reset = 2131427567;
            
            // aapt resource value: 0x7f0b00f0
            public const int settings_reset_summary = 2131427568;
            
            // aapt resource value: 0x7f0b00f1
            public const int settings_restore = 2131427569;
            
            // aapt resource value: 0x7f0b00f2
            public const int settings_restore_summary = 2131427570;
            
            // aapt resource value: 0x7f0b00f3
            public const int settings_save = 2131427571;
            
            // aapt resource value: 0x7f0b00f4
            public const int settings_save_summary = 2131427572;
            
            // aapt resource value: 0x7f0b00f5
            public const int status_bar_notification_info_overflow = 2131427573;
            
            // aapt resource value: 0x7f0b00f6
            public const int sure_change_cover_photo = 2131427574;
            
            // aapt resource value: 0x7f0b00f7
            public const int sure_import_database = 2131427575;
            
            // aapt resource value: 0x7f0b00f8
            public const int sure_want_clear_all_text = 2131427576;
            
            // aapt resource value: 0x7f0b00f9
            public const int sure_want_delete = 2131427577;
            
            // aapt resource value: 0x7f0b00fa
            public const int sure_want_delete_location_and_all_child_locations = 2131427578;
            
            // aapt resource value: 0x7f0b00fb
            public const int sure_want_exit_app = 2131427579;
            
            // aapt resource value: 0x7f0b00fc
            public const int sure_want_exit_unsaved = 2131427580;
            
            // aapt resource value: 0x7f0b00fd
            public const int sure_want_exit_unsaved_assessments = 2131427581;
            
            // aapt resource value: 0x7f0b00fe
            public const int sure_want_reset_text = 2131427582;
            
            // aapt resource value: 0x7f0b00ff
            public const int survey_data_label = 2131427583;
            
            // aapt resource value: 0x7f0b0100
            public const int survey_data_saved = 2131427584;
            
            // aapt resource value: 0x7f0b0101
            public const int survey_edit = 2131427585;
            
            // aapt resource value: 0x7f0b0102
            public const int survey_gallery = 2131427586;
            
            // aapt resource value: 0x7f0b0103
            public const int survey_notes = 2131427587;
            
            // aapt resource value: 0x7f0b0104
            public const int survey_option = 2131427588;
            
            // aapt resource value: 0x7f0b0105
            public const int surveys_checked_in = 2131427589;
            
            // aapt resource value: 0x7f0b0106
            public const int surveys_label = 2131427590;
            
            // aapt resource value: 0x7f0b0107
            public const int surveys_locked = 2131427591;
            
            // aapt resource value: 0x7f0b0108
            public const int surveys_locking = 2131427592;
            
            // aapt resource value: 0x7f0b0109
            public const int surveys_synced = 2131427593;
            
            // aapt resource value: 0x7f0b010a
            public const int surveys_title = 2131427594;
            
            // aapt resource value: 0x7f0b010b
            public const int sync = 2131427595;
            
            // aapt resource value: 0x7f0b010c
            public const int sync_all = 2131427596;
            
            // aapt resource value: 0x7f0b010d
            public const int sync_all_text = 2131427597;
            
            // aapt resource value: 0x7f0b010e
            public const int sync_busy = 2131427598;
            
            // aapt resource value: 0x7f0b010f
            public const int sync_images = 2131427599;
            
            // aapt resource value: 0x7f0b0110
            public const int table_data_label = 2131427600;
            
            // aapt resource value: 0x7f0b0111
            public const int table_structure_refreshed = 2131427601;
            
            // aapt resource value: 0x7f0b0112
            public const int take_cover_photo = 2131427602;
            
            // aapt resource value: 0x7f0b0113
            public const int take_gallery_photo = 2131427603;
            
            // aapt resource value: 0x7f0b0114
            public const int take_photo = 2131427604;
            
            // aapt resource value: 0x7f0b0115
            public const int test_version_warning = 2131427605;
            
            // aapt resource value: 0x7f0b0116
            public const int total = 2131427606;
            
            // aapt resource value: 0x7f0b0117
            public const int updated = 2131427607;
            
            // aapt resource value: 0x7f0b0118
            public const int validation_asset_exists = 2131427608;
            
            // aapt resource value: 0x7f0b0119
            public const int validation_building_exists = 2131427609;
            
            // aapt resource value: 0x7f0b011a
            public const int validation_enter_building = 2131427610;
            
            // aapt resource value: 0x7f0b011b
            public const int validation_enter_floor = 2131427611;
            
            // aapt resource value: 0x7f0b011c
            public const int validation_enter_name = 2131427612;
            
            // aapt resource value: 0x7f0b011d
            public const int validation_enter_room = 2131427613;
            
            // aapt resource value: 0x7f0b011e
            public const int validation_floor_exists = 2131427614;
            
            // aapt resource value: 0x7f0b011f
            public const int validation_location_exists = 2131427615;
            
            // aapt resource value: 0x7f0b0120
            public const int validation_plant_exists = 2131427616;
            
            // aapt resource value: 0x7f0b0121
            public const int validation_room_exists = 2131427617;
            
            // aapt resource value: 0x7f0b0122
            public const int validation_select_assettype = 2131427618;
            
            // aapt resource value: 0x7f0b0123
            public const int validation_select_floor = 2131427619;
            
            // aapt resource value: 0x7f0b0124
            public const int validation_select_location = 2131427620;
            
            // aapt resource value: 0x7f0b0125
            public const int validation_select_room = 2131427621;
            
            // aapt resource value: 0x7f0b0126
            public const int version_name_label = 2131427622;
            
            // aapt resource value: 0x7f0b0127
            public const int view_edit = 2131427623;
            
            // aapt resource value: 0x7f0b0128
            public const int view_survey_gallery = 2131427624;
            
            // aapt resource value: 0x7f0b0129
            public const int warning = 2131427625;
            
            // aapt resource value: 0x7f0b012a
            public const int yes = 2131427626;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f0c001a
            public const int bhibutton = 2131492890;
            
            // aapt resource value: 0x7f0c0018
            public const int dalrorel_button_medium = 2131492888;
            
            // aapt resource value: 0x7f0c0019
            public const int dalrorel_button_small = 2131492889;
            
            // aapt resource value: 0x7f0c0000
            public const int Label = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int LabelLarge = 2131492865;
            
            // aapt resource value: 0x7f0c0002
            public const int LabelNoColor = 2131492866;
            
            // aapt resource value: 0x7f0c0003
            public const int LabelSmall = 2131492867;
            
            // aapt resource value: 0x7f0c0004
            public const int RiskRating = 2131492868;
            
            // aapt resource value: 0x7f0c0005
            public const int TextAppearance_Compat_Notification = 2131492869;
            
            // aapt resource value: 0x7f0c0006
            public const int TextAppearance_Compat_Notification_Info = 2131492870;
            
            // aapt resource value: 0x7f0c0007
            public const int TextAppearance_Compat_Notification_Info_Media = 2131492871;
            
            // aapt resource value: 0x7f0c0008
            public const int TextAppearance_Compat_Notification_Line2 = 2131492872;
            
            // aapt resource value: 0x7f0c0009
            public const int TextAppearance_Compat_Notification_Line2_Media = 2131492873;
            
            // aapt resource value: 0x7f0c000a
            public const int TextAppearance_Compat_Notification_Media = 2131492874;
            
            // aapt resource value: 0x7f0c000b
            public const int TextAppearance_Compat_Notification_Time = 2131492875;
            
            // aapt resource value: 0x7f0c000c
            public const int TextAppearance_Compat_Notification_Time_Media = 2131492876;
            
            // aapt resource value: 0x7f0c000d
            public const int TextAppearance_Compat_Notification_Title = 2131492877;
            
            // aapt resource value: 0x7f0c000e
            public const int TextAppearance_Compat_Notification_Title_Media = 2131492878;
            
            // aapt resource value: 0x7f0c000f
            public const int TextEntry = 2131492879;
            
            // aapt resource value: 0x7f0c0010
            public const int TextEntryError = 2131492880;
            
            // aapt resource value: 0x7f0c0011
            public const int TextHeading = 2131492881;
            
            // aapt resource value: 0x7f0c0012
            public const int Theme_Splash = 2131492882;
            
            // aapt resource value: 0x7f0c0013
            public const int Value = 2131492883;
            
            // aapt resource value: 0x7f0c0014
            public const int ValueWhite = 2131492884;
            
            // aapt resource value: 0x7f0c0015
            public const int WarningLabel = 2131492885;
            
            // aapt resource value: 0x7f0c0016
            public const int Widget_Compat_NotificationActionContainer = 2131492886;
            
            // aapt resource value: 0x7f0c0017
            public const int Widget_Compat_NotificationActionText = 2131492887;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Styleable {
            
            public static int[] FlowLayout = new int[] {
                    2130837510,
                    2130837522,
                    2130837531,
                    2130837533};
            
            public const int FlowLayout_debugDraw = 0;
            
            public const int FlowLayout_horizontalSpacing = 1;
            
            public static int[] FlowLayout_LayoutParams = new int[] {
                    2130837523,
                    2130837524,
                    2130837525};

            public const int FlowLayout_LayoutParams_layout_horizontalSpacing = 0;
            
            public const int FlowLayout_LayoutParams_layout_newLine = 1;

            public const int FlowLayout_LayoutParams_layout_verticalSpacing = 2;
            
            public const int FlowLayout_orientation = 2;
            
            public const int FlowLayout_verticalSpacing = 3;
            
            public static int[] FontFamily = new int[] {
                    2130837514,
                    2130837515,
                    2130837516,
                    2130837517,
                    2130837518,
                    2130837519};
            
            public static int[] FontFamilyFont = new int[] {
                    2130837513,
                    2130837520,
                    2130837521};
            
            public const int FontFamilyFont_font = 0;

            public const int FontFamilyFont_fontStyle = 1;
            
            public const int FontFamilyFont_fontWeight = 2;
            
            public const int FontFamily_fontProviderAuthority = 0;

            public const int FontFamily_fontProviderCerts = 1;
            
            public const int FontFamily_fontProviderFetchStrategy = 2;
            
            public const int FontFamily_fontProviderFetchTimeout = 3;
            
            public const int FontFamily_fontProviderPackage = 4;
            
            public const int FontFamily_fontProviderQuery = 5;
            
            public static int[] MvxBinding = new int[] {
                    2130837504,
                    2130837507};
            
            public const int MvxBinding_MvxBind = 0;
            
            public const int MvxBinding_MvxLang = 1;
            
            public static int[] MvxControl = new int[] {
                    2130837509};
            
            public const int MvxControl_MvxTemplate = 0;
            
            public static int[] MvxImageView = new int[] {
                    2130837508};
            
            public const int MvxImageView_MvxSource = 0;
            
            public static int[] MvxListView = new int[] {
                    2130837505,
                    2130837506};
            
            public const int MvxListView_MvxDropDownItemTemplate = 0;
            
            public const int MvxListView_MvxItemTemplate = 1;
            
            public static int[] numberpicker = new int[] {
                    2130837511,
                    2130837512,
                    2130837526,
                    2130837532,
                    2130837534};

            public const int numberpicker_defaultValue = 0;

            public const int numberpicker_endRange = 1;

            public const int numberpicker_maxValue = 2;

            public const int numberpicker_startRange = 3;

            public const int numberpicker_wrap = 4;

            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f0e0000
            public const int preferences = 2131623936;
            
            // aapt resource value: 0x7f0e0001
            public const int provider_paths = 2131623937;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
