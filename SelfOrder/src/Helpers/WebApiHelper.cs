/*
 * Reads catalogs, menus, stores, schedules, item lists, extras and order status from the ordering
 * server with GET requests, and posts order lists to it through HttpClientHelper's shared client.
 * Most calls use the base address read once from SELFORDER_SERVER, while the item and extra
 * lookups take the address from the caller. Each call links the caller's cancellation token with
 * its own time limit via Timeout. Every failure, whether a non-success status, a timeout or bad
 * JSON, is swallowed and reported as false, with null data where lists are returned.
 * SendOrderItems is the exception: it returns the error text. Some calls also fill the list or
 * layout controls they receive.
 */
using Newtonsoft.Json;
using SelfOrder.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelfOrder.Helpers
{
    public class WebApiHelper
    {
        #region >--------------- Server's IP ---------------<
        //BASE URL
        private static readonly string serverIP = Environment.GetEnvironmentVariable("SELFORDER_SERVER") ?? "http://server.example:65123";

        //BASE URL
        public static string GetServerIP()
        {
            // Returns the address fixed when the class is first used, so changing SELFORDER_SERVER
            // afterwards has no effect.
            return serverIP;
        }

        // The caller's token, cancelled too after the given seconds; disposed with its request.
        static CancellationTokenSource Timeout(CancellationToken token, int seconds)
        {
            // Linking lets the caller's token cancel the request at once, while CancelAfter adds
            // the per-call limit. Callers must dispose the returned source, as every using block
            // here does, to release the link.
            var source = CancellationTokenSource.CreateLinkedTokenSource(token);
            source.CancelAfter(TimeSpan.FromSeconds(seconds));
            return source;
        }
        #endregion

        #region >--------------- Catalog APIs ---------------<

        /// <summary>
        /// Returns (true, catalogs) only for a success status. The list is whatever the JSON holds,
        /// so a body of null gives (true, null).
        /// </summary>
        public async static Task<(bool status, List<InventoryCatalogClass> data)> GetInventoryCatalog(CancellationToken token, int storeID, string databaseName)
        {
            try
            {
                //ENDPOINT: "/api/InventoryCatalog/storeID/databaseName"
                var url = serverIP + "/api/InventoryCatalog/" + storeID + "/" + databaseName;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 20))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            return (true, JsonConvert.DeserializeObject<List<InventoryCatalogClass>>(await responseMessage.Content.ReadAsStringAsync()));
                        }//eof if success
                    }
                }

            }
            catch { }

            // Reached both on a non-success status and on any exception, because the empty catch
            // discards the cause.
            return (false, null);
        }
        #endregion >--------------- eof Catalog APIs ---------------<

        #region >--------------- Inventory APIs ---------------<
        /// <summary>
        /// Loads menu groups into the given ListView and shows its refresh indicator during the
        /// request. Returns true only when ItemsSource was replaced.
        /// </summary>
        public async static Task<bool> GetInventoryMenu(ListView listview, CancellationToken token, int storeID)
        {
            bool result = false;

            try
            {
                //ENDPOINT: "/api/InventoryCatalog/storeID"
                var url = serverIP + "/api/InventoryCatalog/" + storeID;

                // The indicator is set inside the try and cleared after the catch, so it turns off
                // on success, failure and timeout alike.
                listview.IsRefreshing = true;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 20))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var jsonIDsWithGroup = JsonConvert.DeserializeObject<List<BodyGroupDto>>(await responseMessage.Content.ReadAsStringAsync());

                            // Each BodyGroupDto becomes one titled group. For example, two groups
                            // from the server give a two-entry grouped source.
                            List<InventoryMenuTitleClass> menuGroups = jsonIDsWithGroup.Select(bodyGroup => new InventoryMenuTitleClass(bodyGroup.Title, bodyGroup.Items)).ToList();

                            listview.ItemsSource = menuGroups;

                            result = true;
                        }
                    }
                }
            }
            catch
            {

            }

            listview.IsRefreshing = false;
            return result;
        }
        #endregion >--------------- eof Inventory APIs ---------------<

        #region >--------------- Store APIs ---------------<
        /// <summary>
        /// Gets stores filtered by the ids in the path, sending 0 for any filter left at its
        /// default. The returned list is always flat. A given view gets the grouped titles when
        /// getAllStores is true and the flat list otherwise.
        /// </summary>
        public async static Task<(bool status, List<StoresClass> data)> GetStores(CollectionView listview, CancellationToken token, bool getAllStores, int storeID, int groupID, int countryID = 0, int cityID = 0, int locationID = 0, int cuisineID = 0, int timeOut = 20)
        {
            try
            {
                //ENDPOINT: "/api/Stores/storeID/groupID/countryID/city/location/cuisine"
                var url = serverIP + "/api/Stores/" + storeID + "/" + groupID + "/" + countryID + "/" + cityID + "/" + locationID + "/" + cuisineID;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // timeOut changes the 20-second default for this call only.
                    using (var timeout = Timeout(token, timeOut))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var storeGroups = JsonConvert.DeserializeObject<List<StoresGroupDto>>(await responseMessage.Content.ReadAsStringAsync());
                            // StoresTitleClass keeps each group's Status and Title with its stores
                            // for the grouped display.
                            var result = storeGroups.Select(bodyGroup => new StoresTitleClass(bodyGroup.Status, bodyGroup.Title, bodyGroup.Items)).ToList();

                            List<StoresClass> storesList = new List<StoresClass>();
                            // Flattens the groups in server order. For example, groups of 3 and 2
                            // stores give a 5-item list with the first group's stores first.
                            foreach (StoresGroupDto storeGroup in storeGroups)
                            {
                                foreach (StoresClass store in storeGroup.Items)
                                {
                                    storesList.Add(store);
                                }
                            }

                            // A null view lets callers get the data without touching any UI.
                            if (listview != null)
                            {
                                if (getAllStores)
                                {
                                    listview.ItemsSource = result;
                                }
                                else
                                {
                                    listview.ItemsSource = storesList;
                                }
                            }

                            return (true, storesList);
                        }
                    }
                }
            }
            catch { }
            return (false, null);
        }

        /// <summary>
        /// Returns (true, schedules) for a success status and (false, null) otherwise.
        /// </summary>
        public async static Task<(bool, List<ScheduleClass>)> GetSchedules(CancellationToken token, int storeID)
        {
            try
            {
                //ENDPOINT: "/api/Schedules/storeID"
                var url = serverIP + "/api/Schedules/" + storeID;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 20))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            return (true, JsonConvert.DeserializeObject<List<ScheduleClass>>(await responseMessage.Content.ReadAsStringAsync()));
                        }
                    }
                }
            }
            catch { }
            return (false, null);
        }
        #endregion >--------------- eof Store APIs ---------------<

        #region >--------------- Order APIs ---------------<
        /// <summary>
        /// Loads a catalog's items from the address the caller passes, not from serverIP. It shows
        /// them grouped in the view and reveals the header. It returns the same data three ways:
        /// the raw groups, a flat list with header rows, and one category per group.
        /// </summary>
        public async static Task<(bool Success, List<ItemsGroupDto> itemsGroupDtos, List<InventoryItemsClass> inventoryItems, System.Collections.ObjectModel.ObservableCollection<CategoriesClass> categories)> GetInventoryItems(CollectionView listview, CancellationToken token, StackLayout headerLayout,string redirectedIP, string databaseName, int catalogID)
        {
            try
            {
                //ENDPOINT: "/api/InventoryItems/databaseName/settingsCatalog"
                var url = redirectedIP + "/api/InventoryItems/" + databaseName + "/" + catalogID;

                var mCategoryItems = new System.Collections.ObjectModel.ObservableCollection<CategoriesClass>();
                var itemsWithoutGroupList = new List<InventoryItemsClass>();

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 20))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var jsonIDsWithGroup = JsonConvert.DeserializeObject<List<ItemsGroupDto>>(await responseMessage.Content.ReadAsStringAsync());
                            var result = jsonIDsWithGroup.Select(bodyGroup => new InventoryItemsTitleClass(bodyGroup.Title, bodyGroup.Items)).ToList();

                            listview.ItemsSource = result;
                            // The header becomes visible only on success; a failure leaves its
                            // visibility unchanged.
                            headerLayout.IsVisible = true;

                            // Starts at 0, so the first item gets a header row unless its
                            // MainGroupItemID is 0.
                            var mainGroupItemID = 0;
                            foreach (var itemGroup in jsonIDsWithGroup)
                            {
                                // Adds one category per server group, named by its Title, in
                                // server order.
                                mCategoryItems.Add(new CategoriesClass {MainGroupItemName = itemGroup.Title });
                                // A header row, an item with only MainGroupItemName set, is added
                                // whenever the id differs from the previous item's. For example,
                                // ids 5, 5, 7 give header, item, item, header, item. The tracker
                                // isn't reset between groups, so a group whose first item repeats
                                // the previous id gets no new header.
                                foreach (var item in itemGroup.Items)
                                {
                                    //eisagwgi tis kathgorias sta arxika stoixeia gia na emfanistoun sto column 0
                                    if (item.MainGroupItemID != mainGroupItemID)
                                    {
                                        mainGroupItemID = item.MainGroupItemID;
                                        itemsWithoutGroupList.Add(new InventoryItemsClass { MainGroupItemName = item.MainGroupItemName });
                                    }

                                    itemsWithoutGroupList.Add(item);
                                }
                            }

                            return (true, jsonIDsWithGroup, itemsWithoutGroupList, mCategoryItems);
                        }
                    }
                }
            }
            catch { }
            return (false, null, null, null);
        }

        /// <summary>
        /// Gets the extras for one item with a 5-second limit, shorter than the other lookups use.
        /// </summary>
        public async static Task<(bool Success, List<InventoryExtrasClass> ExtrasItems)> GetExtraItems(CancellationToken token, string redirectedIP, string databaseName, int inventoryItemID, int groupID, int catalogID)
        {
            try
            {
                //ENDPOINT: "/api/InventoryExtras/inventoryItemID/databaseName/mainGroupID/catalogID"
                var url = redirectedIP + "/api/InventoryExtras/" + inventoryItemID + "/" + databaseName + "/" + groupID + "/" + catalogID;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 5))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            var allExtras = JsonConvert.DeserializeObject<List<InventoryExtrasClass>>(await responseMessage.Content.ReadAsStringAsync());

                            // Drops every entry whose Name is exactly "-". For example, Cheese, -,
                            // Bacon give a two-item list.
                            var extraValues = allExtras.Where(x => x.Name != "-").ToList();

                            return (true, extraValues);
                        }
                    }
                }
            }
            catch { }

            return (false, null);
        }
        #endregion >--------------- eof Order APIs ---------------<

        #region >--------------- SEND Order APIs ---------------<

        /// <summary>
        /// Posts the order list as JSON with a Basic header built from a fixed email and an
        /// encrypted password. Any reply is returned as is: its success flag, its numeric status
        /// and its body text.
        /// </summary>
        public async static Task<(bool, int,string)> SendOrderItems(CancellationToken token, int id,List<OrderClass> orderItems)
        {
            int statusCode = 400;
            string error = "";

            try
            {
                //ENDPOINT: "/api/OrderItems"
                var url = serverIP+"/api/OrderItems";

                var email = "info@server.example";
                // EncryptionHelper's output, not the plain text, is what gets joined with the
                // email and Base64-encoded.
                var password = EncryptionHelper.Encrypt("PASSWORD_PLACEHOLDER");

                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    //headers
                    var authByteArray = new System.Text.UTF8Encoding().GetBytes(email + ":" + password);
                    message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(authByteArray));
                    message.Content = new StringContent(JsonConvert.SerializeObject(orderItems), System.Text.Encoding.UTF8, "application/json");

                    using (var timeout = Timeout(token, 20))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {
                        var isSuccess = responseMessage.IsSuccessStatusCode;
                        var code = (int)responseMessage.StatusCode;
                        // The body is read on failure too, so the server's error text reaches the
                        // caller.
                        var responseText = await responseMessage.Content.ReadAsStringAsync();

                        return (isSuccess, code, responseText);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            // Exceptions, timeouts included, end here as status 400 with the exception message as
            // the text.
            return (false, statusCode, error);
        }
        #endregion >--------------- eof SEND Order APIs ---------------<

        /// <summary>
        /// Checks one order by guid and store with a 10-second limit. Returns (true, status object)
        /// on success and (false, null) otherwise.
        /// </summary>
        public async static Task<(bool, OrderMobileResponseClass)> OrderStatus(CancellationToken token, string guid,int storeID)
        {
            try
            {
                //ENDPOINT: "/api/OrderItems/guid/storeID"
                var url = serverIP+"/api/OrderItems/" + guid + "/" + storeID;

                using (var message = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (var timeout = Timeout(token, 10))
                    using (var responseMessage = await HttpClientHelper.Request().SendAsync(message, timeout.Token))
                    {

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            return (true, JsonConvert.DeserializeObject<OrderMobileResponseClass>(await responseMessage.Content.ReadAsStringAsync()));
                        }
                    }
                }
            }
            catch { }
            return (false, null);
        }

    }
}
