/*
 * Static table of Facebook app-event parameter keys; each constant is the fb_-prefixed string a
 * caller passes as a parameter name.
 */
namespace Facebook.Unity {
    public static class AppEventParameterName
    {
        /// <summary>
        /// Being const, these values are compiled into every caller, so changing one needs the
        /// callers rebuilt.
        /// </summary>
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string Level = "fb_level";
        public const string MaxRatingValue = "fb_max_rating_value";
        public const string NumItems = "fb_num_items";
        public const string PaymentInfoAvailable = "fb_payment_info_available";
        public const string RegistrationMethod = "fb_registration_method";
        public const string SearchString = "fb_search_string";
        public const string Success = "fb_success";
    }
}
