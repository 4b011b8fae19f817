/*
 * Wraps the calls to a card payment service's token, order and transaction endpoints, with one
 * static Request per class. Each Request sends one HTTP request through the shared client from
 * HttpClientHelper and cancels it after 10 seconds. The access_token that AccessToken.Request gets
 * with client credentials is what every other Request sends as its Bearer header, so it has to be
 * fetched first. ChargeToken makes a charge token from card data, OneTimeChargeToken makes one
 * from a card token, and Transaction spends a charge token. Every Request returns a tuple whose
 * first item is 0 on success, the HTTP status on a non-success reply, or 500 when anything throws.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SelfOrder.Helpers.CardHelper
{
    public class AccessToken
    {
        /// <summary>
        /// Exchanges a client ID and secret for an access token with the client_credentials grant.
        /// It returns (0, token, "") on success and (status, "", body) on a non-success reply. It
        /// returns (500, "", message) on any exception, including the 10-second timeout or a body
        /// that doesn't deserialize.
        /// </summary>
        public async static Task<(int, string, string)> Request(string clientID, string clientSecret)
        {
            try
            {
                // VIVA_ACCOUNTS_URL overrides the host, and the token path is appended either way.
                // The variable should therefore hold a base address with no trailing slash.
                var url = (Environment.GetEnvironmentVariable("VIVA_ACCOUNTS_URL") ?? "https://accounts.vivapayments.com") + "/connect/token";

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    //basic encoding
                    var authByteArray = new UTF8Encoding().GetBytes(clientID + ":" + clientSecret);
                    // Basic scheme: the value is the Base64 of the UTF-8 bytes of
                    // "clientID:clientSecret". For example, ID abc and secret xyz are sent as the
                    // encoding of "abc:xyz".
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(authByteArray));

                    // The body is a single form-encoded field naming the grant type, and no scope
                    // is sent.
                    message.Content = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded");

                    // The send is cancelled after 10 seconds. The cancellation exception lands in
                    // the catch below and comes back as code 500.
                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            // Only access_token is read from the reply. If the body deserializes
                            // to null, the dereference throws and is reported as 500.
                            var responseToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.AccessTokenClass>(await responseMessage.Content.ReadAsStringAsync());

                            return (0, responseToken.access_token, "");
                        }
                        else
                        {
                            // The error body is passed back as read, so callers get the service's
                            // own error text next to the status code.
                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The 500 here covers every local failure, so a timeout and a server 500 share a
                // code and differ only in the message.
                return (500, "", ex.Message);
            }
        }
    }

    public class CardToken
    {
        /// <summary>
        /// Gets a card token for a charge token with a GET. It returns (0, token, "") on success
        /// and the same failure shapes as AccessToken.Request.
        /// </summary>
        public async static Task<(int, string, string)> Request(string accessToken, string chargeToken)
        {
            try
            {
                // The charge token is appended to the query string as given. VIVA_API_URL
                // overrides the API host for this call and for every call below.
                var url = (Environment.GetEnvironmentVariable("VIVA_API_URL") ?? "https://api.vivapayments.com") + "/acquiring/v1/cards/tokens?chargetoken=" + chargeToken;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // The Bearer value sent here is the access_token returned by
                    // AccessToken.Request.
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var responseToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.CardTokenClass>(await responseMessage.Content.ReadAsStringAsync());

                            return (0, responseToken.token, "");
                        }
                        else
                        {

                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return (500, "", ex.Message);
            }
        }
    }

    public class ChargeToken
    {
        /// <summary>
        /// Creates a charge token from card number, CVC, holder and expiry. It returns four items:
        /// the code, the charge token, the error text and the reply's redirectToACSForm, which is
        /// empty on every failure path.
        /// </summary>
        public async static Task<(int,string,string, string)> Request(string accessToken, int amount, string cvc, string cardNumber,string cardHolderName, int expirationYear, int expirationMonth)
        {
            try
            {
                var url = (Environment.GetEnvironmentVariable("VIVA_API_URL") ?? "https://api.vivapayments.com") + "/nativecheckout/v2/chargetokens";

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                    // The anonymous object's property names become the JSON field names, so
                    // renaming a parameter changes the request body. redirectUrl is fixed to
                    // about:blank.
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        amount,
                        cvc,
                        cardNumber,
                        cardHolderName,
                        expirationYear,
                        expirationMonth,
                        redirectUrl = "about:blank"
                    });

                    message.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var chargeToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.ChargeTokenClass>(await responseMessage.Content.ReadAsStringAsync());

                            // redirectToACSForm is handed back unchanged; nothing here inspects
                            // it.
                            return (0, chargeToken.chargeToken, "", chargeToken.redirectToACSForm);
                        }
                        else
                        {
                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return (500, "", ex.Message, "");
            }
        }
    }

    public class OneTimeChargeToken
    {
        /// <summary>
        /// Uses the same endpoint and return shape as ChargeToken.Request. The body carries a card
        /// token instead of the card details, so a charge token can be made without re-entering the
        /// card.
        /// </summary>
        public async static Task<(int, string, string, string)> Request(string accessToken, string cardToken, int amount)
        {
            try
            {
                var url = (Environment.GetEnvironmentVariable("VIVA_API_URL") ?? "https://api.vivapayments.com") + "/nativecheckout/v2/chargetokens";

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        cardToken,
                        amount,
                        redirectUrl = "about:blank"
                    });

                    message.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var chargeToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.ChargeTokenClass>(await responseMessage.Content.ReadAsStringAsync());

                            return (0, chargeToken.chargeToken, "", chargeToken.redirectToACSForm);
                        }
                        else
                        {
                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return (500, "", ex.Message, "");
            }
        }
    }

    public class OrderCode
    {
        /// <summary>
        /// Creates an order and returns its orderCode on success. amount and tipAmount are sent as
        /// the given ints, and the two description strings are built from the holder and store
        /// names.
        /// </summary>
        public async static Task<(int, string, string)> Request(string accessToken,int amount, string email, string cardHolderName, string phone, string storeName, int tipAmount)
        {
            try
            {
                var url = (Environment.GetEnvironmentVariable("VIVA_API_URL") ?? "https://api.vivapayments.com") + "/checkout/v2/orders";

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                    // Fixed fields apply to every order sent here: no preauthorization, source
                    // code Default, at most one installment, currency code 978, language el and
                    // country GR. For example, holder H and store S give "Payment from H through
                    // viva wallet" and "Payment at S through viva wallet " with its trailing
                    // space.
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        amount,
                        tipAmount,
                        preauth = false,
                        sourceCode = "Default",
                        maxInstallments = 1,
                        merchantTrns = "Payment from " + cardHolderName + " through viva wallet",
                        customerTrns = "Payment at " + storeName + " through viva wallet ",
                        currencyCode = 978,
                        customer = new
                        {
                            email,
                            phone,
                            requestLang = "el",
                            countryCode = "GR"
                        }
                    });

                    message.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var orderCodeResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.OrderCodeClass>(await responseMessage.Content.ReadAsStringAsync());

                            return (0, orderCodeResponse.orderCode, "");
                        }
                        else
                        {
                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return (500, "", ex.Message);
            }
        }
    }

    public class Transaction
    {
        /// <summary>
        /// Spends a charge token as a transaction and returns its transactionId. The body matches
        /// OrderCode's except for chargeToken, installments in place of maxInstallments, and a
        /// customer fullname set to the holder name.
        /// </summary>
        public async static Task<(int,string,string)> Request(string accessToken, string chargeToken, int amount, string email, string cardHolderName, string phone, string storeName, int tipAmount)
        {
            try
            {
                var url = (Environment.GetEnvironmentVariable("VIVA_API_URL") ?? "https://api.vivapayments.com") + "/nativecheckout/v2/transactions";

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        amount,
                        tipAmount,
                        preauth = false,
                        sourceCode = "Default",
                        chargeToken = chargeToken,
                        installments = 1,
                        merchantTrns = "Payment from " + cardHolderName + " through viva wallet",
                        customerTrns = "Payment at " + storeName + " through viva wallet ",
                        currencyCode = 978,
                        customer = new
                        {
                            email,
                            phone,
                            fullname = cardHolderName,
                            requestLang = "el",
                            countryCode = "GR"
                        }
                    });

                    message.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            // transactionId is the only reply field read. A null body throws and
                            // comes back as 500.
                            var transactionResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.CardModels.TransactionClass>(await responseMessage.Content.ReadAsStringAsync());

                            return (0, transactionResponse.transactionId, "");
                        }
                        else
                        {
                            var responseError = await responseMessage.Content.ReadAsStringAsync();

                            return ((int)responseMessage.StatusCode, "", responseError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts, network errors and JSON errors all come back as 500 with the exception
                // message.
                return (500, "", ex.Message);
            }
        }
    }
}
