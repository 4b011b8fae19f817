using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SelfOrder.Tests.AppHarness;

namespace SelfOrder.Tests
{
	/// <summary>Paying by card: OrderPage asks the gateway stand-in for a token and an order code and opens its checkout in the web view.</summary>
	public class CardTests
	{
		const string Dish = "Καλαμάκι χοιρινό";

		[Fact]
		public void ApprovedCheckoutSendsTheOrderWithTheTransactionId()
		{
			Gateway.ApproveNextCheckout();
			Basket();
			Send();
			WaitFor("== PendingPage");
			var line = JArray.Parse(Get(Store.Url, "standin/orders"))[0]["Lines"][0];
			Assert.True(Guid.TryParse((string)line["TransactionID"], out _), line.ToString());
			Assert.Equal(2, (int)line["PaymentMethod"]);
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void DeclinedCheckoutClosesTheViewWithItsMessageAndKeepsTheBasket()
		{
			Basket();
			Send();
			WaitFor(SelfOrder.Models.CardModels.ErrorMessageClass.ErrorMessageByEventID("10051"));
			Answer("OK");
			Assert.Contains(Dish, Presenter.Screen);
			Assert.DoesNotContain("(web)", Presenter.Screen);
			Assert.Equal("[]", Get(Store.Url, "standin/orders").Trim());
			Assert.Empty(Presenter.Errors);
		}

		// The checkout page unreachable keeps the view open with the order code; back closes it and stays on the basket.
		[Fact]
		public void BackCancelsTheOpenCheckout()
		{
			Basket();
			Using("VIVA_CHECKOUT_URL", "http://127.0.0.1:65433", () =>
			{
				Send();
				WaitFor("(web) http://127.0.0.1:65433/web/checkout?ref=71");
				Back();
			});
			WaitFor(Dish);
			Assert.Contains("[1] <imgBack.png>\n" + "Καλάθι", Presenter.Screen);
			Assert.DoesNotContain("(web)", Presenter.Screen);
			// A result address without eventId closes the checkout with the unknown error.
			Using("VIVA_CHECKOUT_URL", "http://127.0.0.1:65433", () =>
			{
				Send();
				WaitFor("(web) http://127.0.0.1:65433/web/checkout?ref=");
				var page = (OrderPage)Application.Current.MainPage.Navigation.NavigationStack.Last();
				Presenter.Loop.Invoke(() => page.FindByName<WebView>("webView").SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "http://127.0.0.1:65433/web/checkout/result?t=1")));
				WaitFor(SelfOrder.Models.CardModels.ErrorMessageClass.ErrorMessageByEventID(null));
			});
			Answer("OK");
			Assert.DoesNotContain("(web)", Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}

		// Another merchant's gateway refuses the store's credentials (401); no gateway at all gives 500.
		[Fact]
		public void WrongCredentialsOrNoGatewayShowTheCardErrorWithItsCode()
		{
			Basket();
			using (var other = VivaPayments.Gateway.Start(65432, "other-client", "other-secret"))
				Using("VIVA_ACCOUNTS_URL", other.Url, () => { Send(); WaitFor("Σφάλμα κάρτας: " + "401"); Answer("OK"); });
			Using("VIVA_ACCOUNTS_URL", "http://127.0.0.1:65433", () => { Send(); WaitFor("Σφάλμα κάρτας: " + "500"); Answer("OK"); });
			Assert.Contains(Dish, Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}

		// start -> new order -> the dish -> basket, a customer in zone Κέντρο, Card, and a weekday slot.
		static void Basket()
		{
			Launch();
			Tap("Νέα Παραγγελία"); WaitFor("-- alert"); Answer("OK");
			WaitFor(Dish); Tap(Dish); WaitFor("Προσθήκη");
			for (int i = 0; i < 6; i++) Tap("+");
			Tap("Προσθήκη"); WaitFor("imgShopping"); Tap("imgShopping");
			WaitFor("Καταχώρηση πελάτη"); Tap("Καταχώρηση πελάτη"); WaitFor("Αποθήκευση");
			Type("Όνομα", "Maria"); Type("Τηλέφωνο", "6900000000"); Type("Οδός", "Egnatia"); Type("Αριθμός", "5"); Type("Όροφος", "1");
			Tap("Περιοχή"); WaitFor("Κέντρο"); Answer("Κέντρο"); Tap("Αποθήκευση"); WaitFor("Egnatia 5");
			Tap("Μετρητά"); WaitFor("Κάρτα"); Tap("Κάρτα");
			var day = DateTime.Today.AddDays(1);
			while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday || day.Month == 12 && day.Day >= 21)
				day = day.AddDays(1);
			Tap("Επιλέξτε ημερομηνία"); Answer(day.ToString("yyyy-MM-dd")); WaitFor("Επιλογή ώρας"); Answer("14 30");
			WaitFor(day.ToString("dd/MM/yyyy") + " 14:30");
		}

		static void Send()
		{
			Tap("Αποστολή παραγγελίας"); WaitFor("Να σταλεί η παραγγελία;"); Answer("OK");
		}

		static void Using(string name, string value, Action act)
		{
			var old = Environment.GetEnvironmentVariable(name);
			Environment.SetEnvironmentVariable(name, value);
			try { act(); } finally { Environment.SetEnvironmentVariable(name, old); }
		}
	}
}
