/*
 * Holds an error response's status, message and event ID, and maps an event ID to a user-facing
 * message from AppResources. ErrorMessageByEventID is static, so callers can pass an eventId
 * without an instance.
 */
namespace SelfOrder.Models.CardModels
{
    public class ErrorMessageClass
    {
        public int status { get; set; }
        public string message { get; set; }
        public string eventId { get; set; }
        /// <summary>
        /// Matches the ID as exact text against 29 listed codes, each returning the AppResources
        /// entry named after that code; for example "10051" returns the entry ending in 10051.
        /// Anything else falls to the default and returns the unknown-error entry. That includes
        /// null, an empty string, text with spaces such as " 2061", and unlisted codes such as
        /// "9999".
        /// </summary>
        public static string ErrorMessageByEventID(string eventid)
        {
            switch (eventid)
            {
                case "2061":
                    return Resources.AppResources.VIVA2061;
                case "2062":
                    return Resources.AppResources.VIVA2062;
                case "2108":
                    return Resources.AppResources.VIVA2108;
                case "10001":
                    return Resources.AppResources.VIVA10001;
                case "10003":
                    return Resources.AppResources.VIVA10003;
                case "10004":
                    return Resources.AppResources.VIVA10004;
                case "10005":
                    return Resources.AppResources.VIVA10005;
                case "10006":
                    return Resources.AppResources.VIVA10006;
                case "10012":
                    return Resources.AppResources.VIVA10012;
                case "10013":
                    return Resources.AppResources.VIVA10013;
                case "10014":
                    return Resources.AppResources.VIVA10014;
                case "10015":
                    return Resources.AppResources.VIVA10015;
                case "10030":
                    return Resources.AppResources.VIVA10030;
                case "10041":
                    return Resources.AppResources.VIVA10041;
                case "10043":
                    return Resources.AppResources.VIVA10043;
                case "10051":
                    return Resources.AppResources.VIVA10051;
                case "10054":
                    return Resources.AppResources.VIVA10054;
                case "10057":
                    return Resources.AppResources.VIVA10057;
                case "10058":
                    return Resources.AppResources.VIVA10058;
                case "10061":
                    return Resources.AppResources.VIVA10061;
                case "10062":
                    return Resources.AppResources.VIVA10062;
                case "10063":
                    return Resources.AppResources.VIVA10063;
                case "10065":
                    return Resources.AppResources.VIVA10065;
                case "10070":
                    return Resources.AppResources.VIVA10070;
                case "10075":
                    return Resources.AppResources.VIVA10075;
                case "10076":
                    return Resources.AppResources.VIVA10076;
                case "10096":
                    return Resources.AppResources.VIVA10096;
                case "10200":
                    return Resources.AppResources.VIVA10200;
                case "10301":
                    return Resources.AppResources.VIVA10301;
                default:
                    return Resources.AppResources.VIVAUknownError;
            }
        }
    }
}
