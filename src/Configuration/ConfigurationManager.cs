/*
 * Supplies the app's environment settings, fixed strings, colors, status lists and API routes as
 * static read-only properties of ConfigurationManager. Values that vary by environment are looked
 * up by key in PCLAppConfig's AppSettings on every access, and the rest are literals. Many route
 * properties join a setting-based base URL and a relative path with plain concatenation, so a base
 * value needs its own trailing slash for the result to have a separator. The endpoint-builder
 * class further down reads its settings only once, through Configuration.GetConfigValue, which
 * turns a failed lookup into an empty string, and formats them into a versioned project URL.
 * ConfigurationManager itself caches nothing, so each read evaluates its expression again.
 */
using static PCLAppConfig.ConfigurationManager;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Configuration
{
    /// <summary>
    /// File to add any configuration keys that are changed based on environment.
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Statuses of the on hold filter
        /// </summary>
        public static string[] OnHoldFilter { get { return new[] { "on hold", "scrubbing", "acknowledged" }; } }

        /// <summary>
        /// Statuses of the new filter
        /// </summary>
        public static string[] NewFilter { get { return new[] { "new" }; } }

        /// <summary>
        /// Statuses of the in progress filter
        /// </summary>
        public static string[] InProgressFilter
        {
            // Each read builds a fresh array, so a caller that sorts or overwrites elements of the
            // result does not affect later reads or other callers.
            get
            {
                // Six literal status strings. Any match against them depends on the exact text,
                // including case, hyphens and spacing.
                return new[]
                {
                    "in progress",
                    "in progress - outside am",
                    "in progress - w/broker",
                    "in progress - w/carrier",
                    "in progress - w/group",
                    "in progress -w/other am"
                };
            }
        }

        /// <summary>
        /// Statuses of the active filter
        /// </summary>
        public static string[] ActiveFilter
        {
            // Like the other filters, this getter allocates a new array on every access.
            get
            {
                // These are the literal entries of NewFilter (1), OnHoldFilter (3) and
                // InProgressFilter (6) combined, 10 in all. This list does not reference those
                // properties, so changing one of them leaves this list unchanged.
                return new[]
                {"new", "on hold", "scrubbing", "acknowledged","in progress",
                    "in progress - outside am",
                    "in progress - w/broker",
                    "in progress - w/carrier",
                    "in progress - w/group",
                    "in progress -w/other am"
                     };
            }
        }

        /// <summary>
        /// Statuses of the closed filter
        /// </summary>
        public static string[] ClosedFilter { get { return new[] { "abandoned", "closed" }; } }

        /// <summary>
        /// Statuses of the incomplete filter
        /// </summary>
        public static string[] IncompleteFilter { get { return new[] { "incomplete" }; } }

        /// <summary>
        /// AppSettings is the static PCLAppConfig collection imported by the using static
        /// directive. The key is looked up each time the property is read, not once at startup.
        /// </summary>
        public static string AccountManagementEmail { get { return AppSettings["AccountManagementEmail"]; } }

        /// <summary>
        /// A fixed key string that is not taken from settings, so it is the same in every
        /// environment.
        /// </summary>
        public static string PushNotificationKey { get { return "pushnotification"; } }

        public static string AzureBackendPushServiceBasePath { get { return AppSettings["AzureBackendPushServiceBasePath"]; } }

        /// <summary>
        /// The Base URL of the API in use.
        /// </summary>
        public static string ApiBaseUrl
        {
            get { return AppSettings["ApiBaseUrl"]; }
        }

        public static string ApiAuthUrl
        {
            get { return AppSettings["ApiAuthUrl"]; }
        }

        public static string ShareFileJson
        {
            // Reads the setting named "ShareFileLinks". This is a different value from the
            // ShareFileLinks property further down, which returns a relative route.
            get { return AppSettings["ShareFileLinks"]; }
        }

        public static string Environment
        {
            get { return AppSettings["Environment"]; }
        }

        public static string RecordTypeId_ComplianceType
        {
            get { return AppSettings["RecordTypeId_ComplianceType"]; }
        }
        public static string RecordTypeId_AccountManagement
        {
            get { return AppSettings["RecordTypeId_AccountManagement"]; }
        }

        /// <summary>
        /// Connection error message.
        /// </summary>
        public static string ConnectionErrorMessage
        {
            get { return "Unable to reach the server. Please try again."; }
        }

        public static string ForgotPasswordSuccessMessage
        {
            get { return "Password-reset email sent successfully.  Please click on the link to reset your password."; }
        }

        public static string ForgotPasswordFailMessage
        {
            get { return "Unable to send the password reset email.  Please check your internet connection, or try a different email address."; }
        }

        /// <summary>
        /// Each color is parsed from its hex string by Color.FromHex on every access. Nothing is
        /// stored between reads.
        /// </summary>
        public static Color BackgroundColor { get { return Color.FromHex("#F0F0F0"); } }

        public static Color MenuBarBackGroundColor { get { return Color.FromHex("#00529b"); } }

        public static Color BackgroundColorDark { get { return Color.FromHex("#44525E"); } }

        public static Color ButtonLighGrey { get { return Color.FromHex("#DEDFE0"); } }

        public static Color BackgroundColorGreen { get { return Color.FromHex("#5bb75b"); } }

        public static Color BackgroundColorMedium { get { return Color.FromHex("#cccccc"); } }

        public static Color BackgroundColorLight { get { return Color.FromHex("#ffffff"); } }

        public static Color UserInfoBackgroundColor { get { return Color.FromHex("#292929"); } }

        public static Color LableSkyblue { get { return Color.FromHex("#2099FB"); } }

        public static Color LableDark { get { return Color.FromHex("#081B2B"); } }

        public static Color LableLight { get { return Color.FromHex("#999"); } }

        /// <summary>
        /// Returns CallToActionOrange rather than its own hex value, so editing that color changes
        /// both properties.
        /// </summary>
        public static Color PrimaryButtonBackgroundColor { get { return CallToActionOrange; } }

        public static Color SecondaryButtonBackgroundColor { get { return Color.FromHex("#EAE8E9"); } }

        /// <summary>
        /// Uses the library's preset gray instead of a hex value.
        /// </summary>
        public static Color PlaceholderTextColor { get { return Color.Gray; } }

        public static Color HelpAboutTextColor { get { return Color.FromHex("#6E6C6D"); } }

        public static Color HelpAboutBackgroundColor { get { return Color.FromHex("#E5E5E5"); } }

        public static Color CallToActionOrange { get { return Color.FromHex("#F5C02F"); } }

        public static Color CallToActionGreen { get { return Color.FromHex("#58B158"); } }

        public static Color CallToActionBlue { get { return Color.FromHex("#00AEEF"); } }

        public static Color VelviMexBackgroundBlue { get { return Color.FromHex("#00539B"); } }

        public static Color ActivePlaceHolder { get { return Color.FromHex("#00BCD4"); } }

        public static Color PrimaryColor { get { return Color.FromHex("#dc2697"); } }

        public static Color SecondaryColor { get { return Color.FromHex("#00529c"); } }

        public static Color OnHoldFilterColor { get { return Color.FromHex("#DE6833"); } }

        public static Color NewFilterColor { get { return Color.FromHex("#00AEEF"); } }

        public static Color ClosedFilterColor { get { return Color.FromHex("#AF1400"); } }

        public static Color InCompleteFilterColor { get { return Color.FromHex("#606060"); } }

        public static Color InProgressFilterColor { get { return Color.FromHex("#006617"); } }

        public static string PrimaryApplicationFont { get { return "Verdana"; } }

        /// <summary>
        /// Reads the setting named "SecureServerUrl". The six connect/ endpoints below append their
        /// paths directly, so "base/" + "connect/token" gives "base/connect/token", while a base
        /// without the trailing slash gives "baseconnect/token".
        /// </summary>
        public static string SecureAccessUrl
        {
            get { return AppSettings["SecureServerUrl"]; }
        }

        public static string ShareFileBaseUrl
        {
            get { return AppSettings["ShareFileApi"]; }
        }

        public static string UploadServiceRequestFiles
        {
            get { return "UploadServiceRequestFiles"; }
        }

        public static string UnderwriterUploadFile
        {
            get { return "underwriteruploadfile"; }
        }

        public static string AuthorizeEndpoint
        {
            get { return SecureAccessUrl + "connect/authorize"; }
        }

        public static string LogoutEndpoint
        {
            get { return SecureAccessUrl + "connect/endsession"; }
        }

        public static string TokenEndpoint
        {
            get { return SecureAccessUrl + "connect/token"; }
        }

        public static string UserInfoEndpoint
        {
            get { return SecureAccessUrl + "connect/userinfo"; }
        }

        public static string AccessTokenValidationEndpoint
        {
            get
            {
                return SecureAccessUrl + "connect/accesstokenvalidation";
            }
        }

        public static string TokenRevocationEndpoint
        {
            get
            {
                return SecureAccessUrl + "connect/revocation";
            }
        }

        /// <summary>
        /// "code" is the OAuth 2.0 authorization-code response type. Together with the "form_post"
        /// response mode below, the authorization result is posted back as form fields.
        /// </summary>
        public static string ResponseType
        {
            get { return "code"; }
        }

        public static string ResponseMode
        {
            get { return "form_post"; }
        }

        public static string Scopes
        {
            get
            {
                // Scopes are a single space-separated string, as the OAuth scope parameter
                // expects. "openid" is the OpenID Connect scope, and "offline_access" asks for a
                // refresh token. To add or remove a scope, edit the string and keep single spaces
                // between entries.
                return "read write openid profile offline_access Broker_Lite_Api Sales_Api Plan_Lite_Api Census_Lite_Api Quote_Lite_Api CensusAPI PlanAPI QuoteAPI Gateway_Usage_Api Dashboard_Api";
            }
        }

        public static string ClientId
        {
            get { return AppSettings["ClientId"]; }
        }

        public static string ClientSecret
        {
            get { return AppSettings["ClientSecret"]; }
        }

        public static string RedirectUri
        {
            get { return AppSettings["RedirectUri"]; }
        }

        public static string SaleAPIBaseUrl
        {
            get { return AppSettings["SaleAPIBaseUrl"]; }
        }

        public static string InforceQuotes
        {
            // The Inforce and UnderWriter routes from here on carry no base URL. Some of them end
            // in "/" and some do not, so whatever is appended to each must account for that.
            get { return "Inforce/getinforcequotes"; }
        }

        public static string AllInforceQuotes
        {
            get { return "Inforce/getallinforcequotes"; }
        }

        public static string GetInforcePremium
        {
            get { return "Inforce/getinforcepremiumasof"; }
        }

        public static string UnderWriterCases
        {
            get { return "UnderWriter/getunderwritercases/"; }
        }

        public static string AllUnderWriterCases
        {
            get { return "UnderWriter/getallunderwritercases/"; }
        }

        public static string GetAllCases
        {
            get { return "UnderWriter/GetAllCases/"; }
        }

        public static string eligiblebrokerdisplay
        {
            get { return "broker/eligiblebrokerdisplay/"; }
        }

        public static string SearchQuoteGroup
        {
            get { return "UnderWriter/SearchQuoteGroup/"; }
        }

        public static string Getdashboarddetail
        {
            get { return "UnderWriter/getdashboarddetail/"; }
        }

        public static string GetPendingItems
        {
            get { return "UnderWriter/GetPendingItems"; }
        }

        public static string GetEnrolledEmployees
        {
            get { return "UnderWriter/GetEnrolledEmployees"; }
        }

        public static string GetPlansbyPolicyNumbers
        {
            get { return "Inforce/GetPlansByQuote"; }
        }

        public static string ShareFileLinks
        {
            get { return "UnderWriter/GetUnderwriterShareLinks"; }
        }

        public static string UpdateNewQuotestatus
        {
            get { return "UnderWriter/updatenewquotestatus"; }
        }

        public static string UpdatePendingItemComment
        {
            get
            {
                // Unlike the neighboring relative routes, this route and CreateTicket already
                // include SaleAPIBaseUrl, which makes them complete URLs.
                return SaleAPIBaseUrl + "UnderWriter/updatePendingItemComment";
            }
        }

        public static string CreateTicket
        {
            get
            {
                return SaleAPIBaseUrl + "salesticket/create";
            }
        }

        public static string BrokerliteAPI
        {
            get
            {
                return AppSettings["BrokerliteAPI"];
            }
        }

        public static string PlanliteAPI
        {
            get
            {
                return AppSettings["PlanliteAPI"];
            }
        }

        public static string FontStyle
        {
            get
            {
                return "roboto condensed";
            }
        }

        public static string ProviderSearchAPIBaseUrl
        {
            get { return AppSettings["ProviderSearchAPI"]; }
        }

        public static string ProviderSearchCityAndZip
        {
            // {0} and {1} are composite-format placeholders that must be filled, for example with
            // string.Format, before the URL is usable. The base setting needs a trailing slash.
            get { return ProviderSearchAPIBaseUrl + "ProviderSearch/Geolocations/{0}/{1}"; }
        }

        public static string ProviderSearchNames
        {
            // Takes four format placeholders, {0} through {3}, on top of the provider-search base
            // URL.
            get { return ProviderSearchAPIBaseUrl + "ProviderSearch/ProviderNames/{0}/{1}/{2}/{3}"; }
        }

        public static string DefaultSelectedCarrier
        {
            // The default carrier ids are held as one comma-separated string, not as an array or
            // list.
            get { return "1,3,8,7,9,22,13,2"; }
        }

        public static string GroupByProvider
        {
            get { return ProviderSearchAPIBaseUrl + "ProviderSearch/GroupedByProviderWithDoctorAndFacility"; }
        }

        public static string StateCode
        {
            // A fixed two-letter state code that is not read from settings.
            get { return "CA"; }
        }

        public static string Tenant
        {
            get { return AppSettings["Tenant"]; }
        }

        public static string CarrierLogosBasePath
        {
            get { return AppSettings["CarrierLogosBasePath"]; }
        }

        public static string CarrierLogosApi
        {
            // Unlike the other relative routes, this one starts with a slash. It is not joined to
            // CarrierLogosBasePath here.
            get { return "/api/Carrier/GetAllCarrierLogos"; }
        }

        public static string CensusliteApiBasePath
        {
            get { return AppSettings["CensusliteApi"]; }
        }

        public static string SICCodeApi
        {
            // Built on the "CensusliteApi" setting. The three AddressStandardization routes below
            // use the separate "CensusApi" setting through CensusApiBasePath.
            get { return CensusliteApiBasePath + "siccode"; }
        }

        public static string GetAllSICCodesApi
        {
            get { return CensusliteApiBasePath + "siccode/BM_GetSicCode"; }
        }

        public static string PostalCodesApi
        {
            get { return CensusliteApiBasePath + "postalcodes"; }
        }

        public static string GetStatesApi
        {
            // CensusApiBasePath is declared further down in the class. Order of declaration does
            // not matter for static properties, because the value is read when this getter runs.
            get { return CensusApiBasePath + "AddressStandardization/GetStates"; }
        }

        public static string GetStateForPostalCode
        {
            get { return CensusApiBasePath + "AddressStandardization/getStateForPostalCode"; }
        }

        public static string ValidatePostalCode
        {
            get { return CensusApiBasePath + "AddressStandardization/validatePostalCode"; }
        }

        public static string CreateGroupApi
        {
            get { return CensusliteApiBasePath + "Group"; }
        }

        public static string QuoteliteApiBasePath
        {
            get { return AppSettings["QuoteliteApi"]; }
        }

        public static string GatewayUsageApiBaseUrl
        {
            get { return AppSettings["GatewayUsageApiBaseUrl"]; }
        }

        public static string CreateQuoteApi
        {
            get { return QuoteliteApiBasePath + "Quotes"; }


        }

        public static string CopyQuoteApi
        {
            // {0} must be formatted in, for example with a quote id, before the request is made.
            // Like CreateQuoteApi, this route is built on the "QuoteliteApi" setting.
            get { return QuoteliteApiBasePath + "Quotes/{0}/CopyQuotefromApplication"; }


        }

        public static string QuoteApi
        {
            get { return AppSettings["QuoteApi"]; }
        }

        public static string InsertOrUpdateCarrier
        {
            // Built on the "QuoteApi" setting, which is a separate key from "QuoteliteApi" even
            // though the names are similar.
            get { return QuoteApi + "SelectedCarrier/InsertOrUpdate"; }
        }

        public static string GatewayhitApi
        {
            get { return GatewayUsageApiBaseUrl + "api/Hits/OutboundHit"; }
        }

        public static string QuoteCensusApi
        {
            get { return QuoteliteApiBasePath + "quotes/addupdatequotemembers"; }
        }

        public static string PostalCodesCensusApi
        {
            // Relative and unprefixed. PostalCodesApi above, by contrast, already includes the
            // Censuslite base.
            get { return "postalcodes/getall"; }
        }

        public static int CensusEnvironmentType
        {
            // These integer ids are fixed literals. They are the same in every environment because
            // they are not read from AppSettings.
            get { return 3; }
        }

        public static int QuoteEnvironmentType
        {
            get { return 4; }
        }

        public static int ClassificationTypeId
        {
            get { return 1; }
        }

        public static int GroupStatusTypeId
        {
            get { return 1; }
        }

        public static int MedicareTypeId
        {
            get { return 2; }
        }

        public static int QuoteStatusId
        {
            get { return 3; }
        }

        public static int GenderTypeId
        {
            get { return 2; }
        }

        public static int MemberTypeId
        {
            get { return 1; }
        }

        public static string FacialRecognitionAPIKey { get { return AppSettings["FacialRecognitionAPIKey"]; } }

        public static string FaceApiBaseUrl { get { return AppSettings["FaceApiBaseUrl"]; } }

        public static string CensusApiBasePath
        {
            get { return AppSettings["CensusApi"]; }
        }

        public static string SearchGroup
        {
            get
            {
                // Reads the "CensusliteApi" key directly, which is the same value as
                // CensusliteApiBasePath, so "base/" becomes "base/broker/{0}/groups" with {0}
                // still to be formatted.
                return AppSettings["CensusliteApi"] + "broker/{0}/groups";
            }
        }

        public static string AddProvider
        {
            get
            {
                return ProviderSearchAPIBaseUrl + "ProviderSearch/PostMultipleProviderList";
            }
        }

        public static string PlanApiBasePath
        {
            get { return AppSettings["PlanApi"]; }
        }

        public static string UserApiBasePath
        {
            get { return AppSettings["UserApi"]; }
        }

        public static string UserContactInfo
        {
            // Relative user routes with one {0} placeholder each. They are not joined to
            // UserApiBasePath here.
            get { return "users/{0}/GetUserContactInfo"; }
        }

        public static string GetBrokersByUserid
        {
            get { return "users/{0}/GetBrokersByUserid"; }
        }

        public static string AgenciesByUserId
        {
            get { return "users/{0}/agencies"; }
        }

        public static string NotificationMapping
        {
            get { return "notification/mapping"; }
        }

        public static string CarriersforMedicalSummary
        {
            get
            {
                return PlanApiBasePath + "Rating/GetCarriersforMedicalSummary";
            }
        }

        public static int QuoteType
        {
            get { return 1; }
        }

        public static int ProductTypeId
        {
            get { return 1; }
        }

        public static int BundleTypeId
        {
            get { return 3; }
        }

        public static string GoToQuoteLite
        {
            // Drops any query string from the "QuoteLite" setting before appending the summary
            // path: "host/app?x=1" becomes "host/app/summary/{0}". A value with no '?' is used
            // whole, because Split then returns the entire string as element 0.
            get { return AppSettings["QuoteLite"].Split('?')[0] + "/summary/{0}"; }
        }

        public static string QuoteLiteURI
        {
            // Returns the raw "QuoteLite" setting, including any query string that GoToQuoteLite
            // removes.
            get { return AppSettings["QuoteLite"]; }
        }

        public static string CaliforniaForm
        {
            get { return AppSettings["CaliforniaForm"]; }
        }

        public static string NevadaForm
        {
            get { return AppSettings["NevadaForm"]; }
        }

        public static string NewHireworksheetURI
        {
            get { return AppSettings["NewHireworksheetBasepath"]; }
        }

        public static string RateTable
        {
            get { return AppSettings["RateTable"]; }
        }

        public static string BackButton { get { return "back2x.png"; } }

        public static string RegisterUrl { get { return AppSettings["RegisterPageUrl"]; } }

        public static string ForgotPasswordUrl { get { return AppSettings["ForgotPasswordUrl"]; } }

        public static string ShareFileLink { get { return AppSettings["ShareFileLink"]; } }

        public static string Disclaimer { get {
                // The "\r\n\r\n" sequence separates the text into two paragraphs when it is shown.
                return "Our service currently returns the first Provider ID per Physician. If you are enrolling on a plan, it is best to confirm the appropriate Provider ID on the carriers' website based on the right Physician and Medical Group affiliation.\r\n\r\nThe information contained herein, including without limitation, provider search results, was collected by Harbor & Pine from sources considered accurate and reliable at the time of collection. However, we have not verified nor can we guarantee the accuracy, timeliness, or completeness of such information. Users of this information further acknowledge and agree that the information contained below is provided merely as a guide by Harbor & Pine. It is, therefore, recommended that the User verify the status of your coverage and the below information with your doctor's office and the carrier before relying upon and basing any decisions on the information provided. Harbor & Pine disclaims any and all liability regarding the accuracy and reliability of said information. By selecting Accept you consent to the above.";
            } }

        public static string DropdownSelectText { get { return "Select County"; } }

        /// <summary>
        /// The mail and log manager routes below append to this base without a separator.
        /// </summary>
        public static string DashboardApiBasePath { get { return AppSettings["DashboardApi"]; } }

        public static string MailManager
        {
            get { return DashboardApiBasePath + "mailmanager"; }
        }

        public static string LogManager
        {
            get { return DashboardApiBasePath + "LogManager"; }
        }

        /// <summary>
        /// Unlike the Color properties above, these two return hex strings, so a caller must
        /// convert them before using them as a Color.
        /// </summary>
        public static string BoxColor { get { return "#EEEEEE"; } }

        public static string TextboxBackgroundColorOnTextChange { get { return "#00aeef"; } }

        public static string AnthemBlueCross { get { return "Anthem Blue Cross"; } }

        public static string ZelisApiKey
        {
            get { return AppSettings["ZelisApiKey"]; }
        }

        /// <summary>
        /// A fixed route segment, not a setting.
        /// </summary>
        public static string BrokerDetail { get { return "broker"; } } 
        
        public static string EmailTool
        {
            get { return AppSettings["EmailTool"]; }
        }

        public static string FinanceCustomerServiceRequestEmailId
        {
            get { return AppSettings["FinanceCustomerServiceRequestEmailId"]; }
        }

        public static string TrackingId
        {
            get { return AppSettings["TrackingId"]; }
        }

        public static string AppId
        {
            get { return AppSettings["AppId"]; }
        }

        public static string AppName
        {
            get { return AppSettings["AppName"]; }
        }

        public static string AppVersion
        {
            get { return AppSettings["AppVersion"]; }
        }
    }

    /// <summary>
    /// Builds provider-search URLs from settings that are captured once, together with a set of
    /// action names.
    /// </summary>
    public class ZelisApiConfiguration
    {
        /// <summary>
        /// Static readonly fields are initialized once, when the type is first used. After that, a
        /// change to AppSettings is not seen, and a key missing at that moment stays an empty
        /// string because of GetConfigValue.
        /// </summary>
        private static readonly string ZelisApiBaseUrl = Configuration.GetConfigValue("ZelisApiBaseUrl");
        private static readonly string ZelisApiVersion = Configuration.GetConfigValue("ZelisApiVersion");
        private static readonly string ProjectNumber = Configuration.GetConfigValue("ProjectNumber");
        /// <summary>
        /// The key is captured once here. The same-named property on ConfigurationManager reads the
        /// same setting anew on every access instead.
        /// </summary>
        public static readonly string ZelisApiKey = Configuration.GetConfigValue("ZelisApiKey");

        /// <summary>
        /// Action segments to pass to GetEndpoint. These fields are static but not readonly, so any
        /// code can reassign them.
        /// </summary>
        public static string Geolocations = "geolocations";
        public static string ProviderList = "providerLists";
        public static string ProviderTypes = "providerTypes";
        public static string ProviderNames = "providerNames";
        public static string GroupedByProvider = "groupedByProvider";

        public static string GetEndpoint(string action)
        {
            // The base and version are joined with no separator between them. For example, base
            // "b/", version "ver", project "7" and action Geolocations give
            // "b/ver/projects/7/geolocations". Empty settings collapse into the result, for
            // example "/projects//geolocations".
            return string.Format("{0}{1}/projects/{2}/{3}", ZelisApiBaseUrl, ZelisApiVersion, ProjectNumber, action);
        }
    }

    /// <summary>
    /// Wraps the AppSettings lookup so that callers receive a string and never an exception.
    /// </summary>
    public class Configuration
    {
        public static string GetConfigValue(string key)
        {
            try
            {
                // If the indexer throws, or returns null so that ToString throws, the empty catch
                // swallows the exception and control falls through to the return below.
                return AppSettings[key].ToString();
            }
            catch { }

            // Reached only when the lookup failed, so callers cannot tell a missing key from a key
            // that is set to an empty value.
            return string.Empty;
        }
    }
}
