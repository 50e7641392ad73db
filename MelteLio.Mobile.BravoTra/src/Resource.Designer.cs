#pragma warning disable 1591

namespace MelteLio.Mobile.BravoTra {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource() {
		}
		
		public static void UpdateIdValues() {
			global::ValvoLin.PushSharp.MonoDroid.Resource.String.library_name = global::MelteLio.Mobile.BravoTra.Resource.String.library_name;
			global::play.billing.v32.Resource.String.library_name = global::MelteLio.Mobile.BravoTra.Resource.String.library_name;
		}
		
		public class Animation {
			
			// aapt resource value: 0x7f040000
			public const int fade_in_dialog = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int fade_out_dialog = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int fade_slide_in = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int fade_slide_out = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int slide_in_left_to_rigt = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int slide_out_right_to_left = 2130968581;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public class Array {
			
			// aapt resource value: 0x7f090000
			public const int Language = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int languageAlias = 2131296257;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public class Attribute {
			
			// aapt resource value: 0x7f010001
			public const int animationDuration = 2130771969;
			
			// aapt resource value: 0x7f010006
			public const int customAbsSpinnerStyle = 2130771974;
			
			// aapt resource value: 0x7f010004
			public const int ecoGalleryStyle = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int entries = 2130771973;
			
			// aapt resource value: 0x7f010000
			public const int gravity = 2130771968;
			
			// aapt resource value: 0x7f010011
			public const int listItemBookmarksCommentText = 2130771985;
			
			// aapt resource value: 0x7f01000e
			public const int listItemBookmarksGroupTitleBackground = 2130771982;
			
			// aapt resource value: 0x7f01000f
			public const int listItemBookmarksGroupTitleText = 2130771983;
			
			// aapt resource value: 0x7f010010
			public const int listItemBookmarksTitleText = 2130771984;
			
			// aapt resource value: 0x7f01000b
			public const int listItemTitleText = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int menuIconShare = 2130771978;
			
			// aapt resource value: 0x7f010009
			public const int menuIconToggle = 2130771977;
			
			// aapt resource value: 0x7f010003
			public const int spacing = 2130771971;
			
			// aapt resource value: 0x7f01000c
			public const int textViewIssueDetails = 2130771980;
			
			// aapt resource value: 0x7f010008
			public const int titleBar = 2130771976;
			
			// aapt resource value: 0x7f010007
			public const int titleDetailBackground = 2130771975;
			
			// aapt resource value: 0x7f01000d
			public const int toolbarBackground = 2130771981;
			
			// aapt resource value: 0x7f010002
			public const int unselectedAlpha = 2130771970;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f080001
			public const int black = 2131230721;
			
			// aapt resource value: 0x7f08001e
			public const int bookmarks_item_comment_text = 2131230750;
			
			// aapt resource value: 0x7f08004c
			public const int bookmarks_item_comment_text_light = 2131230796;
			
			// aapt resource value: 0x7f08001b
			public const int bookmarks_item_grouptitle_background = 2131230747;
			
			// aapt resource value: 0x7f080049
			public const int bookmarks_item_grouptitle_background_light = 2131230793;
			
			// aapt resource value: 0x7f08001c
			public const int bookmarks_item_grouptitle_text = 2131230748;
			
			// aapt resource value: 0x7f08004a
			public const int bookmarks_item_grouptitle_text_light = 2131230794;
			
			// aapt resource value: 0x7f08001f
			public const int bookmarks_item_pagenumber_text = 2131230751;
			
			// aapt resource value: 0x7f08004d
			public const int bookmarks_item_pagenumber_text_light = 2131230797;
			
			// aapt resource value: 0x7f08001d
			public const int bookmarks_item_title_text = 2131230749;
			
			// aapt resource value: 0x7f08004b
			public const int bookmarks_item_title_text_light = 2131230795;
			
			// aapt resource value: 0x7f080016
			public const int button_shape_popup_pdf_pressed = 2131230742;
			
			// aapt resource value: 0x7f080044
			public const int button_shape_popup_pdf_pressed_light = 2131230788;
			
			// aapt resource value: 0x7f080017
			public const int button_shape_popup_pdf_unpressed = 2131230743;
			
			// aapt resource value: 0x7f080045
			public const int button_shape_popup_pdf_unpressed_light = 2131230789;
			
			// aapt resource value: 0x7f080014
			public const int button_shape_popup_pressed = 2131230740;
			
			// aapt resource value: 0x7f080042
			public const int button_shape_popup_pressed_light = 2131230786;
			
			// aapt resource value: 0x7f080015
			public const int button_shape_popup_unpressed = 2131230741;
			
			// aapt resource value: 0x7f080043
			public const int button_shape_popup_unpressed_light = 2131230787;
			
			// aapt resource value: 0x7f080007
			public const int button_shape_reg_login_pressed_end = 2131230727;
			
			// aapt resource value: 0x7f080006
			public const int button_shape_reg_login_pressed_start = 2131230726;
			
			// aapt resource value: 0x7f080009
			public const int button_shape_reg_login_unpressed_end = 2131230729;
			
			// aapt resource value: 0x7f080008
			public const int button_shape_reg_login_unpressed_start = 2131230728;
			
			// aapt resource value: 0x7f080005
			public const int button_subscribe_text = 2131230725;
			
			// aapt resource value: 0x7f08004e
			public const int error_message = 2131230798;
			
			// aapt resource value: 0x7f080018
			public const int issueslistitem_title_text = 2131230744;
			
			// aapt resource value: 0x7f080046
			public const int issueslistitem_title_text_light = 2131230790;
			
			// aapt resource value: 0x7f080022
			public const int newui_issuebackground_1c1r1_center = 2131230754;
			
			// aapt resource value: 0x7f080021
			public const int newui_issuebackground_1c1r1_end = 2131230753;
			
			// aapt resource value: 0x7f080020
			public const int newui_issuebackground_1c1r1_start = 2131230752;
			
			// aapt resource value: 0x7f080023
			public const int newui_issuebackground_1c2r1 = 2131230755;
			
			// aapt resource value: 0x7f080025
			public const int newui_issuebackground_2c1r1_end = 2131230757;
			
			// aapt resource value: 0x7f080024
			public const int newui_issuebackground_2c1r1_start = 2131230756;
			
			// aapt resource value: 0x7f080027
			public const int newui_issuebackground_2c1r2_end = 2131230759;
			
			// aapt resource value: 0x7f080026
			public const int newui_issuebackground_2c1r2_start = 2131230758;
			
			// aapt resource value: 0x7f080029
			public const int newui_issuebackground_2c2r1_end = 2131230761;
			
			// aapt resource value: 0x7f080028
			public const int newui_issuebackground_2c2r1_start = 2131230760;
			
			// aapt resource value: 0x7f08002b
			public const int newui_issuebackground_2c2r2_end = 2131230763;
			
			// aapt resource value: 0x7f08002a
			public const int newui_issuebackground_2c2r2_start = 2131230762;
			
			// aapt resource value: 0x7f08002d
			public const int newui_issuebackground_3c1r1_end = 2131230765;
			
			// aapt resource value: 0x7f08002c
			public const int newui_issuebackground_3c1r1_start = 2131230764;
			
			// aapt resource value: 0x7f080030
			public const int newui_issuebackground_3c1r2_center = 2131230768;
			
			// aapt resource value: 0x7f08002f
			public const int newui_issuebackground_3c1r2_end = 2131230767;
			
			// aapt resource value: 0x7f08002e
			public const int newui_issuebackground_3c1r2_start = 2131230766;
			
			// aapt resource value: 0x7f080032
			public const int newui_issuebackground_3c1r3_end = 2131230770;
			
			// aapt resource value: 0x7f080031
			public const int newui_issuebackground_3c1r3_start = 2131230769;
			
			// aapt resource value: 0x7f080034
			public const int newui_issuebackground_3c2r1_end = 2131230772;
			
			// aapt resource value: 0x7f080033
			public const int newui_issuebackground_3c2r1_start = 2131230771;
			
			// aapt resource value: 0x7f080037
			public const int newui_issuebackground_3c2r2_center = 2131230775;
			
			// aapt resource value: 0x7f080036
			public const int newui_issuebackground_3c2r2_end = 2131230774;
			
			// aapt resource value: 0x7f080035
			public const int newui_issuebackground_3c2r2_start = 2131230773;
			
			// aapt resource value: 0x7f080039
			public const int newui_issuebackground_3c2r3_end = 2131230777;
			
			// aapt resource value: 0x7f080038
			public const int newui_issuebackground_3c2r3_start = 2131230776;
			
			// aapt resource value: 0x7f08000d
			public const int newui_titlebar_background_end = 2131230733;
			
			// aapt resource value: 0x7f080041
			public const int newui_titlebar_background_end_light = 2131230785;
			
			// aapt resource value: 0x7f08000c
			public const int newui_titlebar_background_start = 2131230732;
			
			// aapt resource value: 0x7f080040
			public const int newui_titlebar_background_start_light = 2131230784;
			
			// aapt resource value: 0x7f080010
			public const int newui_titledetail_background_center = 2131230736;
			
			// aapt resource value: 0x7f08003f
			public const int newui_titledetail_background_center_light = 2131230783;
			
			// aapt resource value: 0x7f08000f
			public const int newui_titledetail_background_end = 2131230735;
			
			// aapt resource value: 0x7f08003e
			public const int newui_titledetail_background_end_light = 2131230782;
			
			// aapt resource value: 0x7f08000e
			public const int newui_titledetail_background_start = 2131230734;
			
			// aapt resource value: 0x7f08003d
			public const int newui_titledetail_background_start_light = 2131230781;
			
			// aapt resource value: 0x7f080012
			public const int newui_titledetail_description_background = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int newui_titledetail_description_text = 2131230739;
			
			// aapt resource value: 0x7f080011
			public const int newui_titledetail_item_background = 2131230737;
			
			// aapt resource value: 0x7f080004
			public const int pressed_continue_guest = 2131230724;
			
			// aapt resource value: 0x7f080002
			public const int pressed_item_click = 2131230722;
			
			// aapt resource value: 0x7f08003b
			public const int text_view_settigs_button_clicked = 2131230779;
			
			// aapt resource value: 0x7f08003a
			public const int text_view_settigs_button_normal = 2131230778;
			
			// aapt resource value: 0x7f080019
			public const int textview_issuedetails_text = 2131230745;
			
			// aapt resource value: 0x7f080047
			public const int textview_issuedetails_text_light = 2131230791;
			
			// aapt resource value: 0x7f08000a
			public const int titledetail_gridview_background = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int titledetail_gridview_background_light = 2131230731;
			
			// aapt resource value: 0x7f08003c
			public const int toc_container_background = 2131230780;
			
			// aapt resource value: 0x7f08001a
			public const int toolbars = 2131230746;
			
			// aapt resource value: 0x7f080048
			public const int toolbars_light = 2131230792;
			
			// aapt resource value: 0x7f080000
			public const int transparent = 2131230720;
			
			// aapt resource value: 0x7f080003
			public const int unpressed_item_click = 2131230723;
			
			// aapt resource value: 0x7f08004f
			public const int fontBlue = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int mw_dark_gray = 2131230800;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int background_grid_shape = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int background_ipad_portrait = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int banner_211 = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int banner_213 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int banner_227 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int banner_543 = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int banner_565 = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int banner_default_XL_andr = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int banner_shadow = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int banner_shadow_bottom = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int banner_shadow_full = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int bookmark_note_shape = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int bookmarks_bottom_toolbar_search_button_shape = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int bookmarks_button_shape = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int bookmarks_cancel_button_shape = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int bookmarks_done_button_shape = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int bookmarks_edit_button_shape = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int bookmarks_pdf_button_shape = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int border = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int border_bottom = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int bottom_bar_btab = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int bottom_bar_button = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int bottom_line_shape = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int bottom_toolbar_background = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int bottom_toolbar_button_shape = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int bottom_toolbar_button_shape_2 = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int bt_login_reg = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int bt_reg = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int btn_default_normal = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int btn_default_pressed = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int btn_default_selected = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int btn_default_small_normal = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int btn_default_small_pressed = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int btn_default_small_selected = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int button_shape = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int button_shape_buy_subscribe = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int button_shape_continue_guest = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int button_shape_item_click_bookmarks = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int button_shape_popup = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int button_shape_popup_pdf = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int button_shape_reg_female_top = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int button_shape_reg_login = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int button_shape_reg_male_top = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int button_shape_settings_topbar = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int buy_button = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int buy_button_pressed = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int buy_button_shape = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int buy_download_button_shape = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int buy_download_open_button = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int cancel_button = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int cancel_button_pressed = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int cancel_button_shape = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int cancelButton = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int cancelButton_pressed = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int category_button = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int circle_dark = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int circle_light = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int circle_sepia = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int dateButton = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int dateButton_pressed = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int delete_button = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int delete_button_pressed = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int delete_button_shape = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int description_button = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int description_button_phone = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int description_button_with_shadow = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int description_shadow = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int doneButton = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int doneButton_hdpi = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int doneButton_ldpi = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int doneButton_mdpi = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int doneButton_pressed = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int doneButton_xhdpi = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int edit_note = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int editbox_background_normal = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int editbox_shape_registration = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int editButton = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int editButton_pressed = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int facebook = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int facebook_login_button_shape = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int flatButton = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int flatButton_pressed = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int flatIconButton = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int google = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int grid_background_shape = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int groupedButton = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int groupedButton_pressed = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int help_button_shape = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int HelpScreenAddEditNote = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int HelpScreenDrag = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int HelpScreenEditBM = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int HelpScreenHelp = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int HelpScreenHome = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int HelpScreenMenuPDF = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int HelpScreenSearch = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int HelpScreenSettings = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int HelpScreenSwipeBig = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int HelpScreenSwipeH = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int HelpScreenSwipeV = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int HelpScreenTapAdd = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int HelpScreenTapBanner = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int HelpScreenTapBuy = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int HelpScreenTapHide = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int HelpScreenTapRemove = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int HelpScreenTapSH = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int HelpScreenTapShow = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int HelpScreenViewMode = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int home_button_shape = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int ic_add_to_bookmark = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int ic_bar = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int ic_bookmarked = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int ic_bookmarks = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int ic_bookmarks_action = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int ic_clear_search_api_holo_light = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int ic_facebook = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int ic_female = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int ic_female_pressed = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int ic_help = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int ic_help_action = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int ic_home = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int ic_home_action = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int ic_loading_image_no_bg = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int ic_male = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int ic_male_pressed = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int ic_menu_close_clear_cancel = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int ic_menu_moreoverflow_normal_holo_dark = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int ic_menu_moreoverflow_normal_holo_light = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int ic_progress_bar = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int ic_progress_bar_repeat = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int ic_progress_bar_repeat_25_1 = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int ic_progress_bar_repeat_25_height = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int ic_repeat_bar = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int ic_settings = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int ic_settings_action = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int ic_share = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int ic_share_action = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int ic_star = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int ic_toc = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int ic_toc_active = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int ic_web = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int ic_web_action = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int Icon = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int image_shape = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int issue_item_shape = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int layout_border = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int left_line = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int left_line_pressed = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int log_reg_button_shape = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int login_reg_button_pressed = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int TALNELOR_logo = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int my_library_button = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int new_ui_indicator_selected = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int new_ui_indicator_unselected = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int NewUI_IndicatorSelected = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int NewUI_IndicatorUnselected = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int NewUI_IssueBackground_1C1R_1 = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int NewUI_IssueBackground_1C2R_1 = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int NewUI_IssueBackground_2C1R_1 = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int NewUI_IssueBackground_2C1R_2 = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int NewUI_IssueBackground_2C2R_1 = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int NewUI_IssueBackground_2C2R_2 = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int NewUI_IssueBackground_3C1R_1 = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int NewUI_IssueBackground_3C1R_2 = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int NewUI_IssueBackground_3C1R_3 = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int NewUI_IssueBackground_3C2R_1 = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int NewUI_IssueBackground_3C2R_2 = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int NewUI_IssueBackground_3C2R_3 = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int NewUI_TitleBarBackground = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int NewUI_TitleBarBackgroundLight = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int NewUI_TitleDetailBackground = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int NewUI_TitleDetailBackgroundLight = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int noteButton = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int noteButton_hdpi = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int noteButton_ldpi = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int noteButton_mdpi = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int noteButton_pressed = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int noteButton_xhdpi = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int outerglow = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int pdfview_button = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int pdfview_button_active = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int pdfview_button_normal = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int Powered_By_TorriTix = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int pressed_bottom_bar_button = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int pressed_button = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int pressed_button_description = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int pressed_search_icon = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int pressed_settings_icon = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int preview_button = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int preview_button_shape = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int reg_button_shape = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int reg_button_shape_female = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int reg_button_shape_male = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int register_tab_blue = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int registrationButtonBackground = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int registrationButtonBackgroundActive = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int registrationButtonShape = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int registrationButtonShape2 = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int round_bottom_corners = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int search_button_shape = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int search_icon = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int searchButton = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int searchButton_pressed = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int seekbar_progress = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int selected1_bottom_bar_btab_P = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int selected2_bottom_bar_btab_P = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int selected3_bottom_bar_btab_P = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int selected4_bottom_bar_btab_P = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int settings = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int settings_button_shape = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int settings_pdf_button_shape = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int share_button_shape = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int splash18 = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int splash_background_shape = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int subscribe_button = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int subscribe_button_shape = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int textlines = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int textview_button = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int textview_button_active = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int textview_button_normal = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int textview_settings_button = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int textview_settings_button_active = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int textview_settings_button_normal = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int thumb_default_XL_andr = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int toc_button = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int toolbar_background = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int toolbar_background_upper = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int twitter = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int unpressed_button = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int view_archive_button = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int view_archive_button_shape = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int web_button_shape = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int backShopSegmentTabs = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int backShopSegmentTabsPaid = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int banner_1 = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int banner_2 = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int banner_3 = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int bookmark_off = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int bookmark_on = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int bookmark_placeholder = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int button = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int button_blue_obrerix = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int buttonbarButtonFlat = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int buttonbarButtonFlatSelected = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int buttonbarButtonGraySelected = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int buttonbarButtonGrouped = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int buttonbarButtonGroupedSelected = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int buttonbarButtonLeftRadius = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int buttonbarButtonLeftRadiusSelected = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int default_thumbnail_land = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int indicate_seven = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int indicate_six = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int issueportrait1 = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int issueportrait10 = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int issueportrait11 = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int issueportrait12 = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int issueportrait13 = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int issueportrait14 = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int issueportrait15 = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int issueportrait2 = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int issueportrait3 = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int issueportrait4 = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int issueportrait5 = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int issueportrait6 = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int not_selected = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int selected = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int sidebar_title = 2130837769;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f0b007b
			public const int BlankRow = 2131427451;
			
			// aapt resource value: 0x7f0b007f
			public const int DownloadProgressBar = 2131427455;
			
			// aapt resource value: 0x7f0b0086
			public const int IndicatorContainer = 2131427462;
			
			// aapt resource value: 0x7f0b0077
			public const int IssueContainer = 2131427447;
			
			// aapt resource value: 0x7f0b0081
			public const int IssueListItemBuy = 2131427457;
			
			// aapt resource value: 0x7f0b0080
			public const int IssueListItemCancel = 2131427456;
			
			// aapt resource value: 0x7f0b0082
			public const int IssueListItemDelete = 2131427458;
			
			// aapt resource value: 0x7f0b007e
			public const int IssueListItemPreview = 2131427454;
			
			// aapt resource value: 0x7f0b007a
			public const int IssueListItemTitle = 2131427450;
			
			// aapt resource value: 0x7f0b007c
			public const int IssueListItemToc = 2131427452;
			
			// aapt resource value: 0x7f0b0087
			public const int IssuesGridProgress = 2131427463;
			
			// aapt resource value: 0x7f0b0078
			public const int IssuesListItemCoverImage = 2131427448;
			
			// aapt resource value: 0x7f0b0076
			public const int LinearLayout1 = 2131427446;
			
			// aapt resource value: 0x7f0b007d
			public const int LinearLayout2 = 2131427453;
			
			// aapt resource value: 0x7f0b0029
			public const int MyButton = 2131427369;
			
			// aapt resource value: 0x7f0b0079
			public const int RelativeLayout1 = 2131427449;
			
			// aapt resource value: 0x7f0b008c
			public const int TitleDescription = 2131427468;
			
			// aapt resource value: 0x7f0b008b
			public const int TitleDescriptionContainer = 2131427467;
			
			// aapt resource value: 0x7f0b0089
			public const int TitleDetailTopBanner = 2131427465;
			
			// aapt resource value: 0x7f0b008e
			public const int TitleListGrid = 2131427470;
			
			// aapt resource value: 0x7f0b008d
			public const int ToggleDescription = 2131427469;
			
			// aapt resource value: 0x7f0b0067
			public const int billing_supported = 2131427431;
			
			// aapt resource value: 0x7f0b00b3
			public const int bt_19_25 = 2131427507;
			
			// aapt resource value: 0x7f0b00b5
			public const int bt_26_35 = 2131427509;
			
			// aapt resource value: 0x7f0b00b7
			public const int bt_36_45 = 2131427511;
			
			// aapt resource value: 0x7f0b00b9
			public const int bt_46_55 = 2131427513;
			
			// aapt resource value: 0x7f0b00bb
			public const int bt_56_65 = 2131427515;
			
			// aapt resource value: 0x7f0b00bd
			public const int bt_66_75 = 2131427517;
			
			// aapt resource value: 0x7f0b00e3
			public const int bt_archive = 2131427555;
			
			// aapt resource value: 0x7f0b00aa
			public const int bt_back = 2131427498;
			
			// aapt resource value: 0x7f0b0017
			public const int bt_bookmark = 2131427351;
			
			// aapt resource value: 0x7f0b0050
			public const int bt_bookmarks = 2131427408;
			
			// aapt resource value: 0x7f0b001e
			public const int bt_buy = 2131427358;
			
			// aapt resource value: 0x7f0b002f
			public const int bt_cancel = 2131427375;
			
			// aapt resource value: 0x7f0b001f
			public const int bt_cancel_registration = 2131427359;
			
			// aapt resource value: 0x7f0b0099
			public const int bt_change_language = 2131427481;
			
			// aapt resource value: 0x7f0b000e
			public const int bt_close = 2131427342;
			
			// aapt resource value: 0x7f0b0066
			public const int bt_continue_guest = 2131427430;
			
			// aapt resource value: 0x7f0b0011
			public const int bt_date = 2131427345;
			
			// aapt resource value: 0x7f0b001c
			public const int bt_delete = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int bt_edit = 2131427357;
			
			// aapt resource value: 0x7f0b0003
			public const int bt_edit_done = 2131427331;
			
			// aapt resource value: 0x7f0b0060
			public const int bt_fb_login = 2131427424;
			
			// aapt resource value: 0x7f0b00c1
			public const int bt_female = 2131427521;
			
			// aapt resource value: 0x7f0b000f
			public const int bt_flat = 2131427343;
			
			// aapt resource value: 0x7f0b005e
			public const int bt_forgot_password = 2131427422;
			
			// aapt resource value: 0x7f0b004e
			public const int bt_free = 2131427406;
			
			// aapt resource value: 0x7f0b0010
			public const int bt_grouped = 2131427344;
			
			// aapt resource value: 0x7f0b0058
			public const int bt_gw_issue = 2131427416;
			
			// aapt resource value: 0x7f0b0096
			public const int bt_help = 2131427478;
			
			// aapt resource value: 0x7f0b0085
			public const int bt_home = 2131427461;
			
			// aapt resource value: 0x7f0b005f
			public const int bt_login = 2131427423;
			
			// aapt resource value: 0x7f0b0075
			public const int bt_male = 2131427445;
			
			// aapt resource value: 0x7f0b008f
			public const int bt_next = 2131427471;
			
			// aapt resource value: 0x7f0b00a8
			public const int bt_next_one = 2131427496;
			
			// aapt resource value: 0x7f0b00af
			public const int bt_next_two = 2131427503;
			
			// aapt resource value: 0x7f0b002d
			public const int bt_ok = 2131427373;
			
			// aapt resource value: 0x7f0b00bf
			public const int bt_over_75 = 2131427519;
			
			// aapt resource value: 0x7f0b004f
			public const int bt_paid = 2131427407;
			
			// aapt resource value: 0x7f0b00dc
			public const int bt_pdfview = 2131427548;
			
			// aapt resource value: 0x7f0b00e2
			public const int bt_preview = 2131427554;
			
			// aapt resource value: 0x7f0b009a
			public const int bt_register = 2131427482;
			
			// aapt resource value: 0x7f0b00a4
			public const int bt_registration = 2131427492;
			
			// aapt resource value: 0x7f0b0022
			public const int bt_restore_purchased = 2131427362;
			
			// aapt resource value: 0x7f0b0097
			public const int bt_restore_purchases = 2131427479;
			
			// aapt resource value: 0x7f0b0006
			public const int bt_search = 2131427334;
			
			// aapt resource value: 0x7f0b0008
			public const int bt_search_all = 2131427336;
			
			// aapt resource value: 0x7f0b000a
			public const int bt_search_note = 2131427338;
			
			// aapt resource value: 0x7f0b0009
			public const int bt_search_title = 2131427337;
			
			// aapt resource value: 0x7f0b0095
			public const int bt_settings = 2131427477;
			
			// aapt resource value: 0x7f0b00d3
			public const int bt_share = 2131427539;
			
			// aapt resource value: 0x7f0b0012
			public const int bt_show_search = 2131427346;
			
			// aapt resource value: 0x7f0b0064
			public const int bt_sign_in = 2131427428;
			
			// aapt resource value: 0x7f0b0061
			public const int bt_sign_up = 2131427425;
			
			// aapt resource value: 0x7f0b00e1
			public const int bt_subscribe = 2131427553;
			
			// aapt resource value: 0x7f0b00c7
			public const int bt_textview = 2131427527;
			
			// aapt resource value: 0x7f0b0098
			public const int bt_theme_change = 2131427480;
			
			// aapt resource value: 0x7f0b00f3
			public const int bt_theme_dark = 2131427571;
			
			// aapt resource value: 0x7f0b00f1
			public const int bt_theme_light = 2131427569;
			
			// aapt resource value: 0x7f0b00f2
			public const int bt_theme_sepia = 2131427570;
			
			// aapt resource value: 0x7f0b00b1
			public const int bt_under_18 = 2131427505;
			
			// aapt resource value: 0x7f0b00d4
			public const int bt_web = 2131427540;
			
			// aapt resource value: 0x7f0b00f0
			public const int bt_zoom_in = 2131427568;
			
			// aapt resource value: 0x7f0b00ef
			public const int bt_zoom_out = 2131427567;
			
			// aapt resource value: 0x7f0b009d
			public const int btnExit = 2131427485;
			
			// aapt resource value: 0x7f0b006f
			public const int button1 = 2131427439;
			
			// aapt resource value: 0x7f0b0070
			public const int button2 = 2131427440;
			
			// aapt resource value: 0x7f0b0071
			public const int button3 = 2131427441;
			
			// aapt resource value: 0x7f0b0072
			public const int button4 = 2131427442;
			
			// aapt resource value: 0x7f0b0073
			public const int button5 = 2131427443;
			
			// aapt resource value: 0x7f0b0093
			public const int buttonRegister = 2131427475;
			
			// aapt resource value: 0x7f0b0068
			public const int buy_button = 2131427432;
			
			// aapt resource value: 0x7f0b0063
			public const int cb_signin_auto = 2131427427;
			
			// aapt resource value: 0x7f0b0032
			public const int description = 2131427378;
			
			// aapt resource value: 0x7f0b00c4
			public const int details = 2131427524;
			
			// aapt resource value: 0x7f0b0053
			public const int downloadProgress = 2131427411;
			
			// aapt resource value: 0x7f0b00ae
			public const int dp_birth_date = 2131427502;
			
			// aapt resource value: 0x7f0b005c
			public const int ed_email = 2131427420;
			
			// aapt resource value: 0x7f0b00a5
			public const int ed_name = 2131427493;
			
			// aapt resource value: 0x7f0b005d
			public const int ed_password = 2131427421;
			
			// aapt resource value: 0x7f0b00a7
			public const int ed_re_password = 2131427495;
			
			// aapt resource value: 0x7f0b00a6
			public const int ed_surename = 2131427494;
			
			// aapt resource value: 0x7f0b0062
			public const int ed_username = 2131427426;
			
			// aapt resource value: 0x7f0b0031
			public const int et_note = 2131427377;
			
			// aapt resource value: 0x7f0b0005
			public const int et_search = 2131427333;
			
			// aapt resource value: 0x7f0b006e
			public const int gallery = 2131427438;
			
			// aapt resource value: 0x7f0b00cf
			public const int gl_thumbnails = 2131427535;
			
			// aapt resource value: 0x7f0b0024
			public const int gl_titles = 2131427364;
			
			// aapt resource value: 0x7f0b0038
			public const int goto_first = 2131427384;
			
			// aapt resource value: 0x7f0b003a
			public const int goto_last = 2131427386;
			
			// aapt resource value: 0x7f0b0055
			public const int gv_issues = 2131427413;
			
			// aapt resource value: 0x7f0b0074
			public const int gw_bottom = 2131427444;
			
			// aapt resource value: 0x7f0b0035
			public const int ib_logo = 2131427381;
			
			// aapt resource value: 0x7f0b0036
			public const int ib_search = 2131427382;
			
			// aapt resource value: 0x7f0b0002
			public const int ib_settings = 2131427330;
			
			// aapt resource value: 0x7f0b00db
			public const int ib_textview_settings = 2131427547;
			
			// aapt resource value: 0x7f0b0052
			public const int imageView = 2131427410;
			
			// aapt resource value: 0x7f0b0056
			public const int imageView1 = 2131427414;
			
			// aapt resource value: 0x7f0b009e
			public const int imagesViewPager = 2131427486;
			
			// aapt resource value: 0x7f0b00ed
			public const int it_border_bottom = 2131427565;
			
			// aapt resource value: 0x7f0b0069
			public const int item_choices = 2131427433;
			
			// aapt resource value: 0x7f0b0059
			public const int item_name = 2131427417;
			
			// aapt resource value: 0x7f0b005a
			public const int item_quantity = 2131427418;
			
			// aapt resource value: 0x7f0b00ea
			public const int ivPageThumb = 2131427562;
			
			// aapt resource value: 0x7f0b00df
			public const int iv_cover = 2131427551;
			
			// aapt resource value: 0x7f0b003e
			public const int iv_help_add_edit = 2131427390;
			
			// aapt resource value: 0x7f0b0043
			public const int iv_help_bookmark = 2131427395;
			
			// aapt resource value: 0x7f0b003d
			public const int iv_help_edit = 2131427389;
			
			// aapt resource value: 0x7f0b0049
			public const int iv_help_helpAllScreens = 2131427401;
			
			// aapt resource value: 0x7f0b0042
			public const int iv_help_home = 2131427394;
			
			// aapt resource value: 0x7f0b0047
			public const int iv_help_menu_pdf = 2131427399;
			
			// aapt resource value: 0x7f0b0041
			public const int iv_help_search_bookmarks = 2131427393;
			
			// aapt resource value: 0x7f0b0046
			public const int iv_help_seek_bar = 2131427398;
			
			// aapt resource value: 0x7f0b0040
			public const int iv_help_select_bookmarks = 2131427392;
			
			// aapt resource value: 0x7f0b0048
			public const int iv_help_settings = 2131427400;
			
			// aapt resource value: 0x7f0b0045
			public const int iv_help_simple_swipe = 2131427397;
			
			// aapt resource value: 0x7f0b003f
			public const int iv_help_swipe_more = 2131427391;
			
			// aapt resource value: 0x7f0b004b
			public const int iv_help_tap_bunner = 2131427403;
			
			// aapt resource value: 0x7f0b004a
			public const int iv_help_tap_download = 2131427402;
			
			// aapt resource value: 0x7f0b004c
			public const int iv_help_tap_show = 2131427404;
			
			// aapt resource value: 0x7f0b0044
			public const int iv_help_tap_show_hide = 2131427396;
			
			// aapt resource value: 0x7f0b00d8
			public const int iv_splash_logo = 2131427544;
			
			// aapt resource value: 0x7f0b001b
			public const int iv_thumbnail = 2131427355;
			
			// aapt resource value: 0x7f0b0051
			public const int iv_title = 2131427409;
			
			// aapt resource value: 0x7f0b00e4
			public const int iv_x = 2131427556;
			
			// aapt resource value: 0x7f0b0088
			public const int layout = 2131427464;
			
			// aapt resource value: 0x7f0b0054
			public const int layoutIssues = 2131427412;
			
			// aapt resource value: 0x7f0b00c5
			public const int layout_show_issue = 2131427525;
			
			// aapt resource value: 0x7f0b0015
			public const int linearLayout1 = 2131427349;
			
			// aapt resource value: 0x7f0b00e5
			public const int linearLayout2 = 2131427557;
			
			// aapt resource value: 0x7f0b00a9
			public const int listView = 2131427497;
			
			// aapt resource value: 0x7f0b00e8
			public const int llFragmentHolder = 2131427560;
			
			// aapt resource value: 0x7f0b00e9
			public const int llItemContainer = 2131427561;
			
			// aapt resource value: 0x7f0b009c
			public const int llTopLayout = 2131427484;
			
			// aapt resource value: 0x7f0b00b0
			public const int ll_1 = 2131427504;
			
			// aapt resource value: 0x7f0b00b2
			public const int ll_2 = 2131427506;
			
			// aapt resource value: 0x7f0b00b4
			public const int ll_3 = 2131427508;
			
			// aapt resource value: 0x7f0b00b6
			public const int ll_4 = 2131427510;
			
			// aapt resource value: 0x7f0b00b8
			public const int ll_5 = 2131427512;
			
			// aapt resource value: 0x7f0b00ba
			public const int ll_6 = 2131427514;
			
			// aapt resource value: 0x7f0b00bc
			public const int ll_7 = 2131427516;
			
			// aapt resource value: 0x7f0b00be
			public const int ll_8 = 2131427518;
			
			// aapt resource value: 0x7f0b00d7
			public const int ll_background = 2131427543;
			
			// aapt resource value: 0x7f0b0020
			public const int ll_category_button = 2131427360;
			
			// aapt resource value: 0x7f0b0013
			public const int ll_group_title = 2131427347;
			
			// aapt resource value: 0x7f0b0018
			public const int ll_item_click = 2131427352;
			
			// aapt resource value: 0x7f0b00c8
			public const int ll_overlay = 2131427528;
			
			// aapt resource value: 0x7f0b00a0
			public const int ll_progress_bar = 2131427488;
			
			// aapt resource value: 0x7f0b00a3
			public const int ll_registration = 2131427491;
			
			// aapt resource value: 0x7f0b00ce
			public const int ll_tocContainer = 2131427534;
			
			// aapt resource value: 0x7f0b00ee
			public const int ll_top_menu = 2131427566;
			
			// aapt resource value: 0x7f0b00de
			public const int loaderView = 2131427550;
			
			// aapt resource value: 0x7f0b006d
			public const int log = 2131427437;
			
			// aapt resource value: 0x7f0b00e6
			public const int lvFragmentLayout = 2131427558;
			
			// aapt resource value: 0x7f0b00a2
			public const int lvPublicationList = 2131427490;
			
			// aapt resource value: 0x7f0b00e7
			public const int lvTocList = 2131427559;
			
			// aapt resource value: 0x7f0b000b
			public const int lv_bookmarks = 2131427339;
			
			// aapt resource value: 0x7f0b0028
			public const int lv_change_language = 2131427368;
			
			// aapt resource value: 0x7f0b004d
			public const int lv_home_categories = 2131427405;
			
			// aapt resource value: 0x7f0b0000
			public const int message = 2131427328;
			
			// aapt resource value: 0x7f0b006c
			public const int owned_items = 2131427436;
			
			// aapt resource value: 0x7f0b0037
			public const int pager = 2131427383;
			
			// aapt resource value: 0x7f0b009f
			public const int pagerIndicator = 2131427487;
			
			// aapt resource value: 0x7f0b006a
			public const int payload_edit_button = 2131427434;
			
			// aapt resource value: 0x7f0b0033
			public const int payload_text = 2131427379;
			
			// aapt resource value: 0x7f0b00a1
			public const int pb_download_doc = 2131427489;
			
			// aapt resource value: 0x7f0b00c6
			public const int pdfviewctrl = 2131427526;
			
			// aapt resource value: 0x7f0b00d6
			public const int progressBar1 = 2131427542;
			
			// aapt resource value: 0x7f0b00ac
			public const int radio1 = 2131427500;
			
			// aapt resource value: 0x7f0b00ad
			public const int radio2 = 2131427501;
			
			// aapt resource value: 0x7f0b00ab
			public const int radioGroup1 = 2131427499;
			
			// aapt resource value: 0x7f0b000d
			public const int rl_bottom_bar = 2131427341;
			
			// aapt resource value: 0x7f0b000c
			public const int rl_bottom_bar2 = 2131427340;
			
			// aapt resource value: 0x7f0b00d1
			public const int rl_bottom_bar_buttons = 2131427537;
			
			// aapt resource value: 0x7f0b002e
			public const int rl_dialog_top_bar = 2131427374;
			
			// aapt resource value: 0x7f0b003c
			public const int rl_help = 2131427388;
			
			// aapt resource value: 0x7f0b009b
			public const int rl_preview_items = 2131427483;
			
			// aapt resource value: 0x7f0b0004
			public const int rl_search_bar = 2131427332;
			
			// aapt resource value: 0x7f0b0007
			public const int rl_search_bar2 = 2131427335;
			
			// aapt resource value: 0x7f0b0001
			public const int rl_top_bar = 2131427329;
			
			// aapt resource value: 0x7f0b0034
			public const int rl_upper_toolbar = 2131427380;
			
			// aapt resource value: 0x7f0b00d0
			public const int sb_page_seek = 2131427536;
			
			// aapt resource value: 0x7f0b00d2
			public const int sb_page_seek_bottom = 2131427538;
			
			// aapt resource value: 0x7f0b008a
			public const int scrollView1 = 2131427466;
			
			// aapt resource value: 0x7f0b002b
			public const int subscribe_buttons = 2131427371;
			
			// aapt resource value: 0x7f0b002a
			public const int subscribe_dialog = 2131427370;
			
			// aapt resource value: 0x7f0b006b
			public const int subscriptions_edit_button = 2131427435;
			
			// aapt resource value: 0x7f0b00cc
			public const int tb_toc = 2131427532;
			
			// aapt resource value: 0x7f0b0094
			public const int textHints = 2131427476;
			
			// aapt resource value: 0x7f0b0092
			public const int textLastMessage = 2131427474;
			
			// aapt resource value: 0x7f0b0091
			public const int textRegistrationId = 2131427473;
			
			// aapt resource value: 0x7f0b0090
			public const int textRegistrationStatus = 2131427472;
			
			// aapt resource value: 0x7f0b00dd
			public const int textView = 2131427549;
			
			// aapt resource value: 0x7f0b0030
			public const int textView1 = 2131427376;
			
			// aapt resource value: 0x7f0b00d9
			public const int textViewPager = 2131427545;
			
			// aapt resource value: 0x7f0b0084
			public const int title_bar = 2131427460;
			
			// aapt resource value: 0x7f0b0083
			public const int title_detail = 2131427459;
			
			// aapt resource value: 0x7f0b00c3
			public const int titles_fragment = 2131427523;
			
			// aapt resource value: 0x7f0b00c9
			public const int toolbar_bottom = 2131427529;
			
			// aapt resource value: 0x7f0b00ca
			public const int toolbar_top = 2131427530;
			
			// aapt resource value: 0x7f0b00cb
			public const int topItemsLayout = 2131427531;
			
			// aapt resource value: 0x7f0b00ec
			public const int tvPageNumber = 2131427564;
			
			// aapt resource value: 0x7f0b00eb
			public const int tvTitle = 2131427563;
			
			// aapt resource value: 0x7f0b0025
			public const int tv_category = 2131427365;
			
			// aapt resource value: 0x7f0b0021
			public const int tv_category_item = 2131427361;
			
			// aapt resource value: 0x7f0b0019
			public const int tv_comment = 2131427353;
			
			// aapt resource value: 0x7f0b00c2
			public const int tv_female = 2131427522;
			
			// aapt resource value: 0x7f0b0039
			public const int tv_first = 2131427385;
			
			// aapt resource value: 0x7f0b0014
			public const int tv_group_title = 2131427348;
			
			// aapt resource value: 0x7f0b0057
			public const int tv_gw_issue = 2131427415;
			
			// aapt resource value: 0x7f0b00cd
			public const int tv_issue_details = 2131427533;
			
			// aapt resource value: 0x7f0b0016
			public const int tv_issue_title = 2131427350;
			
			// aapt resource value: 0x7f0b003b
			public const int tv_last = 2131427387;
			
			// aapt resource value: 0x7f0b00c0
			public const int tv_male = 2131427520;
			
			// aapt resource value: 0x7f0b002c
			public const int tv_message_text = 2131427372;
			
			// aapt resource value: 0x7f0b001a
			public const int tv_page_number = 2131427354;
			
			// aapt resource value: 0x7f0b00da
			public const int tv_pagenumber = 2131427546;
			
			// aapt resource value: 0x7f0b005b
			public const int tv_registration = 2131427419;
			
			// aapt resource value: 0x7f0b00e0
			public const int tv_text = 2131427552;
			
			// aapt resource value: 0x7f0b0023
			public const int tv_title = 2131427363;
			
			// aapt resource value: 0x7f0b0065
			public const int tv_version = 2131427429;
			
			// aapt resource value: 0x7f0b0027
			public const int txtPublicationDescription = 2131427367;
			
			// aapt resource value: 0x7f0b0026
			public const int txtPublicationTitle = 2131427366;
			
			// aapt resource value: 0x7f0b00d5
			public const int video_view = 2131427541;
			
			// aapt resource value: 0x7f0b00f4
			public const int AMLalertText = 2131427572;
			
			// aapt resource value: 0x7f0b00f5
			public const int AMLalertTitle = 2131427573;
			
			// aapt resource value: 0x7f0b00f6
			public const int AMLokButton = 2131427574;
			
			// aapt resource value: 0x7f0b00f7
			public const int BarTest = 2131427575;
			
			// aapt resource value: 0x7f0b00f8
			public const int ButtonBack = 2131427576;
			
			// aapt resource value: 0x7f0b00f9
			public const int ButtonClose = 2131427577;
			
			// aapt resource value: 0x7f0b00fa
			public const int ButtonViewArchive = 2131427578;
			
			// aapt resource value: 0x7f0b00fb
			public const int ChangeLanguageButton = 2131427579;
			
			// aapt resource value: 0x7f0b00fc
			public const int GridViewIssues = 2131427580;
			
			// aapt resource value: 0x7f0b00fd
			public const int ImageButtonCancelDownload = 2131427581;
			
			// aapt resource value: 0x7f0b00fe
			public const int LayoutProgressBar = 2131427582;
			
			// aapt resource value: 0x7f0b00ff
			public const int ListViewLanguages = 2131427583;
			
			// aapt resource value: 0x7f0b0100
			public const int MultipageViewer = 2131427584;
			
			// aapt resource value: 0x7f0b0101
			public const int PIToolbar = 2131427585;
			
			// aapt resource value: 0x7f0b0102
			public const int PIViewPager = 2131427586;
			
			// aapt resource value: 0x7f0b0103
			public const int PIbtnStepOut = 2131427587;
			
			// aapt resource value: 0x7f0b0104
			public const int PIpageBar = 2131427588;
			
			// aapt resource value: 0x7f0b0105
			public const int PPFrontPageImageView = 2131427589;
			
			// aapt resource value: 0x7f0b0106
			public const int PPFrontPageProgressBar = 2131427590;
			
			// aapt resource value: 0x7f0b0107
			public const int ProgressBarDownloadDocument = 2131427591;
			
			// aapt resource value: 0x7f0b0108
			public const int RegistrationOne_ContinueButton = 2131427592;
			
			// aapt resource value: 0x7f0b0109
			public const int RegistrationOne_EmailTextBox = 2131427593;
			
			// aapt resource value: 0x7f0b010a
			public const int RegistrationOne_NameTextBox = 2131427594;
			
			// aapt resource value: 0x7f0b010b
			public const int RegistrationOne_PasswordTextBox = 2131427595;
			
			// aapt resource value: 0x7f0b010c
			public const int RegistrationOne_RepeatPasswordTextBox = 2131427596;
			
			// aapt resource value: 0x7f0b010d
			public const int RegistrationOne_SurnameTextBox = 2131427597;
			
			// aapt resource value: 0x7f0b010e
			public const int RegistrationTwo_ContinueButton = 2131427598;
			
			// aapt resource value: 0x7f0b010f
			public const int RegistrationTwo_DatePicker = 2131427599;
			
			// aapt resource value: 0x7f0b0110
			public const int RegistrationTwo_FemaleRadioButton = 2131427600;
			
			// aapt resource value: 0x7f0b0111
			public const int RegistrationTwo_GenderRadioGroup = 2131427601;
			
			// aapt resource value: 0x7f0b0112
			public const int RegistrationTwo_MaleRadioButton = 2131427602;
			
			// aapt resource value: 0x7f0b0113
			public const int TVPageNumber = 2131427603;
			
			// aapt resource value: 0x7f0b0114
			public const int TVPager = 2131427604;
			
			// aapt resource value: 0x7f0b0115
			public const int TVSPMbtnBlackTheme = 2131427605;
			
			// aapt resource value: 0x7f0b0116
			public const int TVSPMbtnColorTheme = 2131427606;
			
			// aapt resource value: 0x7f0b0117
			public const int TVSPMbtnGrayTheme = 2131427607;
			
			// aapt resource value: 0x7f0b0118
			public const int TVSPMbtnZoomIn = 2131427608;
			
			// aapt resource value: 0x7f0b0119
			public const int TVSPMbtnZoomOut = 2131427609;
			
			// aapt resource value: 0x7f0b011a
			public const int TVSPMllTopMenu = 2131427610;
			
			// aapt resource value: 0x7f0b011b
			public const int TVToolbar = 2131427611;
			
			// aapt resource value: 0x7f0b011c
			public const int TVbtnSettings = 2131427612;
			
			// aapt resource value: 0x7f0b011d
			public const int TVbtnStepOut = 2131427613;
			
			// aapt resource value: 0x7f0b011e
			public const int TWVContent = 2131427614;
			
			// aapt resource value: 0x7f0b011f
			public const int TWVLoadingView = 2131427615;
			
			// aapt resource value: 0x7f0b0120
			public const int TopElements = 2131427616;
			
			// aapt resource value: 0x7f0b0121
			public const int bkmk_image = 2131427617;
			
			// aapt resource value: 0x7f0b0122
			public const int bkmk_title_text = 2131427618;
			
			// aapt resource value: 0x7f0b0123
			public const int bookmarkNote = 2131427619;
			
			// aapt resource value: 0x7f0b0124
			public const int bookmarklist_btnDelete = 2131427620;
			
			// aapt resource value: 0x7f0b0125
			public const int bookmarklist_btnEdit = 2131427621;
			
			// aapt resource value: 0x7f0b0126
			public const int bookmarklist_item = 2131427622;
			
			// aapt resource value: 0x7f0b0127
			public const int bookmarklist_txtNote = 2131427623;
			
			// aapt resource value: 0x7f0b0128
			public const int bookmarklist_txtPg = 2131427624;
			
			// aapt resource value: 0x7f0b0129
			public const int bookmarksButton = 2131427625;
			
			// aapt resource value: 0x7f0b012a
			public const int bottomToolbar = 2131427626;
			
			// aapt resource value: 0x7f0b012b
			public const int btntoc_dialog_close = 2131427627;
			
			// aapt resource value: 0x7f0b012c
			public const int buttonBookmark = 2131427628;
			
			// aapt resource value: 0x7f0b012d
			public const int buttonBookmarks = 2131427629;
			
			// aapt resource value: 0x7f0b012e
			public const int buttonCancel = 2131427630;
			
			// aapt resource value: 0x7f0b012f
			public const int buttonCancel2 = 2131427631;
			
			// aapt resource value: 0x7f0b0130
			public const int buttonChangeLanguage = 2131427632;
			
			// aapt resource value: 0x7f0b0131
			public const int buttonChangeTheme = 2131427633;
			
			// aapt resource value: 0x7f0b0132
			public const int buttonDate = 2131427634;
			
			// aapt resource value: 0x7f0b0133
			public const int buttonDelete = 2131427635;
			
			// aapt resource value: 0x7f0b0134
			public const int buttonDownloadView = 2131427636;
			
			// aapt resource value: 0x7f0b0135
			public const int buttonEdit = 2131427637;
			
			// aapt resource value: 0x7f0b0136
			public const int buttonEditDone = 2131427638;
			
			// aapt resource value: 0x7f0b0137
			public const int buttonFilterAll = 2131427639;
			
			// aapt resource value: 0x7f0b0138
			public const int buttonFilterNote = 2131427640;
			
			// aapt resource value: 0x7f0b0139
			public const int buttonFilterTitle = 2131427641;
			
			// aapt resource value: 0x7f0b013a
			public const int buttonFlat = 2131427642;
			
			// aapt resource value: 0x7f0b013b
			public const int buttonGrouped = 2131427643;
			
			// aapt resource value: 0x7f0b013c
			public const int buttonHelp = 2131427644;
			
			// aapt resource value: 0x7f0b013d
			public const int buttonHome = 2131427645;
			
			// aapt resource value: 0x7f0b013e
			public const int buttonLoginLogout = 2131427646;
			
			// aapt resource value: 0x7f0b0140
			public const int buttonOk = 2131427648;
			
			// aapt resource value: 0x7f0b0141
			public const int buttonRestore = 2131427649;
			
			// aapt resource value: 0x7f0b0142
			public const int buttonRestorePurchases = 2131427650;
			
			// aapt resource value: 0x7f0b0143
			public const int buttonSearch = 2131427651;
			
			// aapt resource value: 0x7f0b0144
			public const int buttonSearchClose = 2131427652;
			
			// aapt resource value: 0x7f0b0145
			public const int buttonSearchToggle = 2131427653;
			
			// aapt resource value: 0x7f0b0146
			public const int buttonSettings = 2131427654;
			
			// aapt resource value: 0x7f0b0147
			public const int buttonSettingsMain = 2131427655;
			
			// aapt resource value: 0x7f0b0148
			public const int buttonShare = 2131427656;
			
			// aapt resource value: 0x7f0b0149
			public const int buttonShowSettings = 2131427657;
			
			// aapt resource value: 0x7f0b014a
			public const int buttonTextView = 2131427658;
			
			// aapt resource value: 0x7f0b014b
			public const int buttonThemeChange = 2131427659;
			
			// aapt resource value: 0x7f0b014c
			public const int buttonWeb = 2131427660;
			
			// aapt resource value: 0x7f0b014d
			public const int button_cancel = 2131427661;
			
			// aapt resource value: 0x7f0b014e
			public const int button_continueguest = 2131427662;
			
			// aapt resource value: 0x7f0b014f
			public const int button_continuepurchase = 2131427663;
			
			// aapt resource value: 0x7f0b0150
			public const int button_login = 2131427664;
			
			// aapt resource value: 0x7f0b0151
			public const int button_register = 2131427665;
			
			// aapt resource value: 0x7f0b0152
			public const int button_restore_purchased = 2131427666;
			
			// aapt resource value: 0x7f0b0153
			public const int buyButton = 2131427667;
			
			// aapt resource value: 0x7f0b0154
			public const int buySubscribeLayout = 2131427668;
			
			// aapt resource value: 0x7f0b0155
			public const int changeLanguage = 2131427669;
			
			// aapt resource value: 0x7f0b0156
			public const int checkBox1 = 2131427670;
			
			// aapt resource value: 0x7f0b0157
			public const int content = 2131427671;
			
			// aapt resource value: 0x7f0b0158
			public const int content_frame = 2131427672;
			
			// aapt resource value: 0x7f0b0159
			public const int coverImageView = 2131427673;
			
			// aapt resource value: 0x7f0b015b
			public const int dialog_message_text = 2131427675;
			
			// aapt resource value: 0x7f0b015c
			public const int dialog_ok = 2131427676;
			
			// aapt resource value: 0x7f0b015d
			public const int dialog_title_text = 2131427677;
			
			// aapt resource value: 0x7f0b015e
			public const int docThumbImage = 2131427678;
			
			// aapt resource value: 0x7f0b015f
			public const int editTextNote = 2131427679;
			
			// aapt resource value: 0x7f0b0160
			public const int editTextSearch = 2131427680;
			
			// aapt resource value: 0x7f0b0161
			public const int edittext_email = 2131427681;
			
			// aapt resource value: 0x7f0b0162
			public const int edittext_password = 2131427682;
			
			// aapt resource value: 0x7f0b0163
			public const int flTocContainer = 2131427683;
			
			// aapt resource value: 0x7f0b0164
			public const int freeButton = 2131427684;
			
			// aapt resource value: 0x7f0b0165
			public const int galery_thumbnails = 2131427685;
			
			// aapt resource value: 0x7f0b0166
			public const int gallery_publications = 2131427686;
			
			// aapt resource value: 0x7f0b0167
			public const int go_first = 2131427687;
			
			// aapt resource value: 0x7f0b0168
			public const int go_last = 2131427688;
			
			// aapt resource value: 0x7f0b0169
			public const int gridLayout1 = 2131427689;
			
			// aapt resource value: 0x7f0b016a
			public const int gridview = 2131427690;
			
			// aapt resource value: 0x7f0b016b
			public const int imageView2 = 2131427691;
			
			// aapt resource value: 0x7f0b016c
			public const int imageView3 = 2131427692;
			
			// aapt resource value: 0x7f0b016d
			public const int imageView4 = 2131427693;
			
			// aapt resource value: 0x7f0b016e
			public const int imageViewArrowHelp = 2131427694;
			
			// aapt resource value: 0x7f0b016f
			public const int imageViewHelpBuyTitle = 2131427695;
			
			// aapt resource value: 0x7f0b0170
			public const int imageViewHelpSwitchTitle = 2131427696;
			
			// aapt resource value: 0x7f0b0171
			public const int imageViewTitle = 2131427697;
			
			// aapt resource value: 0x7f0b0172
			public const int image_no_content = 2131427698;
			
			// aapt resource value: 0x7f0b0173
			public const int indicatorContainer = 2131427699;
			
			// aapt resource value: 0x7f0b0174
			public const int indicators = 2131427700;
			
			// aapt resource value: 0x7f0b0175
			public const int issueContainer = 2131427701;
			
			// aapt resource value: 0x7f0b0177
			public const int issueDownloadProgress = 2131427703;
			
			// aapt resource value: 0x7f0b0178
			public const int issueListItemBuy = 2131427704;
			
			// aapt resource value: 0x7f0b0179
			public const int issueListItemCancel = 2131427705;
			
			// aapt resource value: 0x7f0b017a
			public const int issueListItemDelete = 2131427706;
			
			// aapt resource value: 0x7f0b017b
			public const int issueListItemPreview = 2131427707;
			
			// aapt resource value: 0x7f0b017c
			public const int issueListItemToc = 2131427708;
			
			// aapt resource value: 0x7f0b017d
			public const int issuesGrid_progress = 2131427709;
			
			// aapt resource value: 0x7f0b017e
			public const int issuesListHeaderLayout = 2131427710;
			
			// aapt resource value: 0x7f0b017f
			public const int issuesListTitleTextView = 2131427711;
			
			// aapt resource value: 0x7f0b0180
			public const int itmlist_name = 2131427712;
			
			// aapt resource value: 0x7f0b0181
			public const int ivHelpArrow = 2131427713;
			
			// aapt resource value: 0x7f0b0182
			public const int ivHelpScreen = 2131427714;
			
			// aapt resource value: 0x7f0b0183
			public const int ivHero = 2131427715;
			
			// aapt resource value: 0x7f0b0184
			public const int line1 = 2131427716;
			
			// aapt resource value: 0x7f0b0185
			public const int line2 = 2131427717;
			
			// aapt resource value: 0x7f0b0186
			public const int linearlayout = 2131427718;
			
			// aapt resource value: 0x7f0b0187
			public const int listViewBookmarks = 2131427719;
			
			// aapt resource value: 0x7f0b0188
			public const int listview_home_categories = 2131427720;
			
			// aapt resource value: 0x7f0b0189
			public const int llTableOfContentItem = 2131427721;
			
			// aapt resource value: 0x7f0b018a
			public const int llTocFragmentContainer = 2131427722;
			
			// aapt resource value: 0x7f0b018b
			public const int llgalleryThumbnails = 2131427723;
			
			// aapt resource value: 0x7f0b018c
			public const int loadingLayout = 2131427724;
			
			// aapt resource value: 0x7f0b018d
			public const int loginButton = 2131427725;
			
			// aapt resource value: 0x7f0b018e
			public const int lvTitleList = 2131427726;
			
			// aapt resource value: 0x7f0b018f
			public const int okButton = 2131427727;
			
			// aapt resource value: 0x7f0b0190
			public const int paidButton = 2131427728;
			
			// aapt resource value: 0x7f0b0191
			public const int passwordEditText = 2131427729;
			
			// aapt resource value: 0x7f0b0193
			public const int plus = 2131427731;
			
			// aapt resource value: 0x7f0b0194
			public const int progressBarCircularContainer = 2131427732;
			
			// aapt resource value: 0x7f0b0195
			public const int registerButton = 2131427733;
			
			// aapt resource value: 0x7f0b0196
			public const int relativeLayout1 = 2131427734;
			
			// aapt resource value: 0x7f0b0197
			public const int relativeLayoutSwipeMore = 2131427735;
			
			// aapt resource value: 0x7f0b0198
			public const int restore = 2131427736;
			
			// aapt resource value: 0x7f0b0199
			public const int rlBottomBarButtons = 2131427737;
			
			// aapt resource value: 0x7f0b019a
			public const int rlHelp = 2131427738;
			
			// aapt resource value: 0x7f0b019c
			public const int seekBar1 = 2131427740;
			
			// aapt resource value: 0x7f0b019d
			public const int seekBarOrientation = 2131427741;
			
			// aapt resource value: 0x7f0b019e
			public const int splashscreen_ImageView = 2131427742;
			
			// aapt resource value: 0x7f0b019f
			public const int tbToc = 2131427743;
			
			// aapt resource value: 0x7f0b01a0
			public const int textViewAlertTitle = 2131427744;
			
			// aapt resource value: 0x7f0b01a1
			public const int textViewIssueDetails = 2131427745;
			
			// aapt resource value: 0x7f0b01a2
			public const int textViewMessageText = 2131427746;
			
			// aapt resource value: 0x7f0b01a3
			public const int textViewPageNumber = 2131427747;
			
			// aapt resource value: 0x7f0b01a4
			public const int textViewRegistration = 2131427748;
			
			// aapt resource value: 0x7f0b01a5
			public const int textViewTitle = 2131427749;
			
			// aapt resource value: 0x7f0b01a6
			public const int textView_publication = 2131427750;
			
			// aapt resource value: 0x7f0b01a7
			public const int textView_showNumberLeft = 2131427751;
			
			// aapt resource value: 0x7f0b01a8
			public const int textView_showNumberRight = 2131427752;
			
			// aapt resource value: 0x7f0b01a9
			public const int titleBar = 2131427753;
			
			// aapt resource value: 0x7f0b01aa
			public const int titleDescription = 2131427754;
			
			// aapt resource value: 0x7f0b01ab
			public const int titleDescriptionContainer = 2131427755;
			
			// aapt resource value: 0x7f0b01ac
			public const int titleDescriptionImage = 2131427756;
			
			// aapt resource value: 0x7f0b01ad
			public const int titleDescriptionScrollView = 2131427757;
			
			// aapt resource value: 0x7f0b01ae
			public const int titleIssueContainer = 2131427758;
			
			// aapt resource value: 0x7f0b01af
			public const int titleIssueCover = 2131427759;
			
			// aapt resource value: 0x7f0b01b0
			public const int titleName = 2131427760;
			
			// aapt resource value: 0x7f0b01b1
			public const int toggleDescription = 2131427761;
			
			// aapt resource value: 0x7f0b01b2
			public const int toolbarBottom = 2131427762;
			
			// aapt resource value: 0x7f0b01b3
			public const int toolbarTop = 2131427763;
			
			// aapt resource value: 0x7f0b01b4
			public const int tvDescFirst = 2131427764;
			
			// aapt resource value: 0x7f0b01b5
			public const int usernameEditText = 2131427765;
			
			// aapt resource value: 0x7f0b01b6
			public const int videoView1 = 2131427766;
			
			// aapt resource value: 0x7f0b01b7
			public const int viewPagerMultititle = 2131427767;
			
			// aapt resource value: 0x7f0b01b9
			public const int checkBoxDownloadOnWifi = 2131427769;
			
			// aapt resource value: 0x7f0b01ba
			public const int checkBoxOfflineMode = 2131427770;
			
			// aapt resource value: 0x7f0b01bb
			public const int registrationItemForm = 2131427771;
			
			// aapt resource value: 0x7f0b01bc
			public const int registrationItemFirstName = 2131427772;
			
			// aapt resource value: 0x7f0b01bd
			public const int registrationItemLastName = 2131427773;
			
			// aapt resource value: 0x7f0b01be
			public const int registrationItemEmail = 2131427774;
			
			// aapt resource value: 0x7f0b01bf
			public const int registrationItemPassword = 2131427775;
			
			// aapt resource value: 0x7f0b01c0
			public const int registrationItemPasswordAgain = 2131427776;
			
			// aapt resource value: 0x7f0b01c1
			public const int registrationItemButton = 2131427777;
			
			// aapt resource value: 0x7f0b01c2
			public const int RegistrationThree_RegisterButton = 2131427778;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int billing_not_supported = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int bookmarks = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int bookmarks_list_item = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int buy_button = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int cancel_button = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int categories_item = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int category = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int category_item = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int change_language = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int def = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int dialog_buy_subscribe = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int dialog_notification = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int edit_note_dialog = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int edit_payload = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int female_button = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int fragment_pager = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int help = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int help_bookmarks = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int help_publication_detail = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int help_title_detail = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int help_title_list = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int home = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int image_item = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int image_view_fragment = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int issues = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int issues_grid_item = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int issuesList = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int item_row = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int login = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int login_button = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int login_button_facebook = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int loginOld = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int loginReg = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int main = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int Main2 = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int male_button = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int NewUI_IssuesListItem = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int NewUI_IssuesListItemBlank = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int NewUI_TitleDetail = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int NewUI_TitleDetailItem = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int NewUI_TitleList = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int next_button = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int Notification = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int popup_menu = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int popup_menu_pdf = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int preview_issue_fragment_dialog = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int progress_bar = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int publication_item = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int publications = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int registration = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int registration_button = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int registration_image_button = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int registration_one = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int registration_three = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int registration_two = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int registrationOne = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int registrationThree = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int registrationTwo = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int searchview = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int settings_main = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int show_issue = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int splash = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int splash_port = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int splash_screen = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int test_main = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int text_veiw_root_fragment = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int text_view = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int thumbnail_item = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int title = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int title_list_item = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int toc_fragment = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int toc_fragment_dialog = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int toc_item = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int toc_item_dialog = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int toc_item_selected = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int AlertMessageLayout = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int BookmarksLayout = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int BuyingActivity = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int ChangeLanguage = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int CoverItem = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int DetailMain = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int EditBookmarkNote = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int Fragment_Table_Of_Contents_Layout = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int GalleryTwoFingerZoomScroll_2 = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int InAppBilling = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int IssueView = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int IssuesView = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int LoadingDialog = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int Login = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int MenuPopUp = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int MenuPopUpOwnedIssue = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int NewPushNotification = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int NotificationAlert = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int NotificationLayout = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int PopupLayout = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int PreviewIssue = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int PreviewPage = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int RegistrationLayout = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int RegistrationOne = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int RegistrationTwo = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int SplashScreen = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int TableOfContentListItem = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int TableOfContentTabletListItem = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int TextViewLayout = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int TextViewPageLayout = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int TextViewSettingsPopUpMenu = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int TitleDetailItem = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int TitleList = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int bookmarks_row = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int categories_row = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int documentThumb = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int fragment_pager_support = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int fragment_toc_dialog = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int loginregister = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int popup_element = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int restore_purchase_content = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int titleDetailItem = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int RegistrationItem = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int Settings = 2130903158;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Menu {
			
			// aapt resource value: 0x7f0a0000
			public const int text_vew_settings = 2131361792;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f060078
			public const int android_test_canceled = 2131099768;
			
			// aapt resource value: 0x7f06007a
			public const int android_test_item_unavailable = 2131099770;
			
			// aapt resource value: 0x7f060087
			public const int android_test_purchased = 2131099783;
			
			// aapt resource value: 0x7f060079
			public const int android_test_purcrehased = 2131099769;
			
			// aapt resource value: 0x7f06007b
			public const int android_test_refunded = 2131099771;
			
			// aapt resource value: 0x7f060001
			public const int app_name = 2131099649;
			
			// aapt resource value: 0x7f060063
			public const int billing_not_supported_message = 2131099747;
			
			// aapt resource value: 0x7f060062
			public const int billing_not_supported_title = 2131099746;
			
			// aapt resource value: 0x7f06003d
			public const int button_buy = 2131099709;
			
			// aapt resource value: 0x7f060037
			public const int button_buy_issue = 2131099703;
			
			// aapt resource value: 0x7f060034
			public const int button_cancel = 2131099700;
			
			// aapt resource value: 0x7f060051
			public const int button_change_language = 2131099729;
			
			// aapt resource value: 0x7f060011
			public const int button_continue_guest = 2131099665;
			
			// aapt resource value: 0x7f060036
			public const int button_delete = 2131099702;
			
			// aapt resource value: 0x7f060033
			public const int button_description = 2131099699;
			
			// aapt resource value: 0x7f060035
			public const int button_download = 2131099701;
			
			// aapt resource value: 0x7f060053
			public const int button_edit_note = 2131099731;
			
			// aapt resource value: 0x7f060018
			public const int button_forgot_password = 2131099672;
			
			// aapt resource value: 0x7f06004e
			public const int button_help_popup = 2131099726;
			
			// aapt resource value: 0x7f06000e
			public const int button_login = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int button_login_facebook = 2131099663;
			
			// aapt resource value: 0x7f06004f
			public const int button_login_popup = 2131099727;
			
			// aapt resource value: 0x7f060050
			public const int button_logout_popup = 2131099728;
			
			// aapt resource value: 0x7f060022
			public const int button_next = 2131099682;
			
			// aapt resource value: 0x7f060054
			public const int button_ok = 2131099732;
			
			// aapt resource value: 0x7f06003c
			public const int button_open = 2131099708;
			
			// aapt resource value: 0x7f060084
			public const int button_preview = 2131099780;
			
			// aapt resource value: 0x7f060010
			public const int button_register = 2131099664;
			
			// aapt resource value: 0x7f06004d
			public const int button_restore_purchases = 2131099725;
			
			// aapt resource value: 0x7f06004c
			public const int button_settings = 2131099724;
			
			// aapt resource value: 0x7f060038
			public const int button_subscribe_for_free = 2131099704;
			
			// aapt resource value: 0x7f060039
			public const int button_subscribe_for_months = 2131099705;
			
			// aapt resource value: 0x7f060052
			public const int button_text_view = 2131099730;
			
			// aapt resource value: 0x7f060085
			public const int button_toc = 2131099781;
			
			// aapt resource value: 0x7f06003e
			public const int button_yes = 2131099710;
			
			// aapt resource value: 0x7f06006b
			public const int buy = 2131099755;
			
			// aapt resource value: 0x7f060067
			public const int cannot_connect_message = 2131099751;
			
			// aapt resource value: 0x7f060066
			public const int cannot_connect_title = 2131099750;
			
			// aapt resource value: 0x7f06006d
			public const int edit_payload = 2131099757;
			
			// aapt resource value: 0x7f06006f
			public const int edit_payload_accept = 2131099759;
			
			// aapt resource value: 0x7f060070
			public const int edit_payload_clear = 2131099760;
			
			// aapt resource value: 0x7f06006e
			public const int edit_payload_title = 2131099758;
			
			// aapt resource value: 0x7f06007c
			public const int edit_subscriptions = 2131099772;
			
			// aapt resource value: 0x7f060002
			public const int hello_world = 2131099650;
			
			// aapt resource value: 0x7f06006a
			public const int help_url = 2131099754;
			
			// aapt resource value: 0x7f060020
			public const int hint_create_password = 2131099680;
			
			// aapt resource value: 0x7f060016
			public const int hint_email = 2131099670;
			
			// aapt resource value: 0x7f06001e
			public const int hint_first_name = 2131099678;
			
			// aapt resource value: 0x7f06001f
			public const int hint_last_name = 2131099679;
			
			// aapt resource value: 0x7f060017
			public const int hint_password = 2131099671;
			
			// aapt resource value: 0x7f060021
			public const int hint_verify_password = 2131099681;
			
			// aapt resource value: 0x7f060071
			public const int items_for_sale = 2131099761;
			
			// aapt resource value: 0x7f060072
			public const int items_you_own = 2131099762;
			
			// aapt resource value: 0x7f060069
			public const int learn_more = 2131099753;
			
			// aapt resource value: 0x7f060000
			public const int library_name = 2131099648;
			
			// aapt resource value: 0x7f060003
			public const int menu_settings = 2131099651;
			
			// aapt resource value: 0x7f060007
			public const int password = 2131099655;
			
			// aapt resource value: 0x7f060075
			public const int potions = 2131099765;
			
			// aapt resource value: 0x7f060073
			public const int recent_transactions = 2131099763;
			
			// aapt resource value: 0x7f060005
			public const int regex_email = 2131099653;
			
			// aapt resource value: 0x7f060068
			public const int restoring_transactions = 2131099752;
			
			// aapt resource value: 0x7f06006c
			public const int select_item = 2131099756;
			
			// aapt resource value: 0x7f060076
			public const int subscription_monthly = 2131099766;
			
			// aapt resource value: 0x7f060077
			public const int subscription_yearly = 2131099767;
			
			// aapt resource value: 0x7f060065
			public const int subscriptions_not_supported_message = 2131099749;
			
			// aapt resource value: 0x7f060064
			public const int subscriptions_not_supported_title = 2131099748;
			
			// aapt resource value: 0x7f06005b
			public const int text_all = 2131099739;
			
			// aapt resource value: 0x7f060029
			public const int text_all_fields_required = 2131099689;
			
			// aapt resource value: 0x7f060009
			public const int text_application_error = 2131099657;
			
			// aapt resource value: 0x7f06000a
			public const int text_application_outdated = 2131099658;
			
			// aapt resource value: 0x7f06003f
			public const int text_are_you_sure_you_want_to_delete_this_issue = 2131099711;
			
			// aapt resource value: 0x7f060059
			public const int text_bookmarks = 2131099737;
			
			// aapt resource value: 0x7f060058
			public const int text_cannot_got_to_bookmark = 2131099736;
			
			// aapt resource value: 0x7f06003b
			public const int text_cannot_load_issues = 2131099707;
			
			// aapt resource value: 0x7f060040
			public const int text_cannot_purchase_in_the_moment = 2131099712;
			
			// aapt resource value: 0x7f060056
			public const int text_cannot_view_bookmarks = 2131099734;
			
			// aapt resource value: 0x7f06004a
			public const int text_check_out = 2131099722;
			
			// aapt resource value: 0x7f06000d
			public const int text_connectivity_problem = 2131099661;
			
			// aapt resource value: 0x7f060044
			public const int text_download_is_already_in_progress = 2131099716;
			
			// aapt resource value: 0x7f060019
			public const int text_edit_email_password = 2131099673;
			
			// aapt resource value: 0x7f06001b
			public const int text_edit_password = 2131099675;
			
			// aapt resource value: 0x7f06001a
			public const int text_edit_valid_email = 2131099674;
			
			// aapt resource value: 0x7f060024
			public const int text_female = 2131099684;
			
			// aapt resource value: 0x7f060049
			public const int text_has_a_new_issue = 2131099721;
			
			// aapt resource value: 0x7f060042
			public const int text_in_order_to_download_within_the_application = 2131099714;
			
			// aapt resource value: 0x7f06002a
			public const int text_insert_valid_email = 2131099690;
			
			// aapt resource value: 0x7f060057
			public const int text_issue_is_not_downloaded = 2131099735;
			
			// aapt resource value: 0x7f060045
			public const int text_issue_is_published = 2131099717;
			
			// aapt resource value: 0x7f060046
			public const int text_issue_is_unpublished = 2131099718;
			
			// aapt resource value: 0x7f06001c
			public const int text_issue_with_the_server = 2131099676;
			
			// aapt resource value: 0x7f060023
			public const int text_male = 2131099683;
			
			// aapt resource value: 0x7f06002f
			public const int text_medium = 2131099695;
			
			// aapt resource value: 0x7f06002c
			public const int text_min_characters = 2131099692;
			
			// aapt resource value: 0x7f06000c
			public const int text_no_connection = 2131099660;
			
			// aapt resource value: 0x7f06005d
			public const int text_note = 2131099741;
			
			// aapt resource value: 0x7f06004b
			public const int text_now = 2131099723;
			
			// aapt resource value: 0x7f060060
			public const int text_offline_mode = 2131099744;
			
			// aapt resource value: 0x7f060061
			public const int text_offline_mode_summary = 2131099745;
			
			// aapt resource value: 0x7f060026
			public const int text_over_75 = 2131099686;
			
			// aapt resource value: 0x7f060055
			public const int text_page = 2131099733;
			
			// aapt resource value: 0x7f06002b
			public const int text_password_not_match = 2131099691;
			
			// aapt resource value: 0x7f060032
			public const int text_password_strength = 2131099698;
			
			// aapt resource value: 0x7f060015
			public const int text_please_login = 2131099669;
			
			// aapt resource value: 0x7f06001d
			public const int text_please_register = 2131099677;
			
			// aapt resource value: 0x7f060008
			public const int text_problem_connecting_to_applications_service = 2131099656;
			
			// aapt resource value: 0x7f06003a
			public const int text_product_not_found = 2131099706;
			
			// aapt resource value: 0x7f060048
			public const int text_restore_completed = 2131099720;
			
			// aapt resource value: 0x7f060047
			public const int text_restore_failed = 2131099719;
			
			// aapt resource value: 0x7f060041
			public const int text_restoring_purchases = 2131099713;
			
			// aapt resource value: 0x7f06005a
			public const int text_search = 2131099738;
			
			// aapt resource value: 0x7f060028
			public const int text_select_age_range = 2131099688;
			
			// aapt resource value: 0x7f060027
			public const int text_select_gender = 2131099687;
			
			// aapt resource value: 0x7f060030
			public const int text_strong = 2131099696;
			
			// aapt resource value: 0x7f06005c
			public const int text_title = 2131099740;
			
			// aapt resource value: 0x7f060025
			public const int text_under_18 = 2131099685;
			
			// aapt resource value: 0x7f06000b
			public const int text_update_required = 2131099659;
			
			// aapt resource value: 0x7f060031
			public const int text_very_strong = 2131099697;
			
			// aapt resource value: 0x7f06002d
			public const int text_very_weak = 2131099693;
			
			// aapt resource value: 0x7f06002e
			public const int text_weak = 2131099694;
			
			// aapt resource value: 0x7f06005e
			public const int text_wifi_only = 2131099742;
			
			// aapt resource value: 0x7f06005f
			public const int text_wifi_only_summary = 2131099743;
			
			// aapt resource value: 0x7f060043
			public const int text_your_device_does_not_have_internet_connection = 2131099715;
			
			// aapt resource value: 0x7f060081
			public const int textview_dark_theme = 2131099777;
			
			// aapt resource value: 0x7f06007f
			public const int textview_error_message = 2131099775;
			
			// aapt resource value: 0x7f06007e
			public const int textview_error_title = 2131099774;
			
			// aapt resource value: 0x7f060080
			public const int textview_light_theme = 2131099776;
			
			// aapt resource value: 0x7f06007d
			public const int textview_page = 2131099773;
			
			// aapt resource value: 0x7f060082
			public const int textview_sepia_theme = 2131099778;
			
			// aapt resource value: 0x7f060083
			public const int textview_settings_button_text = 2131099779;
			
			// aapt resource value: 0x7f060004
			public const int title_activity_main = 2131099652;
			
			// aapt resource value: 0x7f060086
			public const int toc_title = 2131099782;
			
			// aapt resource value: 0x7f060074
			public const int two_handed_sword = 2131099764;
			
			// aapt resource value: 0x7f060006
			public const int username = 2131099654;
			
			// aapt resource value: 0x7f060012
			public const int why_register = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int why_register_explain = 2131099667;
			
			// aapt resource value: 0x7f060014
			public const int why_register_explain_two = 2131099668;
			
			// aapt resource value: 0x7f060088
			public const int AppNotSupportedAlertEnd = 2131099784;
			
			// aapt resource value: 0x7f060089
			public const int AppNotSupportedAlertStart = 2131099785;
			
			// aapt resource value: 0x7f06008a
			public const int CANCEL = 2131099786;
			
			// aapt resource value: 0x7f06008b
			public const int CommonText_AttentionTitle = 2131099787;
			
			// aapt resource value: 0x7f06008c
			public const int ContactPublisher = 2131099788;
			
			// aapt resource value: 0x7f06008d
			public const int DIALOG_BUTTON = 2131099789;
			
			// aapt resource value: 0x7f06008e
			public const int InvaliRememberdLogin = 2131099790;
			
			// aapt resource value: 0x7f06008f
			public const int LoginReg_Button_ContinueGuest = 2131099791;
			
			// aapt resource value: 0x7f060090
			public const int LoginReg_Text_ErrorAutoLogin = 2131099792;
			
			// aapt resource value: 0x7f060091
			public const int Login_Text_EnterLoginData = 2131099793;
			
			// aapt resource value: 0x7f060092
			public const int Login_Text_EnterPassword = 2131099794;
			
			// aapt resource value: 0x7f060093
			public const int Login_Text_InvalidEmail = 2131099795;
			
			// aapt resource value: 0x7f060094
			public const int Page = 2131099796;
			
			// aapt resource value: 0x7f060095
			public const int ServicesOffline = 2131099797;
			
			// aapt resource value: 0x7f060096
			public const int SplashScreenAlertEnd = 2131099798;
			
			// aapt resource value: 0x7f060097
			public const int SplashScreenAlertStart = 2131099799;
			
			// aapt resource value: 0x7f060098
			public const int TitleDetailDeleteMessage = 2131099800;
			
			// aapt resource value: 0x7f060099
			public const int TitleDetailOptionDeleteIssue = 2131099801;
			
			// aapt resource value: 0x7f06009a
			public const int TitleDetailOptionReadIssue = 2131099802;
			
			// aapt resource value: 0x7f06009b
			public const int TitleDetailOptionReadOnline = 2131099803;
			
			// aapt resource value: 0x7f06009c
			public const int TitleDetailOptionRentIssue = 2131099804;
			
			// aapt resource value: 0x7f06009d
			public const int To_download = 2131099805;
			
			// aapt resource value: 0x7f06009e
			public const int WebPageLoadErrorMesage = 2131099806;
			
			// aapt resource value: 0x7f06009f
			public const int WebPageLoadErrorTitle = 2131099807;
			
			// aapt resource value: 0x7f0600a0
			public const int button_change_theme = 2131099808;
			
			// aapt resource value: 0x7f0600a1
			public const int button_continue_purchase = 2131099809;
			
			// aapt resource value: 0x7f0600a2
			public const int button_edit = 2131099810;
			
			// aapt resource value: 0x7f0600a3
			public const int button_home = 2131099811;
			
			// aapt resource value: 0x7f0600a4
			public const int button_share = 2131099812;
			
			// aapt resource value: 0x7f0600a5
			public const int button_web = 2131099813;
			
			// aapt resource value: 0x7f0600a6
			public const int buyIssue = 2131099814;
			
			// aapt resource value: 0x7f0600a7
			public const int buySubscription = 2131099815;
			
			// aapt resource value: 0x7f0600a8
			public const int cancel = 2131099816;
			
			// aapt resource value: 0x7f0600a9
			public const int cancel_purchase_succed = 2131099817;
			
			// aapt resource value: 0x7f0600aa
			public const int creatingUpdatingMessage = 2131099818;
			
			// aapt resource value: 0x7f0600ab
			public const int download_already_started = 2131099819;
			
			// aapt resource value: 0x7f0600ac
			public const int download_issue_error_message = 2131099820;
			
			// aapt resource value: 0x7f0600ad
			public const int download_text = 2131099821;
			
			// aapt resource value: 0x7f0600ae
			public const int downloads_disabled = 2131099822;
			
			// aapt resource value: 0x7f0600af
			public const int edition = 2131099823;
			
			// aapt resource value: 0x7f0600b0
			public const int error_while_retrieving_issues = 2131099824;
			
			// aapt resource value: 0x7f0600b1
			public const int isNowAvailable = 2131099825;
			
			// aapt resource value: 0x7f0600b2
			public const int is_now_available = 2131099826;
			
			// aapt resource value: 0x7f0600b3
			public const int isavailable = 2131099827;
			
			// aapt resource value: 0x7f0600b4
			public const int issueDetailDocumentNoDownloadedMessage = 2131099828;
			
			// aapt resource value: 0x7f0600b5
			public const int issueDetailDocumentNoDownloadedTitle = 2131099829;
			
			// aapt resource value: 0x7f0600b6
			public const int loginButtonText = 2131099830;
			
			// aapt resource value: 0x7f0600b7
			public const int loginsignup = 2131099831;
			
			// aapt resource value: 0x7f0600b8
			public const int logout = 2131099832;
			
			// aapt resource value: 0x7f0600b9
			public const int logout_btn_text = 2131099833;
			
			// aapt resource value: 0x7f0600ba
			public const int mainmessage = 2131099834;
			
			// aapt resource value: 0x7f0600bb
			public const int message_from = 2131099835;
			
			// aapt resource value: 0x7f0600bc
			public const int newIssue = 2131099836;
			
			// aapt resource value: 0x7f0600bd
			public const int new_issue_available = 2131099837;
			
			// aapt resource value: 0x7f0600be
			public const int newissue = 2131099838;
			
			// aapt resource value: 0x7f0600bf
			public const int no_issue_pdf_no_connection = 2131099839;
			
			// aapt resource value: 0x7f0600c0
			public const int pagenumberlabel = 2131099840;
			
			// aapt resource value: 0x7f0600c1
			public const int please_refresh = 2131099841;
			
			// aapt resource value: 0x7f0600c2
			public const int privacyPolicy = 2131099842;
			
			// aapt resource value: 0x7f0600c3
			public const int purchase_cancelled = 2131099843;
			
			// aapt resource value: 0x7f0600c4
			public const int registration = 2131099844;
			
			// aapt resource value: 0x7f0600c5
			public const int restore_purchase_failed = 2131099845;
			
			// aapt resource value: 0x7f0600c6
			public const int restore_purchases_wait = 2131099846;
			
			// aapt resource value: 0x7f0600c7
			public const int restoring_purchases_text = 2131099847;
			
			// aapt resource value: 0x7f0600c8
			public const int settingsMessageTitle = 2131099848;
			
			// aapt resource value: 0x7f0600c9
			public const int subscription = 2131099849;
			
			// aapt resource value: 0x7f0600ca
			public const int termsAndConditions = 2131099850;
			
			// aapt resource value: 0x7f0600cb
			public const int textFor = 2131099851;
			
			// aapt resource value: 0x7f0600cc
			public const int title = 2131099852;
			
			// aapt resource value: 0x7f0600cd
			public const int with_title = 2131099853;
			
			// aapt resource value: 0x7f0600ce
			public const int bookmarks_date = 2131099854;
			
			// aapt resource value: 0x7f0600cf
			public const int bookmarks_flat = 2131099855;
			
			// aapt resource value: 0x7f0600d0
			public const int bookmarks_grouped = 2131099856;
			
			// aapt resource value: 0x7f0600d1
			public const int button_pdf_view = 2131099857;
			
			// aapt resource value: 0x7f0600d2
			public const int button_view_archive = 2131099858;
			
			// aapt resource value: 0x7f0600d3
			public const int button_zoom_in = 2131099859;
			
			// aapt resource value: 0x7f0600d4
			public const int button_zoom_out = 2131099860;
			
			// aapt resource value: 0x7f0600d5
			public const int home_free = 2131099861;
			
			// aapt resource value: 0x7f0600d6
			public const int pager_first = 2131099862;
			
			// aapt resource value: 0x7f0600d7
			public const int pager_last = 2131099863;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f070000
			public const int AppTheme = 2131165184;
			
			// aapt resource value: 0x7f070005
			public const int CustomClear = 2131165189;
			
			// aapt resource value: 0x7f070006
			public const int Dialog_NoTitle = 2131165190;
			
			// aapt resource value: 0x7f070002
			public const int PreferenceTheme = 2131165186;
			
			// aapt resource value: 0x7f070004
			public const int Theme_NoTitle = 2131165188;
			
			// aapt resource value: 0x7f070003
			public const int Theme_Registration = 2131165187;
			
			// aapt resource value: 0x7f070001
			public const int Theme_Splash = 2131165185;
			
			// aapt resource value: 0x7f07000b
			public const int TitleDetailTheme = 2131165195;
			
			// aapt resource value: 0x7f07000c
			public const int TitleDetailTheme_Light = 2131165196;
			
			// aapt resource value: 0x7f070008
			public const int code_font = 2131165192;
			
			// aapt resource value: 0x7f07000a
			public const int code_font_login_reg = 2131165194;
			
			// aapt resource value: 0x7f070009
			public const int code_font_phone = 2131165193;
			
			// aapt resource value: 0x7f070013
			public const int dialog_animation_fade = 2131165203;
			
			// aapt resource value: 0x7f070007
			public const int registration_background = 2131165191;
			
			// aapt resource value: 0x7f07000f
			public const int titlebar_background = 2131165199;
			
			// aapt resource value: 0x7f070010
			public const int titlebar_background_light = 2131165200;
			
			// aapt resource value: 0x7f07000d
			public const int titledetail_background = 2131165197;
			
			// aapt resource value: 0x7f07000e
			public const int titledetail_background_light = 2131165198;
			
			// aapt resource value: 0x7f070011
			public const int titledetail_gridview = 2131165201;
			
			// aapt resource value: 0x7f070012
			public const int titledetail_gridview_light = 2131165202;
			
			// aapt resource value: 0x7f070014
			public const int CustomDialogStyle = 2131165204;
			
			// aapt resource value: 0x7f070015
			public const int DarkTheme = 2131165205;
			
			// aapt resource value: 0x7f070016
			public const int DayTheme = 2131165206;
			
			// aapt resource value: 0x7f070017
			public const int Dialog_Fullscreen = 2131165207;
			
			// aapt resource value: 0x7f070018
			public const int FullscreenTheme = 2131165208;
			
			// aapt resource value: 0x7f070019
			public const int LightTheme = 2131165209;
			
			// aapt resource value: 0x7f07001a
			public const int NightTheme = 2131165210;
			
			// aapt resource value: 0x7f07001b
			public const int dialogTheme = 2131165211;
			
			// aapt resource value: 0x7f07001c
			public const int myDialog = 2131165212;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f050000
			public const int settings = 2131034112;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
		
		public class Styleable {
			
			public static int[] CustomAbsSpinner = new int[] {
					2130771973};
			
			public const int CustomAbsSpinner_entries = 0;
			
			public static int[] EcoGallery = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971};
			
			public const int EcoGallery_animationDuration = 1;
			
			public const int EcoGallery_gravity = 0;
			
			public const int EcoGallery_spacing = 3;
			
			public const int EcoGallery_unselectedAlpha = 2;
			
			public static int[] Gallery1 = new int[] {
					16842828};
			
			public const int Gallery1_android_galleryItemBackground = 0;
			
			public static int[] TitleDetailTheme = new int[] {
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981,
					2130771982,
					2130771983,
					2130771984,
					2130771985};
			
			public const int TitleDetailTheme_listItemBookmarksCommentText = 10;
			
			public const int TitleDetailTheme_listItemBookmarksGroupTitleBackground = 7;
			
			public const int TitleDetailTheme_listItemBookmarksGroupTitleText = 8;
			
			public const int TitleDetailTheme_listItemBookmarksTitleText = 9;
			
			public const int TitleDetailTheme_listItemTitleText = 4;
			
			public const int TitleDetailTheme_menuIconShare = 3;
			
			public const int TitleDetailTheme_menuIconToggle = 2;
			
			public const int TitleDetailTheme_textViewIssueDetails = 5;
			
			public const int TitleDetailTheme_titleBar = 1;
			
			public const int TitleDetailTheme_titleDetailBackground = 0;
			
			public const int TitleDetailTheme_toolbarBackground = 6;
			
			public static int[] View = new int[] {
					16842851,
					16842852,
					16842853,
					16842854,
					16842855,
					16842856,
					16842857,
					16842879,
					16842960,
					16842961,
					16842962,
					16842963,
					16842964,
					16842965,
					16842966,
					16842967,
					16842968,
					16842969,
					16842970,
					16842971,
					16842972,
					16842973,
					16842974,
					16842975,
					16842976,
					16842977,
					16842978,
					16842979,
					16842980,
					16842981,
					16842982,
					16842983,
					16842984,
					16842985,
					16843071,
					16843072,
					16843285,
					16843286,
					16843342,
					16843358,
					16843375,
					16843379,
					16843432,
					16843433,
					16843434};
			
			public const int View_android_background = 12;
			
			public const int View_android_clickable = 29;
			
			public const int View_android_contentDescription = 41;
			
			public const int View_android_drawingCacheQuality = 32;
			
			public const int View_android_duplicateParentState = 33;
			
			public const int View_android_fadeScrollbars = 44;
			
			public const int View_android_fadingEdge = 23;
			
			public const int View_android_fadingEdgeLength = 24;
			
			public const int View_android_fitsSystemWindows = 21;
			
			public const int View_android_focusable = 18;
			
			public const int View_android_focusableInTouchMode = 19;
			
			public const int View_android_hapticFeedbackEnabled = 39;
			
			public const int View_android_id = 8;
			
			public const int View_android_isScrollContainer = 38;
			
			public const int View_android_keepScreenOn = 37;
			
			public const int View_android_longClickable = 30;
			
			public const int View_android_minHeight = 35;
			
			public const int View_android_minWidth = 34;
			
			public const int View_android_nextFocusDown = 28;
			
			public const int View_android_nextFocusLeft = 25;
			
			public const int View_android_nextFocusRight = 26;
			
			public const int View_android_nextFocusUp = 27;
			
			public const int View_android_onClick = 40;
			
			public const int View_android_padding = 13;
			
			public const int View_android_paddingBottom = 17;
			
			public const int View_android_paddingLeft = 14;
			
			public const int View_android_paddingRight = 16;
			
			public const int View_android_paddingTop = 15;
			
			public const int View_android_saveEnabled = 31;
			
			public const int View_android_scrollX = 10;
			
			public const int View_android_scrollY = 11;
			
			public const int View_android_scrollbarAlwaysDrawHorizontalTrack = 5;
			
			public const int View_android_scrollbarAlwaysDrawVerticalTrack = 6;
			
			public const int View_android_scrollbarDefaultDelayBeforeFade = 43;
			
			public const int View_android_scrollbarFadeDuration = 42;
			
			public const int View_android_scrollbarSize = 0;
			
			public const int View_android_scrollbarStyle = 7;
			
			public const int View_android_scrollbarThumbHorizontal = 1;
			
			public const int View_android_scrollbarThumbVertical = 2;
			
			public const int View_android_scrollbarTrackHorizontal = 3;
			
			public const int View_android_scrollbarTrackVertical = 4;
			
			public const int View_android_scrollbars = 22;
			
			public const int View_android_soundEffectsEnabled = 36;
			
			public const int View_android_tag = 9;
			
			public const int View_android_visibility = 20;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
