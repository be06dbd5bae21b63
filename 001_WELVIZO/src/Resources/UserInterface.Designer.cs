namespace WELVIZO.Resources
{
    /// <summary>
    /// Strongly typed access to the texts of UserInterface.resx.
    /// </summary>
    public class UserInterface
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        public UserInterface()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("WELVIZO.Resources.UserInterface", typeof(UserInterface).Assembly);

        public static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string AddCall_CallAdded_Toast => ResourceManager.GetString("AddCall_CallAdded_Toast", resourceCulture);

        public static string AddCallback_Add_new_call => ResourceManager.GetString("AddCallback_Add_new_call", resourceCulture);

        public static string AddCallLogNote_Title => ResourceManager.GetString("AddCallLogNote_Title", resourceCulture);

        public static string AddTicket_Add_new_ticket => ResourceManager.GetString("AddTicket_Add_new_ticket", resourceCulture);

        public static string AddTicket_TicketAdded_Toast => ResourceManager.GetString("AddTicket_TicketAdded_Toast", resourceCulture);

        public static string AddTicketNote_Title => ResourceManager.GetString("AddTicketNote_Title", resourceCulture);

        public static string Agent_Profile_Logout_Confirmation => ResourceManager.GetString("Agent_Profile_Logout_Confirmation", resourceCulture);

        public static string Agent_Profile_Logout_Error_Message => ResourceManager.GetString("Agent_Profile_Logout_Error_Message", resourceCulture);

        public static string Agent_Profile_Logout_Success_Message => ResourceManager.GetString("Agent_Profile_Logout_Success_Message", resourceCulture);

        public static string Agent_Profile_Logout_Title => ResourceManager.GetString("Agent_Profile_Logout_Title", resourceCulture);

        public static string Agent_Profile_Status_Set => ResourceManager.GetString("Agent_Profile_Status_Set", resourceCulture);

        public static string AttachmentMenu_ChooseFromLibrary => ResourceManager.GetString("AttachmentMenu_ChooseFromLibrary", resourceCulture);

        public static string AttachmentMenu_TakeNewPhoto => ResourceManager.GetString("AttachmentMenu_TakeNewPhoto", resourceCulture);

        public static string AttachmentMenu_UseLastPhotoTaken => ResourceManager.GetString("AttachmentMenu_UseLastPhotoTaken", resourceCulture);

        public static string Button_OK_Caption => ResourceManager.GetString("Button_OK_Caption", resourceCulture);

        public static string CallLogDetails_DetailsHeader => ResourceManager.GetString("CallLogDetails_DetailsHeader", resourceCulture);

        public static string CallLogDetails_HistoryHeader => ResourceManager.GetString("CallLogDetails_HistoryHeader", resourceCulture);

        public static string CallLogDetails_Name => ResourceManager.GetString("CallLogDetails_Name", resourceCulture);

        public static string CallLogDetails_NotesHeader => ResourceManager.GetString("CallLogDetails_NotesHeader", resourceCulture);

        public static string Cancel => ResourceManager.GetString("Cancel", resourceCulture);

        public static string Chat_Proactive_Invite => ResourceManager.GetString("Chat_Proactive_Invite", resourceCulture);

        public static string ChatFileMoreMenu_RequestFile => ResourceManager.GetString("ChatFileMoreMenu_RequestFile", resourceCulture);

        public static string ChatFileMoreMenu_SendFile => ResourceManager.GetString("ChatFileMoreMenu_SendFile", resourceCulture);

        public static string ChatFileMoreMenu_SendPhoto => ResourceManager.GetString("ChatFileMoreMenu_SendPhoto", resourceCulture);

        public static string ChatMoreMenu_AddNote => ResourceManager.GetString("ChatMoreMenu_AddNote", resourceCulture);

        public static string ChatMoreMenu_CannedResponse => ResourceManager.GetString("ChatMoreMenu_CannedResponse", resourceCulture);

        public static string ChatMoreMenu_EndChat => ResourceManager.GetString("ChatMoreMenu_EndChat", resourceCulture);

        public static string ChatMoreMenu_ShareKnowledgeArticleLink => ResourceManager.GetString("ChatMoreMenu_ShareKnowledgeArticleLink", resourceCulture);

        public static string ChatMoreMenu_TranscriptChat => ResourceManager.GetString("ChatMoreMenu_TranscriptChat", resourceCulture);

        public static string ChatMoreMenu_Transfer => ResourceManager.GetString("ChatMoreMenu_Transfer", resourceCulture);

        public static string ChatTranslateMoreMenu_ResetTranslation => ResourceManager.GetString("ChatTranslateMoreMenu_ResetTranslation", resourceCulture);

        public static string ChatTranslateMoreMenu_SelectTranslation => ResourceManager.GetString("ChatTranslateMoreMenu_SelectTranslation", resourceCulture);

        public static string FilterHasBeenDeleted_ToastContent => ResourceManager.GetString("FilterHasBeenDeleted_ToastContent", resourceCulture);

        public static string Forgot_Password_Dialog_Title => ResourceManager.GetString("Forgot_Password_Dialog_Title", resourceCulture);

        public static string Forgot_Password_Failure => ResourceManager.GetString("Forgot_Password_Failure", resourceCulture);

        public static string Forgot_Password_Success => ResourceManager.GetString("Forgot_Password_Success", resourceCulture);

        public static string KnowledgeDetails_Title => ResourceManager.GetString("KnowledgeDetails_Title", resourceCulture);

        public static string LoadFailure_InternalServer => ResourceManager.GetString("LoadFailure_InternalServer", resourceCulture);

        public static string LoadFailure_InternetConnectionIssues => ResourceManager.GetString("LoadFailure_InternetConnectionIssues", resourceCulture);

        public static string LoadFailure_UnderDevelopment => ResourceManager.GetString("LoadFailure_UnderDevelopment", resourceCulture);

        public static string LoadFailure_UnknownReason => ResourceManager.GetString("LoadFailure_UnknownReason", resourceCulture);

        public static string Login_ErrorDialogTile => ResourceManager.GetString("Login_ErrorDialogTile", resourceCulture);

        public static string Login_InvalidLoginOrPassword => ResourceManager.GetString("Login_InvalidLoginOrPassword", resourceCulture);

        public static string Login_LoginUnknownError => ResourceManager.GetString("Login_LoginUnknownError", resourceCulture);

        public static string Login_NeedToAuthenticate => ResourceManager.GetString("Login_NeedToAuthenticate", resourceCulture);

        public static string Logout_Content => ResourceManager.GetString("Logout_Content", resourceCulture);

        public static string Logout_Title => ResourceManager.GetString("Logout_Title", resourceCulture);

        public static string More_Feedback => ResourceManager.GetString("More_Feedback", resourceCulture);

        public static string More_Profile => ResourceManager.GetString("More_Profile", resourceCulture);

        public static string More_SignOut => ResourceManager.GetString("More_SignOut", resourceCulture);

        public static string NoteAdded_ToastContent => ResourceManager.GetString("NoteAdded_ToastContent", resourceCulture);

        public static string ProfileView_VisitorRefreshIntervalInSeconds_Summary => ResourceManager.GetString("ProfileView_VisitorRefreshIntervalInSeconds_Summary", resourceCulture);

        public static string Response_Failed => ResourceManager.GetString("Response_Failed", resourceCulture);

        public static string Settings => ResourceManager.GetString("Settings", resourceCulture);

        public static string Ticket_Details_FieldDetails => ResourceManager.GetString("Ticket_Details_FieldDetails", resourceCulture);

        public static string TicketDetails_CommentsHeader => ResourceManager.GetString("TicketDetails_CommentsHeader", resourceCulture);

        public static string TicketDetails_Settings_RemoveTicketConfirmation => ResourceManager.GetString("TicketDetails_Settings_RemoveTicketConfirmation", resourceCulture);

        public static string TicketDetails_Settings_RemoveTicketConfirmation_Title => ResourceManager.GetString("TicketDetails_Settings_RemoveTicketConfirmation_Title", resourceCulture);

        public static string TicketDetails_WatchersTitle => ResourceManager.GetString("TicketDetails_WatchersTitle", resourceCulture);

        public static string VisitorCallHistory_CallItem => ResourceManager.GetString("VisitorCallHistory_CallItem", resourceCulture);

        public static string VisitorCallHistory_ChatLogHeaderTitle => ResourceManager.GetString("VisitorCallHistory_ChatLogHeaderTitle", resourceCulture);

        public static string VisitorCallHistory_TicketsHeaderTItle => ResourceManager.GetString("VisitorCallHistory_TicketsHeaderTItle", resourceCulture);
    }
}
