/*
 * Drives the whole app through AppHarness's presenter and checks the resulting screen text,
 * warnings and basket rows. Open launches the app, optionally edits the data the store server
 * serves, starts a new order and opens one item's extras page. Every test starts from there.
 * Drawer, Pick, Quantity and Warns read and tap the presenter's screen text. Rows reads the
 * OrderClass table through a fresh database connection, so a test can check what Add stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using SelfOrder.Models;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SelfOrder.Tests.AppHarness;

namespace SelfOrder.Tests
{
	/// <summary>ExtrasPage as ItemsPage and OrderPage open it: its groups, the extras drawer, the quantity, Add into the basket and special offers.</summary>
	public class ExtrasTests
	{
		// start -> MainPage2 new order -> ItemsPage (the store's message answered) -> the item; data changes the served items first.
		static void Open(string item, Action<JObject> data = null)
		{
			// The served data is edited after Launch and before the new order is tapped, so the
			// items fetched afterwards carry the edit.
			Launch();
			// Reaches the server's private data field by reflection; the JObject is changed in
			// place.
			data?.Invoke((JObject)typeof(StoreServer.Server).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Store));
			Tap("Νέα Παραγγελία");
			WaitFor("-- alert");
			// Dismisses the store's message with its first choice.
			Answer("1");
			WaitFor(item);
			Tap(item);
			WaitFor("== ExtrasPage");
		}

		static void Drawer(string group)
		{
			Tap(group);
			WaitFor("-- drawer --");
		}

		// A drawer row by its name: its second mark is the row's own touch.
		static string Pick(string name)
		{
			// Finds the last screen line equal to the name, then walks up to the nearest line that
			// starts with two bracketed numbers. It taps the second one: for "[12] [13]" it sends
			// "tap 13".
			var lines = Presenter.Screen.Split('\n');
			int i = Array.FindLastIndex(lines, l => l.Trim() == name);
			while (!Regex.IsMatch(lines[i], @"^\[\d+\] \[\d+\]"))
				i--;
			return Presenter.Run("tap " + Regex.Matches(lines[i], @"\[(\d+)\]")[1].Groups[1].Value);
		}

		/// <summary>
		/// The quantity is the text on the line right after the one ending in "] -", the minus
		/// button.
		/// </summary>
		static string Quantity => Regex.Match(Presenter.Screen, @"\] -\n(.+)\n").Groups[1].Value;

		/// <summary>
		/// Waits for an alert, checks its text and dismisses it with the first choice.
		/// </summary>
		static void Warns(string text)
		{
			WaitFor("-- alert");
			Assert.Contains(text, Presenter.Screen);
			Answer("1");
		}

		static List<OrderClass> Rows()
		{
			using (var c = Database())
				return c.Table<OrderClass>().ToList();
		}

		/// <summary>
		/// Besides reaching the expected page, Add must leave no presenter errors.
		/// </summary>
		static void Add(string button = "Προσθήκη", string back = "== ItemsPage")
		{
			Tap(button);
			WaitFor(back);
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void ShowsTheItemAndOneRowPerGroupWithItsChoice()
		{
			Open("Πίτα γύρος χοιρινός");
			Assert.Contains("Πίτα γύρος χοιρινός\n[1] Ντομάτα, κρεμμύδι, τζατζίκι, πατάτες\n3.50€", Presenter.Screen);
			Assert.Contains("Ψωμί\n    Υποχρεωτικό", Presenter.Screen);
			Assert.Contains("Υλικά\n    Προαιρετικό", Presenter.Screen);
			Drawer("Ψωμί");
			Pick("Αραβική πίτα");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Assert.Contains("Ψωμί\n    Αραβική πίτα", Presenter.Screen);
			// The total moves from 3.50€ to 3.80€, so this bread adds 0.30€.
			Assert.Contains("3.80€", Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void MultipleChoiceDrawerSavesOnSaveWarnsForUnavailableAndCancelKeepsTheRow()
		{
			Open("Πίτα γύρος χοιρινός");
			Drawer("Υλικά");
			Pick("Ντομάτα");
			Pick("Τυρί");
			Pick("Μπέικον");
			// The unavailable extra only warns and is not picked. Save then lists the unpicked
			// default and the cheese.
			Warns("Το προϊόν δεν είναι διαθέσιμο");
			Tap("Αποθήκευση");
			Assert.Contains("Υλικά\n    Χωρίς Ντομάτα, Τυρί", Presenter.Screen);
			Assert.Contains("4.00€", Presenter.Screen);
			Drawer("Σάλτσες");
			Pick("BBQ");
			// Cancel discards the BBQ pick: the row keeps its placeholder and the total stays
			// 4.00€.
			Tap("Ακύρωση");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Assert.Contains("Σάλτσες (έως 2)\n    Προαιρετικό", Presenter.Screen);
			Assert.Contains("4.00€", Presenter.Screen);
		}

		[Fact]
		public void NameGroupAsksForTheNameAndPhotoGroupForAPicture()
		{
			var photo = Path.Combine(Path.GetTempPath(), "extras-cake.jpg");
			File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
			Open("Τούρτα γενεθλίων");
			Tap("Επιλογή ονόματος");
			WaitFor("-- prompt");
			Answer("Μαρία");
			Assert.Contains("Επιλογή ονόματος\n    Μαρία", Presenter.Screen);
			Tap("Επιλογή φωτογραφίας");
			WaitFor("-- photo");
			// A path that does not exist makes the photo unreadable, which must warn and close the
			// loading popup.
			Answer(photo + ".missing"); // unreadable: a warning, and the loading popup goes
			Warns("Δεν υπάρχει άδεια για τις φωτογραφίες");
			Assert.StartsWith("== ExtrasPage", Presenter.Screen);
			Tap("Επιλογή φωτογραφίας");
			WaitFor("-- photo");
			Answer(photo);
			WaitFor("Επιλογή φωτογραφίας\n    extras-cake.jpg");
			Add();
			var row = Rows().Single();
			Assert.Equal("Μαρία", row.Extras);
			// The file's three bytes are stored in ImageAsByte and the name in Extras.
			Assert.Equal(new byte[] { 1, 2, 3 }, row.ImageAsByte);
		}

		[Fact]
		public void PlusAndMinusStepAWeighedItemWithDecimals()
		{
			Open("Μπριζόλα");
			// A weighed item starts at 0.0. The first plus jumps to 0.5, the next adds 0.25; 7.00€
			// at 0.5 and 10.50€ at 0.75 means 14.00€ per unit. Two minuses from 0.75 stop at 0.5.
			Assert.Equal("0.0", Quantity);
			Tap("+");
			Assert.Equal("0.5", Quantity);
			Assert.Contains("7.00€", Presenter.Screen);
			Tap("+");
			Assert.Equal("0.75", Quantity);
			Assert.Contains("10.50€", Presenter.Screen);
			Tap("-");
			Tap("-");
			Assert.Equal("0.5", Quantity);
		}

		[Fact]
		public void AddStoresOneRowAndTheBasketUpdatesIt()
		{
			Open("Πίτα γύρος χοιρινός");
			Drawer("Ψωμί");
			Pick("Πίτα");
			Drawer("Υλικά");
			Pick("Τυρί");
			Tap("Αποθήκευση");
			Type("Σχόλια για", "χωρίς αλάτι");
			Tap("+");
			Assert.Contains("8.00€", Presenter.Screen);
			Add();
			var row = Rows().Single();
			// Two at 4€ gives the sum of 8€. The discount price of 3.6 is 4 less its 10% discount
			// value, and the extras price is 0.5.
			Assert.Equal((2m, 4m, 0.5m, 3.6m, 10m, 8m), (row.Quantity, row.Price, row.ExtrasPrice, row.DiscountPrice, row.DiscountValue, row.SumPrice));
			Assert.Equal(("Πίτα, Τυρί, χωρίς αλάτι", "χωρίς αλάτι"), (row.Extras, row.Comments));
			Assert.Contains("\"ID\":1304", row.ExtraItemsNames);
			Assert.Contains(JArray.Parse(row.AllExtrasAsJson), x => (int)x["ExtrasItemID"] == 1304 && (bool)x["IsChecked"]);
			Tap("imgShopping");
			WaitFor("== OrderPage");
			// Opens the basket line by its quantity label; the page then offers Ενημέρωση in place
			// of Add.
			Tap("x2");
			WaitFor("Ενημέρωση");
			Assert.Contains("Υλικά\n    Τυρί", Presenter.Screen);
			Tap("-");
			Add("Ενημέρωση", "== OrderPage");
			var updated = Rows().Single();
			// The same id with quantity 1 and sum 4 shows the row was updated, not added.
			Assert.Equal((row.id, 1m, 4m), (updated.id, updated.Quantity, updated.SumPrice));
		}

		[Fact]
		public void SpecialOfferOpensANestedPageForTheOptionWhoseAddWritesBack()
		{
			Open("Πίτα + αναψυκτικό");
			Drawer("Σουβλάκι");
			Pick("Πίτα κοτόπουλο");
			WaitFor("==\nΠίτα κοτόπουλο");
			Drawer("Σάλτσα");
			Pick("Μουστάρδα");
			Add(back: "Σουβλάκι\n    Πίτα κοτόπουλο: Μουστάρδα");
			Assert.Contains("5.00€", Presenter.Screen);
			Drawer("Αναψυκτικό");
			Pick("Coca-Cola 330ml");
			WaitFor("==\nCoca-Cola 330ml");
			Add(back: "Αναψυκτικό\n    Coca-Cola 330ml");
			Add("Στο καλάθι");
			var row = Rows().Single();
			// Extras joins each option's text with CRLF; the offer's price is 5.
			Assert.Equal(("Πίτα κοτόπουλο: Μουστάρδα\r\nCoca-Cola 330ml", 5m), (row.Extras, row.Price));
		}

		// Plus jumps from zero to the minimum and stops at the maximum; a choice with its own limits resets the quantity.
		[Fact]
		public void QuantityFollowsTheItemsAndTheChoicesLimits()
		{
			Open("Καλαμάκι χοιρινό");
			Tap("+");
			// Plus from zero jumps straight to the minimum of 2. Nine more taps would reach 11 but
			// stop at 10.
			Assert.Equal("2", Quantity);
			for (int i = 0; i < 9; i++)
				Tap("+");
			Assert.Equal("10", Quantity);
			Open("Μπριζόλα");
			Drawer("Κοπή");
			Pick("Οικογενειακή");
			Assert.Equal("0.0", Quantity);
			for (int i = 0; i < 6; i++)
				Tap("+");
			// The chosen cut resets the quantity to 0.0. Six taps end at 3.0 and a minus gives
			// 2.5, a step of 0.5.
			Assert.Equal("3.0", Quantity);
			Tap("-");
			Assert.Equal("2.5", Quantity);
		}

		[Fact]
		public void AddWarnsForUnderTheMinimumZeroQuantityOrAnEmptyRequiredGroup()
		{
			Open("Καλαμάκι χοιρινό");
			Tap("Προσθήκη");
			Warns("Ελάχιστη ποσότητα: 2");
			// Marks item 402 as weighed, so it opens with quantity zero and Add must refuse it.
			Open("Πορτοκαλάδα", data => data.SelectToken("$..Items[?(@.InventoryItemID == 402)]")["Weight"] = true);
			Tap("Προσθήκη");
			Warns("Η ποσότητα δεν μπορεί να είναι μηδέν");
			Open("Πίτα γύρος χοιρινός");
			Tap("Προσθήκη");
			Warns("Συμπληρώστε τα υποχρεωτικά πεδία");
			Assert.Contains("== ExtrasPage", Presenter.Screen);
			// None of the refused Adds stored a row.
			Assert.Empty(Rows());
			// A failed save (the basket locked by another connection) warns, and Add works again after it.
			Drawer("Ψωμί");
			Pick("Πίτα");
			using (var other = Database())
			{
				// An exclusive transaction on a second connection makes the app's save fail with a
				// "locked" message until it is rolled back.
				other.Execute("begin exclusive");
				Tap("Προσθήκη");
				Warns("locked");
				other.Execute("rollback");
			}
			Add();
			Assert.Single(Rows());
		}

		// A multiple-choice group stops at MaxItemSelection; a required single choice stays picked, an optional one can be unpicked.
		[Fact]
		public void MaxSelectionAndSingleChoiceUnpicking()
		{
			Open("Πίτα γύρος χοιρινός");
			Drawer("Σάλτσες");
			Pick("Κέτσαπ");
			Pick("Μουστάρδα");
			Pick("Μαγιονέζα");
			// The third sauce exceeds the limit of 2; it warns and is not kept, as the saved row
			// shows.
			Warns("Δεν επιτρέπονται πάνω από 2 επιλογές");
			Tap("Αποθήκευση");
			Assert.Contains("Σάλτσες (έως 2)\n    Κέτσαπ, Μουστάρδα", Presenter.Screen);
			Drawer("Ψωμί");
			Pick("Πίτα");
			Drawer("Ψωμί");
			// Picking the chosen required bread again closes the drawer and keeps it.
			Pick("Πίτα");
			Assert.DoesNotContain("-- drawer", Presenter.Screen);
			Assert.Contains("Ψωμί\n    Πίτα", Presenter.Screen);
			Drawer("Ψήσιμο πίτας");
			Pick("Τραγανή");
			Drawer("Ψήσιμο πίτας");
			// Picking the chosen optional bake again unpicks it, and the drawer stays open.
			Pick("Τραγανή");
			Assert.Contains("-- drawer", Presenter.Screen);
			Tap("Αποθήκευση");
			Assert.Contains("Ψήσιμο πίτας\n    Προαιρετικό", Presenter.Screen);
		}

		// Μεγάλη sets price column 2 and catalogue 2: the other extras take Price2, and a checked extra disabled there is cleared.
		[Fact]
		public void AnExtraWithADefaultPriceAndCatalogueChangesTheOthers()
		{
			Open("Μερίδα γύρος");
			Drawer("Έξτρα");
			Assert.Contains("Τυρί\n        0.50€", Presenter.Screen);
			Pick("Μισή πίτα");
			Tap("Αποθήκευση");
			Assert.Contains("Έξτρα\n    Μισή πίτα", Presenter.Screen);
			Drawer("Μέγεθος");
			Pick("Μεγάλη");
			// Choosing Μεγάλη clears the half-pitta pick, which is absent from the second
			// catalogue.
			Assert.Contains("Έξτρα\n    Προαιρετικό", Presenter.Screen);
			Assert.Contains("11.00€", Presenter.Screen);
			Drawer("Έξτρα");
			Assert.Contains("Τυρί\n        0.80€", Presenter.Screen);
			Assert.Contains("Πατάτες\n        1.50€", Presenter.Screen);
			Assert.DoesNotContain("Μισή πίτα", Presenter.Screen);
			Pick("Τυρί");
			Tap("Αποθήκευση");
			// The total rises from 11.00€ to 11.80€ by cheese's second-column price of 0.80€.
			Assert.Contains("11.80€", Presenter.Screen);
			// Κανονική (index 0) puts the first price column and catalogue back.
			Drawer("Μέγεθος");
			Pick("Κανονική");
			Assert.Contains("8.50€", Presenter.Screen);
			Drawer("Έξτρα");
			Assert.Contains("Τυρί\n        0.50€", Presenter.Screen);
			Assert.Contains("Μισή πίτα", Presenter.Screen);
		}

		// Ψήσιμο πίτας is linked to Χωρίς ψωμί: disabled while Ψωμί is empty or that extra is chosen, and then cleared.
		[Fact]
		public void AGroupLinkedByDisabledByInventoryItemIsClearedAndDisabled()
		{
			Open("Πίτα γύρος χοιρινός");
			// The label sits on a line without a "] " touch mark, so the group cannot be tapped.
			Assert.Contains("\nΨήσιμο πίτας\nΠροαιρετικό", Presenter.Screen);
			Drawer("Ψωμί");
			Pick("Πίτα");
			Drawer("Ψήσιμο πίτας");
			Pick("Τραγανή");
			Assert.Contains("] Ψήσιμο πίτας\n    Τραγανή", Presenter.Screen);
			Drawer("Ψωμί");
			Pick("Χωρίς ψωμί (σε μπολ)");
			Assert.Contains("\nΨήσιμο πίτας\nΠροαιρετικό", Presenter.Screen);
			Add();
			// Only the bread is stored, because the bake pick was cleared.
			Assert.Equal("Χωρίς ψωμί (σε μπολ)", Rows().Single().Extras);
		}

		// An option without its own extras is fetched from the server; leaving its page by back puts the previous choice back.
		[Fact]
		public void NestedOfferPageFromTheServerWritesBackAndBackRestoresThePreviousChoice()
		{
			Open("Πίτα + αναψυκτικό");
			Drawer("Σουβλάκι");
			Pick("Πίτα γύρος χοιρινός");
			WaitFor("==\nΠίτα γύρος χοιρινός");
			Drawer("Ψωμί");
			Pick("Αραβική πίτα");
			Add(back: "Σουβλάκι\n    Πίτα γύρος χοιρινός: Αραβική πίτα");
			Assert.Contains("4.80€", Presenter.Screen);
			Drawer("Σουβλάκι");
			Pick("Πίτα κοτόπουλο");
			WaitFor("==\nΠίτα κοτόπουλο");
			// Leaving the nested page by back drops the chicken pick and restores the earlier
			// option text.
			Back();
			WaitFor("Σουβλάκι\n    Πίτα γύρος χοιρινός: Αραβική πίτα");
			Drawer("Αναψυκτικό");
			Pick("Πορτοκαλάδα 330ml");
			WaitFor("==\nΠορτοκαλάδα 330ml");
			Add(back: "Αναψυκτικό\n    Πορτοκαλάδα 330ml");
			Add("Στο καλάθι");
			var row = Rows().Single();
			// Price 4.8 is the total shown after the first option was written back.
			Assert.Equal(("Πίτα γύρος χοιρινός: Αραβική πίτα\r\nΠορτοκαλάδα 330ml", 4.8m), (row.Extras, row.Price));
		}
	}
}
