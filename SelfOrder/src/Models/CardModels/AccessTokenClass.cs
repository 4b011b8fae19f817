/*
 * Plain holder for an access token with its lifetime, type and scope.
 */
namespace SelfOrder.Models.CardModels
{
    public class AccessTokenClass
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string token_type { get; set; }
        public string scope { get; set; }
    }
}
