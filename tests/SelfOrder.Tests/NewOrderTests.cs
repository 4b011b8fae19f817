using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelfOrder.Models;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SelfOrder.Tests.AppHarness;

namespace SelfOrder.Tests
{
	/// <summary>Issue 5: MainPage2's new order, ItemsPage and SelectCategoryPage against the store stand-in (store 30).</summary>
	public class NewOrderTests
	{
		const string Message = "Δωρεάν αναψυκτικό για παραγγελίες άνω των 20€!";

		// Lines already in the basket (a recent order).
		static void Basket(params int[] quantities)
		{
			using (var db = Database())
				foreach (var q in quantities)
					db.Insert(new OrderClass { InventoryItemID = 401, Name = "Coca-Cola 330ml", Quantity = q, Price = 1.5m });
		}

		// New order up to the store's general message, answered.
		static string Open()
		{
			Tap("Νέα Παραγγελία");
			WaitFor(Message);
			return Answer("OK");
		}

		// The categories the bar shows selected.
		static string[] Selected()
		{
			var page = (ItemsPage)Application.Current.MainPage.Navigation.NavigationStack.Last();
			var bar = page.FindByName<CollectionView>("colViewCategories");
			return ((IEnumerable<CategoriesClass>)bar.ItemsSource).Where(c => c.Selected).Select(c => c.MainGroupItemName).ToArray();
		}

		static bool Badge(string screen, int count) => System.Text.RegularExpressions.Regex.IsMatch(screen, @"<imgShopping\.svg>\n\[\d+\] " + count + "\n");

		[Fact]
		public void NewOrderOnAnOpenStoreOpensItsItems()
		{
			Launch();
			var s = Open();
			Assert.StartsWith("== ItemsPage", s);
			foreach (var text in new[] { "Skewer Spot", "Τσιμισκή 10, Θεσσαλονίκη", "2310123456",
				"Σουβλάκια\n[1] Πίτα γύρος χοιρινός\n    Ντομάτα, κρεμμύδι, τζατζίκι, πατάτες\n    3.50€", "Μερίδες\n[4] Μερίδα γύρος\n    Με πατάτες και πίτες\n    από 8.00€", "Γλυκά\n[9] Τούρτα γενεθλίων" })
				Assert.Contains(text, s);
			Assert.Equal(new[] { "Σουβλάκια" }, Selected());
			Assert.DoesNotContain("imgShopping", s);
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void StoreWithCatalogsAsksForOneAndCancelStays()
		{
			Launch();
			Post(Store.Url, "standin/stores/30", "{\"EnableCatalogs\":true}");
			Tap("Νέα Παραγγελία");
			WaitFor("-- choose: Επιλογή καταλόγου --\n  1) Κατάλογος Delivery\n  2) Κατάλογος Take-away\n  3) Άκυρο");
			Assert.Contains("[1] Νέα Παραγγελία", Answer("Άκυρο"));
			Tap("Νέα Παραγγελία");
			WaitFor("Κατάλογος Take-away");
			Answer("Κατάλογος Take-away");
			WaitFor(Message);
			var s = Answer("OK");
			Assert.Contains("Coca-Cola 330ml", s);
			Assert.DoesNotContain("Πίτα + αναψυκτικό", s);
			Assert.Empty(Presenter.Errors);
		}

		// Closed: OK stays; the menu-navigation answer shows the items read-only, so a basket neither asks nor shows.
		[Fact]
		public void ClosedStoreWarnsAndMenuNavigationOpensItemsReadOnly()
		{
			Launch();
			Basket(2);
			Post(Store.Url, "standin/stores/30", "{\"Status\":false}");
			Tap("Νέα Παραγγελία");
			WaitFor("-- alert: Προσοχή --\nΤο κατάστημα είναι κλειστό\n  1) Προβολή μενού\n  2) OK");
			Assert.Contains("[1] Νέα Παραγγελία", Answer("OK"));
			Post(Store.Url, "standin/stores/30", "{\"ClosedStoreMessage\":\"Κλειστά για ανακαίνιση\"}");
			Tap("Νέα Παραγγελία");
			WaitFor("Κλειστά για ανακαίνιση");
			Answer("Προβολή μενού");
			WaitFor(Message);
			var s = Answer("OK");
			Assert.Contains("[1] Πίτα γύρος χοιρινός", s);
			Assert.DoesNotContain("-- alert", s);
			Assert.DoesNotContain("imgShopping", s);
			Assert.Empty(Presenter.Errors);
		}

		// A basket asks to continue (the badge counts its items); on a new visit Cancel empties it.
		[Fact]
		public void BasketLinesAskToContinueAndCancelEmptiesTheBasket()
		{
			Launch();
			Basket(2, 1);
			Open();
			WaitFor("Συνέχεια της προηγούμενης παραγγελίας;");
			Assert.True(Badge(Answer("Συνέχεια"), 3), Presenter.Screen);
			Assert.Contains("[1] Νέα Παραγγελία", Tap("imgBack.svg"));
			Open();
			WaitFor("Συνέχεια της προηγούμενης παραγγελίας;");
			var s = Answer("Άκυρο");
			Assert.Contains("[1] Πίτα γύρος χοιρινός", s);
			Assert.DoesNotContain("imgShopping", s);
			using (var db = Database())
				Assert.Equal(0, db.Table<OrderClass>().Count());
			Assert.Empty(Presenter.Errors);
		}

		// Unavailable warns; available fetches its extras into ExtrasPage; back shows no store message again; an added item shows the badge.
		[Fact]
		public void TappedItemsWarnOrOpenTheirExtras()
		{
			Launch();
			Open();
			Tap("Καλαμάκι κοτόπουλο");
			WaitFor("-- alert: Προσοχή --\nΤο προϊόν δεν είναι διαθέσιμο");
			Assert.StartsWith("== ItemsPage", Answer("OK"));
			Tap("Πίτα γύρος χοιρινός");
			WaitFor("== ExtrasPage");
			Assert.Contains("Ψωμί", Presenter.Screen);
			var s = Back();
			Assert.Contains("[1] Πίτα γύρος χοιρινός", s);
			Assert.DoesNotContain(Message, s);
			Tap("Coca-Cola 330ml");
			WaitFor("Προσθήκη");
			Tap("Προσθήκη");
			WaitFor("imgShopping");
			Assert.True(Badge(Presenter.Screen, 1), Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}

		// A request whose caller has cancelled gives up, as on a timeout.
		[Fact]
		public async System.Threading.Tasks.Task ARequestCancelledByItsCallerReturnsNothing()
		{
			_ = Store; // the settings that point the app at the stand-in
			Assert.True((await SelfOrder.Helpers.WebApiHelper.GetSchedules(System.Threading.CancellationToken.None, 30)).Item1);
			Assert.Equal((false, null), await SelfOrder.Helpers.WebApiHelper.GetSchedules(new System.Threading.CancellationToken(true), 30));
		}

		// Search lists the categories; one scrolls the items to it and the bar shows it selected; the bar's own tap does too; close returns.
		[Fact]
		public void SearchScrollsToTheChosenCategoryAndCloseReturns()
		{
			Launch();
			Assert.DoesNotContain("(scrolled to)", Open());
			var s = Tap("imgSearch.svg");
			Assert.StartsWith("== SelectCategoryPage ==\n[1] Σουβλάκια\n[2] Μερίδες\n[3] Προσφορές\n[4] Αναψυκτικά\n[5] Γλυκά\n[6] <imgClose.svg>", s);
			s = Tap("Αναψυκτικά");
			Assert.StartsWith("== ItemsPage", s);
			Assert.Contains("(scrolled to)\n[7] Coca-Cola 330ml", s);
			Assert.Contains("(scrolled to)\n[13] Αναψυκτικά", s);
			Assert.Equal(new[] { "Αναψυκτικά" }, Selected());
			s = Tap("Μερίδες");
			Assert.Contains("(scrolled to)\n[4] Μερίδα γύρος", s);
			Assert.Equal(new[] { "Μερίδες" }, Selected());
			Tap("imgSearch.svg");
			s = Tap("imgClose.svg");
			Assert.StartsWith("== ItemsPage", s);
			Assert.Contains("(scrolled to)\n[4] Μερίδα γύρος", s);
			Assert.Empty(Presenter.Errors);
		}
	}
}
