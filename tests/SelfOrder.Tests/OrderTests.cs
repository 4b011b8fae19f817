using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SelfOrder.Helpers;
using SelfOrder.Models;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SelfOrder.Tests.AppHarness;

namespace SelfOrder.Tests
{
	/// <summary>Issue 7: the basket (OrderPage), CustomerPage, the delivery slot, sending a cash order, PendingPage and SuccessPage.</summary>
	public class OrderTests
	{
		/// <summary>
		/// Slot is the date button's label, the alert text when sending without a slot, and what
		/// the row shows again after a refused slot.
		/// </summary>
		const string Send = "Αποστολή παραγγελίας", Slot = "Επιλέξτε ημερομηνία και ώρα";

		/// <summary>
		/// Each basket line is a row in OrderClass, so the count is 0 after a successful send or
		/// after every line is deleted.
		/// </summary>
		static int Lines()
		{
			using (var db = Database())
				return db.ExecuteScalar<int>("select count(*) from OrderClass");
		}

		// The next such weekday at least 3 days ahead, outside 21-31 December.
		static DateTime Next(DayOfWeek day)
		{
			// Starts three days ahead and steps a day at a time; a matching weekday that falls on
			// 21-31 December is skipped, so the next one, in January, is returned.
			var d = DateTime.Today.AddDays(3);
			while (d.DayOfWeek != day || d.Month == 12 && d.Day >= 21)
				d = d.AddDays(1);
			return d;
		}

		// After Launch: new order, Coca-Cola (1.50) x cokes and Πορτοκαλάδα (1.50) x1, then the basket.
		static void OpenBasket(int cokes = 1)
		{
			Tap("Νέα Παραγγελία"); WaitFor("-- alert"); Answer("OK"); WaitFor("Coca-Cola");
			foreach (var item in new[] { "Coca-Cola", "Πορτοκαλάδα" })
			{
				Tap(item); WaitFor("Προσθήκη");
				// Only Coca-Cola reaches the loop. With cokes = 6, five taps of "+" give quantity
				// 6, and with cokes <= 1 there are no taps.
				for (int i = 1; item == "Coca-Cola" && i < cokes; i++)
					Tap("+");
				// The shopping icon reappearing marks the return to the catalogue before the next
				// item is opened.
				Tap("Προσθήκη"); WaitFor("imgShopping");
			}
			Tap("imgShopping"); WaitFor("== OrderPage");
		}

		static void Fill(string phone)
		{
			// The phone is a parameter so the validation test can enter a short number and then
			// correct it.
			Type("Όνομα", "Nikos"); Type("Τηλέφωνο", phone); Type("Οδός", "Egnatia"); Type("Αριθμός", "5"); Type("Όροφος", "2");
		}

		static void Customer(string area)
		{
			Tap("Καταχώρηση πελάτη"); WaitFor("Αποθήκευση");
			Fill("6912345678");
			Tap("Περιοχή"); WaitFor("-- choose"); Answer(area);
			Tap("Αποθήκευση"); WaitFor("== OrderPage");
		}

		static void PickDate(DateTime day)
		{
			Tap(Slot); WaitFor("-- date");
			// The date dialog takes yyyy-MM-dd. An accepted date opens the time picker and a
			// refused one raises an alert.
			Answer(day.ToString("yyyy-MM-dd"));
		}

		static void Shows(params string[] texts)
		{
			foreach (var text in texts)
				Assert.True(Presenter.Screen.Contains(text), "no '" + text + "' on\n" + Presenter.Screen);
		}

		/// <summary>
		/// Waits for the alert, checks its text, then dismisses it with Answer's default choice.
		/// </summary>
		static void Alert(string expected)
		{
			WaitFor("-- alert");
			Shows(expected);
			Answer();
		}

		[Fact]
		public void BasketListsLinesEditsDeletesAndShowsTotalsAndTheRemainder()
		{
			Launch();
			OpenBasket();
			Customer("Κέντρο");
			// 1.50 + 1.50 = 3.00, and less 10% that is 2.70, so 8 - 2.70 = 5.30 is still missing.
			Shows("x1\n    Coca-Cola 330ml\n    1.50€", "x1\n    Πορτοκαλάδα 330ml\n    1.50€", "Υποσύνολο : \n3.00€\nΈκπτωση : \n10%\nΣύνολο : \n2.70€",
				"Ελάχιστη παραγγελία, λείπουν 5.30€"); // zone Κέντρο: minimum 8
			Tap("x1"); WaitFor("Ενημέρωση"); // the Coca-Cola row
			Tap("+"); Tap("Ενημέρωση"); WaitFor("== OrderPage");
			// Quantity 2 gives 3.00 + 1.50 = 4.50, which is 4.05 after the discount, so 8 - 4.05 =
			// 3.95 is missing.
			Shows("x2\n    Coca-Cola 330ml\n    3.00€", "4.50€\nΈκπτωση : \n10%\nΣύνολο : \n4.05€", "λείπουν 3.95€");
			Tap("imgEdit"); WaitFor("Ενημέρωση");
			Shows("Coca-Cola 330ml");
			Tap("imgBack"); WaitFor("== OrderPage");
			Tap("imgDelete"); // the Coca-Cola line
			Assert.DoesNotContain("Coca-Cola", Presenter.Screen);
			// Only the 1.50 line remains: 1.35 after the discount, so 8 - 1.35 = 6.65 is missing.
			Shows("λείπουν 6.65€");
			Shows("Υποσύνολο : \n1.50€");
			Assert.Equal(1, Lines());
			// Deleting the last line leaves the basket page for ItemsPage.
			Tap("imgDelete");
			WaitFor("== ItemsPage");
			Assert.Equal(0, Lines());
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void CustomerPageValidatesSavesTheCustomerAndAnAreaOutsideTheZonesIsOutOfBounds()
		{
			Launch();
			OpenBasket();
			Tap("Καταχώρηση πελάτη"); WaitFor("Αποθήκευση");
			Tap("Αποθήκευση");
			Alert("Συμπληρώστε τα υποχρεωτικά πεδία");
			Fill("12345");
			Tap("Αποθήκευση");
			Alert("Συμπληρώστε τα υποχρεωτικά πεδία"); // no area
			// The free-text entry is addressed as the mark after the Περιοχή label, so the typed
			// area is not one picked from the list.
			Presenter.Run("type " + (int.Parse(Mark("Περιοχή")) + 1) + " Λιμάνι"); // the area typed, not one of the store's zones
			Tap("Αποθήκευση");
			// The checks on saving come in a fixed order: required fields, then the 10-digit
			// phone, then whether the area is in a delivery zone.
			Alert("Το τηλέφωνο θέλει 10 ψηφία");
			// The phone entry is found by the value it shows, "12345".
			Type("\"12345\"", "6912345678");
			Tap("Αποθήκευση");
			Alert("Η περιοχή Λιμάνι είναι εκτός ορίων διανομής.");
			Shows("] Nikos\n", "] Egnatia 5\n", "Διεύθυνση εκτός ορίων");
			Tap("Nikos"); WaitFor("Αποθήκευση"); // the stored default customer
			Shows("\"6912345678\"");
			Tap("Λιμάνι"); WaitFor("-- choose");
			Shows("1) Κέντρο\n  2) Καλαμαριά\n  3) Πυλαία");
			Answer("Καλαμαριά");
			Tap("Αποθήκευση"); WaitFor("== OrderPage");
			// 12 - 2.70 = 9.30.
			Shows("Ελάχιστη παραγγελία, λείπουν 9.30€"); // zone Καλαμαριά: minimum 12
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void DeliveryAndPaymentChoicesOpenTheDrawerAndThePaymentIsRemembered()
		{
			Launch();
			OpenBasket();
			Tap("Delivery");
			Tap("imgBack"); // the on-screen back closes the drawer; the basket's taps work again
			WaitFor("Καταχώρηση πελάτη");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Tap("Καταχώρηση πελάτη"); WaitFor("== CustomerPage");
			Back(); WaitFor("== OrderPage");
			Tap("Delivery");
			// The drawer lists both options and marks the current one [x].
			Assert.Matches(@"Τρόπος αποστολής\n\[\d+\] Delivery\n    \[x\] \n\[\d+\] TakeAway\n    \[ \]", Presenter.Screen);
			Tap("TakeAway");
			Shows("] Take-Away\n");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Tap("Μετρητά");
			Assert.Matches(@"Τρόπος πληρωμής\n\[\d+\] Μετρητά\n    \[x\] \n\[\d+\] Κάρτα\n    \[ \]", Presenter.Screen);
			Tap("Κάρτα");
			Shows("] Κάρτα\n");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Tap("imgBack"); WaitFor("== ItemsPage");
			Tap("imgShopping"); WaitFor("== OrderPage");
			Shows("] Κάρτα\n"); // a new basket page reads it from Preferences
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void DateRulesRefuseDecemberSaturdayDeliveryAndSundayAndAnAcceptedSlotShows()
		{
			Launch();
			OpenBasket();
			// 22 December of next year is refused whatever its weekday.
			PickDate(new DateTime(DateTime.Today.Year + 1, 12, 22));
			Alert("21/12 εως 31/12");
			var saturday = Next(DayOfWeek.Saturday);
			PickDate(saturday);
			Alert("Delivery το Σάββατο");
			PickDate(Next(DayOfWeek.Sunday));
			Alert("την Κυριακή");
			// Switching to take-away lifts the Saturday refusal for the same date.
			Tap("Delivery"); Tap("TakeAway");
			PickDate(saturday);
			Shows("-- picker", "1: 13 14 15 16 17 18 19 20 21 22 23\n"); // Saturday's hours
			// Sends the hour and minute to the time picker.
			Answer("14 30");
			Shows("] " + saturday.ToString("dd/MM/yyyy") + " 14:30\n");
			Assert.Empty(Presenter.Errors);
		}

		// A closing hour on the hour offers its minute 00 alone.
		[Fact]
		public void TheTimePickerOffersNoMinutePastTheClosingTime()
		{
			var day = new List<ScheduleClass> { new ScheduleClass { OpeningTime = new TimeSpan(9, 30, 0), ClosingTime = new TimeSpan(14, 0, 0) } };
			// Index [1] of GetHours holds the minutes for hour 14. Closing is 14:00, so "00" is
			// the only one offered.
			Assert.Equal(new[] { "00" }, new DateTimeHelper().GetHours(day, 14)[1] as IEnumerable<object>);
		}

		// Today can be picked only when the date rules admit it (take-away, not Sunday, not 21-31 December):
		// on a Sunday here the test moves to a time zone where today is Saturday or Monday.
		[Fact]
		public void ASlotLessThanTwoHoursAheadIsRefused()
		{
			var zone = Environment.GetEnvironmentVariable("TZ");
			try
			{
				// Kiritimati is far ahead of UTC and Pago Pago far behind. The second zone is
				// tried only if the first still gives Sunday, so one of them moves today off
				// Sunday.
				foreach (var other in new[] { "Pacific/Kiritimati", "Pacific/Pago_Pago" })
					if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
						SetZone(other);
				// From 21 to 31 December today can't be picked, so the rule isn't exercised.
				if (!(DateTime.Now.Month == 12 && DateTime.Now.Day >= 21))
					TwoHourRule(DateTime.Now);
			}
			finally { SetZone(zone); }
		}

		static void SetZone(string zone)
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			// Without clearing the cache, DateTime.Now keeps using the old zone.
			TimeZoneInfo.ClearCachedData();
		}

		static void TwoHourRule(DateTime now)
		{
			Launch();
			// Today open all day, so the current hour is in the picker.
			Post(Store.Url, "standin/stores/30", "{\"Schedules\":[{\"DayOfWeek\":" + (int)now.DayOfWeek + ",\"OpeningTime\":\"00:00:00\",\"ClosingTime\":\"23:59:00\"}]}");
			OpenBasket();
			Tap("Delivery"); Tap("TakeAway");
			PickDate(now);
			Shows("-- picker");
			// Half past the current hour is less than two hours ahead, so the slot must be
			// refused.
			Answer(now.Hour + " 30");
			Alert("δύο ωρών");
			Shows("] " + Slot + "\n");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void SendingCashUploadsTheOrderAndTheStoresAcceptanceShowsSuccess()
		{
			Launch();
			OpenBasket(6); // 10.50€ - 10% = 9.45€, over zone Κέντρο's minimum 8
			Tap(Send);
			// Sending checks the customer first, then the slot, and only then asks for
			// confirmation.
			Alert("Καταχωρήστε τα στοιχεία σας");
			Customer("Κέντρο");
			Tap(Send);
			Alert(Slot);
			var monday = Next(DayOfWeek.Monday);
			PickDate(monday);
			Answer("14 30");
			Tap(Send);
			WaitFor("Να σταλεί η παραγγελία;");
			// Output is captured because the loading dialog only shows briefly before PendingPage
			// replaces it.
			var shown = new StringWriter();
			Presenter.Out = shown;
			try
			{
				Answer("OK");
				WaitFor("== PendingPage");
			}
			finally { Presenter.Out = Console.Out; }
			Assert.Contains("== LoadingDialog ==\nΠαρακαλώ περιμένετε...", shown.ToString());
			// A successful upload empties the local basket.
			Assert.Equal(0, Lines());
			var lines = JArray.Parse(Get(Store.Url, "standin/orders"))[0]["Lines"];
			Assert.Equal(2, lines.Count());
			foreach (var line in lines)
			{
				Assert.Equal(30, (int)line["StoreID"]);
				Assert.Equal("Nikos|6912345678|Egnatia 5|Κέντρο|1|8", string.Join("|", new[] { "CustomerName", "CustomerPhone", "CustomerAddress", "CustomerLocation", "PaymentMethod", "RetailDelivery" }.Select(k => (string)line[k])));
				// 14.5 hours after midnight is the 14:30 picked.
				Assert.Equal(monday.AddHours(14.5), (DateTime)line["DeliveryDateTime"]);
				Assert.Equal(0, (int)line["Printed"]);
			}
			// Back on PendingPage keeps the page.
			Back();
			Assert.StartsWith("== PendingPage", Presenter.Screen);
			Post(Store.Url, "standin/orders/last/accept?minutes=45");
			WaitFor("Επιτυχία");
			Shows("Η παραγγελία σας έρχεται σε 45'");
			Back();
			Assert.StartsWith("== SuccessPage", Presenter.Screen);
			Tap("Επιστροφή στην αρχική");
			WaitFor("== MainPage2");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void AFailedUploadKeepsTheBasketAndTheStoresRejectionShowsTheWarning()
		{
			Launch();
			OpenBasket(6);
			Customer("Κέντρο");
			PickDate(Next(DayOfWeek.Monday));
			Answer("14 30");
			Post(Store.Url, "standin/stores/30", "{\"Status\":false}"); // the store closed meanwhile: the back end refuses the order
			Tap(Send); WaitFor("-- alert"); Answer("OK");
			// A refused upload keeps the user on OrderPage and keeps both basket rows.
			Alert("Σφάλμα στην αποστολή της παραγγελίας");
			Assert.StartsWith("== OrderPage", Presenter.Screen);
			Shows("Coca-Cola 330ml");
			Assert.Equal(2, Lines());
			Post(Store.Url, "standin/stores/30", "{\"Status\":true}");
			Tap(Send); WaitFor("-- alert"); Answer("OK");
			WaitFor("== PendingPage");
			// Rejecting the reopened store's order turns the waiting page into the failure
			// message.
			Post(Store.Url, "standin/orders/last/reject");
			WaitFor("Αποτυχία");
			Shows("Η παραγγελία σας απορρίφθηκε.");
			Assert.Empty(Presenter.Errors);
		}
	}
}
