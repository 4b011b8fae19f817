/*
 * Lazily creates one HttpClient and hands that same instance to every caller of Request.
 */
using System.Net.Http;

namespace SelfOrder.Helpers
{
    public class HttpClientHelper
    {
        private static HttpClient httpClient;

        public static HttpClient Request()
        {
            if (httpClient == null)
            {
                httpClient = new HttpClient();
            }

            return httpClient;
        }
    }
}
