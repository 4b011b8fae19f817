using System.IO;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SelfOrder.Tests.AppHarness;

namespace SelfOrder.Tests
{
	// Issue 9: the store list, main menu, contact, about and catalogue screens. The start does not reach
	// them in this build, so each test pushes the page as its caller does (MainPage2 pushes StoresPage,
	// StartingPage shows MainPage, whose tiles open the others) and drives it through the presenter.
	public class ScreensTests
	{
		// Launches (after the server edits in json, if any) and opens MainPage once its tiles took their place.
		static void OpenMainPage(string storeJson = null)
		{
			Launch();
			if (storeJson != null)
				Post(Store.Url, "standin/stores/30", storeJson);
			Presenter.Loop.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(new MainPage()));
			Assert.True(SpinWait.SpinUntil(() => Presenter.Screen.StartsWith("== MainPage:"), 10000));
			Assert.DoesNotContain("[1]", Presenter.Screen); // the grid takes taps only once the tiles slid in
			WaitFor("[6] Σχετικά");
		}

		static void TileOpens(string tile, string page, params string[] shown)
		{
			OpenMainPage();
			Tap(tile);
			WaitFor("== " + page);
			foreach (var text in shown)
				WaitFor(text);
			Tap("imgBack");
			WaitFor("== MainPage:");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void MainPageSwitchesLanguageAndOrdersFromTheStore()
		{
			OpenMainPage();
			Tap("Γλώσσα");
			var screen = Answer("English");
			Assert.Contains("New Order", screen);
			Assert.Contains("[4] Products", screen);
			Tap("Language");
			Assert.Contains("[2] Επικοινωνία", Answer("Ελληνικά"));
			Tap("Νέα Παραγγελία");
			WaitFor("== ItemsPage");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void MainPageOrderWarnsOfAClosedStoreAndAsksForACatalog()
		{
			OpenMainPage("{\"Status\":false}");
			Assert.Contains("Το κατάστημα είναι κλειστό", Tap("Νέα Παραγγελία"));
			Assert.StartsWith("== MainPage:", Answer("OK"));
			Post(Store.Url, "standin/stores/30", "{\"Status\":true,\"EnableCatalogs\":true}");
			Assert.Contains("2) Κατάλογος Take-away", Tap("Νέα Παραγγελία"));
			Answer("Κατάλογος Take-away");
			WaitFor("== ItemsPage");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void StoresPageWarnsOfAClosedStoreThenAsksForACatalog()
		{
			Launch();
			Post(Store.Url, "standin/stores/30", "{\"Status\":false,\"EnableCatalogs\":true}");
			Presenter.Loop.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(new StoresPage()));
			WaitFor("Κλειστά");
			Assert.Contains("1) Προβολή μενού", Tap("Skewer Spot"));
			Assert.StartsWith("== StoresPage", Answer("OK"));
			Tap("Skewer Spot");
			Assert.Contains("2) Κατάλογος Take-away", Answer("Προβολή μενού"));
			Assert.StartsWith("== StoresPage", Answer("Άκυρο"));
			Assert.DoesNotContain("--", Presenter.Screen);
			Assert.Contains("Επιλογή καταλόγου", Tap("Skewer Spot")); // the menu choice is remembered
			Answer("Κατάλογος Take-away");
			WaitFor("== ItemsPage");
			Assert.Empty(Presenter.Errors);
		}

		[Fact]
		public void ContactPageCallsAndMailsTheStore()
		{
			var shown = new StringWriter();
			var saved = Presenter.Out;
			Presenter.Out = shown;
			try
			{
				OpenMainPage();
				Tap("Επικοινωνία");
				WaitFor("== ContactPage");
				Tap("Τηλεφωνική");
				Tap("Email");
				Assert.Contains("(the phone opens tel:2310123456)", shown.ToString());
				Assert.Contains("(the phone opens mailto:info@skewerspot.example?subject=", shown.ToString());
				Tap("imgBack");
				WaitFor("== MainPage:");

				// A short number is not dialled; with several stores a sheet chooses whose.
				Post(Store.Url, "standin/stores/30", "{\"Phone\":\"Τηλ: 231012\"}");
				Post(Store.Url, "standin/stores/6", "{\"GroupID\":0,\"StoreID\":30}"); // a second store answers for this store id
				shown.GetStringBuilder().Clear();
				Tap("Επικοινωνία");
				WaitFor("== ContactPage");
				Assert.Contains("2) Noodle Yard", Tap("Τηλεφωνική"));
				Answer("Skewer Spot");
				Assert.DoesNotContain("tel:", shown.ToString());
				Tap("Τηλεφωνική");
				Answer("Noodle Yard");
				Assert.Contains("(the phone opens tel:2310654321)", shown.ToString());
				Assert.Empty(Presenter.Errors);
			}
			finally
			{
				Presenter.Out = saved;
			}
		}

		// Switched off and on again, the behaviour leaves the image's later binding contexts alone.
		[Fact]
		public void GrayscaleBehaviourSwitchedBackOnAddsNoMoreTransformations()
		{
			FormsTestPlatform.Init();
			var image = new FFImageLoading.Forms.CachedImage();
			SelfOrder.Models.GrayscaleTransformationBehavior.SetAttachBehavior(image, false);
			image.BindingContext = 1;
			Assert.Single(image.Transformations);
			SelfOrder.Models.GrayscaleTransformationBehavior.SetAttachBehavior(image, true);
			image.BindingContext = 2;
			Assert.Single(image.Transformations);
		}

		[Fact]
		public void AboutPageShowsTheStoresAboutText() => TileOpens("Σχετικά", "AboutPage", "Skewer Spot", "Από το 1998 ψήνουμε στα κάρβουνα.");

		[Fact]
		public void AboutStoresPageShowsTheStoresDetails() => TileOpens("Καταστήματα", "AboutStoresPage", "Skewer Spot", "Σουβλάκια και ψητά στα κάρβουνα");

		[Fact]
		public void InventoryCatalogPageListsTheMenuByCategory() =>
			TileOpens("Προϊόντα", "InventoryCatalogPage", "Σουβλάκια\nΠίτα γύρος χοιρινός\n3.50€", "Μερίδες\nΜερίδα γύρος\n8.00€", "Γλυκά\nΤούρτα γενεθλίων\n25.00€");
	}
}
