/*
 * Store data for listing stores, plus two ways of grouping stores under a title. StoresGroupDto
 * derives its title from Status, while StoresTitleClass is itself a list of stores that holds a
 * given status and title.
 */
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Xamarin.Forms;

using System.Collections.Generic;

namespace SelfOrder.Models
{
    public class StoresClass
    {
        public int StoreID { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        public string Cuisine { get; set; }
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string DatabaseName { get; set; }
        public string About { get; set; }
        public string Address { get; set; }
        public string Locations { get; set; }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        public int CuisineID { get; set; }
        public int GroupID { get; set; }
        public int CountryID { get; set; }
        public int CityID { get; set; }
        public int LocationID { get; set; }
        public int DeliveryTime { get; set; }
        public int OrderMethod { get; set; }
        public decimal MinimumOrder { get; set; }
        public decimal DiscountValue { get; set; }
        public bool Status { get; set; }
        public string ClosedStoreMessage { get; set; } = "";
        public string GeneralStoreMessage { get; set; } = "";
        public bool EnableCatalogs { get; set; }
        public string ImageUrl { get; set; }
        public bool MenuNavigation { get; set; }
        /// <summary>
        /// Set once at construction to a quarter of the current main page height.
        /// Application.Current and its MainPage must be non-null whenever a store is created, or
        /// this initializer throws.
        /// </summary>
        public double ImageDynamicHeight { get; set; } = Application.Current.MainPage.Height / 4;
        /// <summary>
        /// Recomputed on each read: an open store (Status true) gets null, which applies no
        /// transformation. A closed store gets a new list holding a grayscale transformation.
        /// </summary>
        public List<ITransformation> ImageTransformation => Status ? null : new List<ITransformation>() { new GrayscaleTransformation() };
        public int CatalogID { get; set; } = 8;
        public int LanguageID { get; set; } = 1;
    }

    public class StoresGroupDto
    {
        public int Status;
        public List<StoresClass> Items;
        /// <summary>
        /// Status 0 gives the closed-stores title; any other value, not only 1, gives the
        /// opened-stores title.
        /// </summary>
        public string Title => Status == 0 ? Resources.AppResources.ClosedStores : Resources.AppResources.OpenedStores;
    }

	public class StoresTitleClass : List<StoresClass>
	{
		public int Status { get; set; }
		public string Title { get; set; }

		/// <summary>
		/// Copies items into the list; a null items list throws.
		/// </summary>
		public StoresTitleClass(int status, string title, List<StoresClass> items) : base(items)
		{
			Status = status;
			Title = title;
		}
	}
}
