namespace WELVIZO.Resources
{
    /// <summary>
    /// Strongly typed access to the texts of ServicesResponsesResources.resx.
    /// </summary>
    public class ServicesResponsesResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        public ServicesResponsesResources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("WELVIZO.Resources.ServicesResponsesResources", typeof(ServicesResponsesResources).Assembly);

        public static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string Camera_AccessDenied => ResourceManager.GetString("Camera_AccessDenied", resourceCulture);

        public static string LastTakenPhotoProvider_AccessDenied => ResourceManager.GetString("LastTakenPhotoProvider_AccessDenied", resourceCulture);

        public static string LastTakenPhotoProvider_NoPhoto => ResourceManager.GetString("LastTakenPhotoProvider_NoPhoto", resourceCulture);

        public static string LastTakenPhotoProvider_UnspecifiedError => ResourceManager.GetString("LastTakenPhotoProvider_UnspecifiedError", resourceCulture);
    }
}
