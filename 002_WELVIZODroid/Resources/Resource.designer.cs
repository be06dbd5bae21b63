using Android.Runtime;

[assembly: ResourceDesigner("WELVIZO.Droid.Resource", IsApplication = true)]

namespace WELVIZO.Droid
{
    /// <summary>
    /// The ids of the app's Android resources (the files under Resources/). Ids that the code also
    /// writes as numbers keep those numbers.
    /// </summary>
    public partial class Resource
    {
        public partial class Animation
        {
            public const int enter_from_right = 2130771968;
            public const int exit_to_left = 2130771969;
            public const int grow_from_bottom_left_to_top_right_expand = 2130772224;
            public const int grow_from_top_right_to_bottom_left_contract = 2130772225;
            public const int in_from_left = 2130772226;
            public const int left_out = 2130772227;
            public const int mvx_fragment_open_enter = 2130772228;
            public const int mvx_fragment_open_exit = 2130772229;
            public const int out_to_right = 2130772230;
            public const int right_in = 2130772231;
            public const int slide_in_right = 2130771984;
            public const int slide_out_left = 2130771985;
            public const int SlideInFromRight = 2130771990;
            public const int SlideOutFromLeft = 2130771991;
        }

        public partial class Boolean
        {
            public const int is_tablet = 2130903296;
            public const int istablet = 2130903297;
        }

        public partial class Color
        {
            public const int accent = 2131034368;
            public const int black = 2131034369;
            public const int charcoal = 2131034370;
            public const int colorWhite = 2131034371;
            public const int light_blue = 2131034372;
            public const int oldMonsoon = 2131034373;
            public const int primary_material_light = 2131034374;
            public const int primary_material_variant = 2131034375;
            public const int primaryColor = 2131034388;
            public const int tabBackground = 2131034376;
            public const int tabForeground = 2131034377;
            public const int tablet_primary_color = 2131034378;
            public const int tablet_secondary_pale_color = 2131034379;
            public const int welvizo_green = 2131034380;
            public const int white = 2131034381;
            public const int yellow = 2131034382;
        }

        public partial class Drawable
        {
            public const int chat_icon_notification = 2131165440;
            public const int ic_arrow_back = 2131165441;
            public const int ic_arrow_back_24dp = 2131165442;
            public const int logo = 2131165443;
            public const int ribbon_browsing = 2131165444;
            public const int ribbon_offline = 2131165445;
            public const int searchFilter = 2131165446;
        }

        public partial class Id
        {
            public const int action_edit = 2131296512;
            public const int action_navigation_go_offline = 2131296513;
            public const int action_navigation_go_online = 2131296514;
            public const int action_search = 2131296515;
            public const int action_sign_out = 2131296516;
            public const int action_visitor_btn_call_history = 2131296517;
            public const int action_visitor_btn_details_general = 2131296518;
            public const int action_visitor_btn_navigation_history = 2131296519;
            public const int action_visitor_btn_notes = 2131296520;
            public const int actionCall = 2131296521;
            public const int actionResetChanges = 2131296522;
            public const int actionSearch = 2131296523;
            public const int add_callback_empty_list_button = 2131296524;
            public const int add_callback_empty_list_button_communication_progress = 2131296525;
            public const int addButton = 2131296526;
            public const int addNoteBtn = 2131296527;
            public const int addTagChip = 2131296528;
            public const int advancedRecyclerView = 2131296529;
            public const int animatedLine = 2131296530;
            public const int arrowView = 2131296531;
            public const int avatar = 2131296532;
            public const int avatarImageVIew = 2131296533;
            public const int avatarView = 2131296534;
            public const int BaseProgressBar = 2131296535;
            public const int BaseRecyclerView = 2131296536;
            public const int body = 2131296537;
            public const int btn_add_new = 2131296538;
            public const int btn_empty_view_add_new = 2131296539;
            public const int button = 2131296540;
            public const int buttonCancelNote = 2131296541;
            public const int buttonNegative = 2131296542;
            public const int buttonPositive = 2131296543;
            public const int buttonSaveNote = 2131296544;
            public const int call_duration_title = 2131296545;
            public const int call_name = 2131296546;
            public const int call_status_title = 2131296547;
            public const int callbackDetails_barView = 2131296548;
            public const int callbackDetails_countryFlag = 2131296549;
            public const int callbackDetails_date = 2131296550;
            public const int callbackDetails_description = 2131296551;
            public const int callbackDetails_status = 2131296552;
            public const int callbackDetails_subtitle = 2131296553;
            public const int callbackDetails_title = 2131296554;
            public const int cancelButton = 2131296555;
            public const int cannedResponseMessage = 2131296556;
            public const int cannedResponses_messageName = 2131296557;
            public const int cannedResponses_messageText = 2131296558;
            public const int cannedSetMessage = 2131296559;
            public const int cannedSetTitle = 2131296560;
            public const int chat_details_timer = 2131296561;
            public const int chat_proactive_invite_toolbar = 2131296562;
            public const int ChatAcceptChat = 2131296563;
            public const int ChatVisitorInfo = 2131296564;
            public const int chip_group = 2131296565;
            public const int chipGroup = 2131296566;
            public const int communication_progress = 2131296567;
            public const int constraintLayout_toolbar_knowledge_details = 2131296568;
            public const int container = 2131296266;
            public const int content_frame = 2131296285;
            public const int contentFrame = 2131296271;
            public const int ContentRefreshLayout = 2131296569;
            public const int coordinator = 2131296269;
            public const int date = 2131296570;
            public const int deleteActionItem = 2131296571;
            public const int deleteButton = 2131296572;
            public const int department = 2131296573;
            public const int drawer_layout = 2131296574;
            public const int editNoteText = 2131296575;
            public const int editTagsBtn = 2131296576;
            public const int editText = 2131296577;
            public const int emptyViewButton = 2131296578;
            public const int emptyViewImage = 2131296579;
            public const int emptyViewLinearLayout = 2131296580;
            public const int expandIcon = 2131296581;
            public const int expandImageView = 2131296582;
            public const int filter_content = 2131296583;
            public const int filter_pager = 2131296584;
            public const int filter_tabs = 2131296585;
            public const int fl_add_new_progress = 2131296586;
            public const int fl_content = 2131296587;
            public const int frameLayoutFragmentContainer = 2131296299;
            public const int header_view1 = 2131296588;
            public const int header_view2 = 2131296589;
            public const int header_view3 = 2131296590;
            public const int headerViewButton = 2131296591;
            public const int hour = 2131296592;
            public const int idtoolbar = 2131296593;
            public const int imageViewAgentsTabButton = 2131296594;
            public const int imageViewAgentsTabButtonLayout = 2131296595;
            public const int imageViewCallsTabButton = 2131296596;
            public const int imageViewCallsTabButtonLayout = 2131296597;
            public const int imageViewCaseBackgroundSlider = 2131296598;
            public const int imageViewKnowledgeTabButton = 2131296599;
            public const int imageViewKnowledgeTabButtonLayout = 2131296600;
            public const int imageViewProfileButtonSelector = 2131296601;
            public const int imageViewProfileTabButton = 2131296602;
            public const int imageViewProfileTabButtonLayout = 2131296603;
            public const int imageViewSignOutTabButton = 2131296604;
            public const int imageViewTicketsTabButton = 2131296605;
            public const int imageViewTicketsTabButtonLayout = 2131296606;
            public const int imageViewVisitorsTabButton = 2131296607;
            public const int imageViewVisitorsTabButtonLayout = 2131296608;
            public const int imgCountry = 2131296609;
            public const int includedLayout = 2131296610;
            public const int initialsTextView = 2131296611;
            public const int item_loading_progress = 2131296289;
            public const int item_recyclerview_holder = 2131296612;
            public const int item_title = 2131296613;
            public const int ItemLinearLayout = 2131296614;
            public const int label = 2131296615;
            public const int LAYOUT_MAIN_LEFT_LEFT_SUBLAYOUT = 2131296616;
            public const int list = 2131296617;
            public const int list_empty = 2131296618;
            public const int list_progress_bar = 2131296619;
            public const int ListItemTextView = 2131296620;
            public const int logof_button = 2131296621;
            public const int logof_button_communication_progress = 2131296622;
            public const int m_filter = 2131296623;
            public const int m_search = 2131296624;
            public const int main_content = 2131296280;
            public const int main_toolbar_TextView = 2131296625;
            public const int mainRecyclerView = 2131296626;
            public const int menu_search = 2131296627;
            public const int menu_search_recview_view_search = 2131296628;
            public const int message_table_cell_title = 2131296629;
            public const int mvxRecyclerView = 2131296630;
            public const int navigation_item_agents = 2131296631;
            public const int navigation_item_calls = 2131296632;
            public const int navigation_item_faq = 2131296633;
            public const int navigation_item_profile = 2131296634;
            public const int navigation_item_settings = 2131296635;
            public const int navigation_item_tickets = 2131296636;
            public const int navigation_item_visitors = 2131296637;
            public const int navigation_view = 2131296638;
            public const int NavigationCallLogs = 2131296639;
            public const int NavigationLiveChat = 2131296640;
            public const int negativeButton = 2131296641;
            public const int noteField = 2131296642;
            public const int noteProgress = 2131296643;
            public const int okButton = 2131296644;
            public const int pageUrlText = 2131296645;
            public const int positiveButton = 2131296646;
            public const int preference_container = 2131296647;
            public const int progress = 2131296648;
            public const int progress_view = 2131296649;
            public const int progressBar = 2131296312;
            public const int progressBarNoteOperation = 2131296650;
            public const int progressCircular = 2131296651;
            public const int progressLayout = 2131296652;
            public const int ProgressView = 2131296653;
            public const int recyclerProgressView = 2131296654;
            public const int recyclerView = 2131296655;
            public const int recyclerview = 2131296656;
            public const int resetChangesActionItem = 2131296657;
            public const int resolveTicketButton = 2131296658;
            public const int resolveTitle = 2131296659;
            public const int ribbon = 2131296660;
            public const int rl_empty_view_progress = 2131296661;
            public const int rv_list = 2131296662;
            public const int saveBut = 2131296663;
            public const int saveChanges_button = 2131296664;
            public const int saveChanges_layout = 2131296665;
            public const int saveChanges_progress = 2131296666;
            public const int saveChangesButton = 2131296667;
            public const int saveChangesLayout = 2131296668;
            public const int saveChangesProgress = 2131296669;
            public const int saveLayout = 2131296670;
            public const int search = 2131296671;
            public const int search_close_btn = 2131296672;
            public const int search_mag_icon = 2131296673;
            public const int search_src_text = 2131296674;
            public const int searchMenuItem = 2131296675;
            public const int searchView = 2131296676;
            public const int status = 2131296677;
            public const int statusName = 2131296678;
            public const int statusTv = 2131296679;
            public const int swipe_container = 2131296680;
            public const int tabLayout = 2131296681;
            public const int tag_listview = 2131296682;
            public const int tagName = 2131296683;
            public const int textview_toolbar = 2131296684;
            public const int textViewDepartmentName = 2131296685;
            public const int title_text = 2131296686;
            public const int titleTv = 2131296687;
            public const int toolbar = 2131296688;
            public const int toolbar_knowledge_details_activity = 2131296689;
            public const int toolbar_status_margin = 2131296690;
            public const int toolbar_title = 2131296691;
            public const int toolbarTitle = 2131296692;
            public const int toolbartitle_loadedfromlayout = 2131296693;
            public const int userName = 2131296694;
            public const int valueLayout = 2131296695;
            public const int view_anchor = 2131296696;
            public const int visitorDetail_cardView = 2131296697;
            public const int visitorDetail_chipGroup = 2131296698;
            public const int visitorDetail_chipNew = 2131296699;
            public const int visitorDetail_countryTextView = 2131296700;
            public const int visitorDetail_deptTextView = 2131296701;
            public const int visitorDetail_namesTextView = 2131296702;
            public const int visitorDetail_pictureImageView = 2131296703;
            public const int visitorDetail_recyclerView = 2131296704;
            public const int visitorDetail_status = 2131296705;
            public const int visitorDetail_timeTextView = 2131296706;
            public const int visitorName = 2131296707;
            public const int choose_from_library = 2131296708;
            public const int take_new_photo = 2131296709;
            public const int use_last_photo_taken = 2131296710;
            public const int loginUsername = 2131296711;
            public const int loginPassword = 2131296712;
            public const int loginSignIn = 2131296713;
            public const int loginForgotPassword = 2131296714;
            public const int forgotPasswordUsername = 2131296715;
            public const int forgotPasswordSend = 2131296716;
            public const int forgotPasswordClose = 2131296717;
        }

        public partial class Layout
        {
            public const int activity_chat_proactiveinvite = 2131493120;
            public const int activity_chat_transfer_info = 2131493121;
            public const int activity_knowledge_details = 2131493122;
            public const int activity_searchable_list = 2131493123;
            public const int Activity_TicketDetails = 2131493124;
            public const int agents_management_list_view = 2131493125;
            public const int agents_management_view = 2131493126;
            public const int AlertDialog_AddNote = 2131493127;
            public const int AvatarImageView = 2131493128;
            public const int call_log_details_note_view = 2131493129;
            public const int call_log_details_property_view = 2131493130;
            public const int call_log_history_item = 2131493131;
            public const int call_log_list_item = 2131493132;
            public const int callback_detail_history_item_tablet = 2131493133;
            public const int CallLogDetails = 2131493134;
            public const int canned_response_preview_layout = 2131493135;
            public const int canned_response_recycler_set_layout = 2131493136;
            public const int chat_banner = 2131493137;
            public const int chat_event = 2131493138;
            public const int chat_group = 2131493139;
            public const int chat_group_day_header = 2131493140;
            public const int chat_message = 2131493141;
            public const int chat_message_attachment = 2131493142;
            public const int chat_message_attachment_right = 2131493143;
            public const int chat_message_right = 2131493144;
            public const int chat_message_system = 2131493145;
            public const int department_list_view = 2131493146;
            public const int Dialog_MultiSelect = 2131493147;
            public const int engage_translate_fragment_bottom_select_pair = 2131493148;
            public const int fragment_agents = 2131493149;
            public const int fragment_base_list = 2131493150;
            public const int fragment_calllog_list_view = 2131493151;
            public const int fragment_chat_canned_responses_item_list = 2131493152;
            public const int fragment_preferences = 2131493153;
            public const int fragment_simple_list = 2131493154;
            public const int fragment_tablet_detail_callback_data = 2131493155;
            public const int fragment_tabs_filtered = 2131493172;
            public const int fragment_ticket_list = 2131493156;
            public const int fragment_visitor_details_call_history = 2131493157;
            public const int fragment_visitor_details_general = 2131493158;
            public const int fragment_visitor_details_nav_history = 2131493159;
            public const int fragment_visitor_details_notes = 2131493160;
            public const int fragment_visitor_list = 2131493161;
            public const int FragmentPickFilter = 2131493162;
            public const int header_ticketdetail_title = 2131493163;
            public const int historylog_visitor = 2131493164;
            public const int intenal_chat_agent = 2131493165;
            public const int intenal_chat_header = 2131493166;
            public const int item_callback_assign = 2131493167;
            public const int item_callback_date = 2131493168;
            public const int item_callback_group = 2131493169;
            public const int item_callback_list = 2131493170;
            public const int item_callback_select_line = 2131493171;
            public const int item_callback_text_field = 2131492916;
            public const int item_callback_upload = 2131493173;
            public const int knowledge_list_fragment = 2131493174;
            public const int MainActivity = 2131493175;
            public const int note_dialog = 2131493176;
            public const int ProfileFragment = 2131493177;
            public const int progress_bar_toolbar_item = 2131493178;
            public const int search_result_list_item = 2131493179;
            public const int tablet_callbackdetails_notes_fragment = 2131493180;
            public const int tag_view = 2131493181;
            public const int ticket_details_comment_view = 2131493182;
            public const int ticket_details_custom_property_view = 2131493183;
            public const int ticket_details_problem_view = 2131493184;
            public const int ticket_details_watchers_view = 2131493185;
            public const int ticket_filter_checkbox_field = 2131493186;
            public const int ticket_filter_dropdown_field = 2131493187;
            public const int ticket_filter_multiselect_field = 2131493188;
            public const int ticket_filter_textbox_field = 2131493189;
            public const int ticket_list_item = 2131493190;
            public const int view_dialog_with_editext_and_progress = 2131493191;
            public const int view_recycler = 2131493192;
            public const int visitor_detail_call = 2131493193;
            public const int visitor_detail_header = 2131493194;
            public const int visitorhistory_item_chat = 2131493195;
            public const int agents_department_item = 2131493196;
            public const int call_log_details_footer = 2131493197;
            public const int call_log_details_header = 2131493198;
            public const int call_log_list_header = 2131493199;
            public const int department_list_item = 2131493200;
            public const int details_property_item = 2131493201;
            public const int filter_list_item = 2131493202;
            public const int nav_history_item = 2131493203;
            public const int navigation_header = 2131493204;
            public const int phone_number_item = 2131493205;
            public const int tag_list_item = 2131493206;
            public const int ticket_details_footer = 2131493207;
            public const int ticket_details_header = 2131493208;
            public const int ticket_list_header = 2131493209;
            public const int visitor_list_header = 2131493210;
            public const int visitor_note_item = 2131493211;
            public const int activity_login = 2131493212;
            public const int activity_forgot_password = 2131493213;
        }

        public partial class Menu
        {
            public const int CallLogDetailActivityMenu = 2131558656;
            public const int contact_detail_menu = 2131558657;
            public const int general_search_menu = 2131558658;
            public const int main_actions = 2131558659;
            public const int memu_visitor_details_bottom_bar = 2131558660;
            public const int menu_search_generic_recyclerview = 2131558661;
            public const int menu_ticket_list = 2131558662;
            public const int popup_navigation_view = 2131558663;
            public const int search_menu = 2131558664;
            public const int search_toolbar_menu = 2131558665;
            public const int TicketActionMenu = 2131558666;
            public const int uploadfile_menu = 2131558667;
            public const int visitors_tab_menu = 2131558668;
            public const int navigation_drawer = 2131558669;
        }

        public partial class Raw
        {
            public const int notification_audio = 2131624192;
        }

        public partial class String
        {
            public const int drawer_close = 2131689728;
            public const int drawer_open = 2131689729;
            public const int globalSendSMSInvitationActivity_toolbar_title = 2131689730;
        }

        public partial class Style
        {
            public const int AppTheme_BottomSheet = 2131755264;
            public const int DatePickerThemeStyle = 2131755265;
            public const int PopupMenu_Dark = 2131755266;
            public const int ThemeOverlay_AppCompat_Light = 2131755267;
        }

        public partial class Xml
        {
            public const int preferences = 2131820800;
        }
    }
}
