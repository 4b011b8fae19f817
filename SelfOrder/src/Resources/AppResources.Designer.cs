namespace SelfOrder.Resources {
    /// <summary>
    ///   Μια δυνατά τυποποιημένη κλάση πόρων, για την αναζήτηση τοπικοποιημένων συμβολοσειρών κ.λπ.
    /// </summary>
    // Αυτή η κλάση δημιουργήθηκε αυτόματα από την κλάση StronglyTypedResourceBuilder
    // με χρήση εργαλείου όπως το ResGen ή το Visual Studio.
    // Για να προσθέσετε ή να αφαιρέσετε ένα μέλος, επεξεργαστείτε το αρχείο .ResX και, στη συνέχεια, εκτελέστε πάλι το ResGen
    // με την επιλογή /str ή δημιουργήστε ξανά το έργο σας του VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Επιστρέφει την προσωπική προσωρινή μνήμη ResourceManager που χρησιμοποιείται από αυτή την κλάση.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelfOrder.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Παρέχει την προεπιλογή για τη λειτουργία Επιστροφή για όλους τους πόρους συμβολοσειρών αυτής
        ///   της κλάσης λειτουργίας επισήμανσης, χρησιμοποιώντας την τρέχουσα τιμή Thread.CurrentUICulture της τρέχουσας
        ///   νήματος.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        internal static string AddANewCard {
            get {
                return ResourceManager.GetString("AddANewCard", resourceCulture);
            }
        }
        
        internal static string AddressOutOfBounds {
            get {
                return ResourceManager.GetString("AddressOutOfBounds", resourceCulture);
            }
        }
        
        internal static string AddToCart {
            get {
                return ResourceManager.GetString("AddToCart", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string CancelSelection {
            get {
                return ResourceManager.GetString("CancelSelection", resourceCulture);
            }
        }
        
        internal static string CanNotSelectMoreThan {
            get {
                return ResourceManager.GetString("CanNotSelectMoreThan", resourceCulture);
            }
        }
        
        internal static string Card {
            get {
                return ResourceManager.GetString("Card", resourceCulture);
            }
        }
        
        internal static string CardCVV {
            get {
                return ResourceManager.GetString("CardCVV", resourceCulture);
            }
        }
        
        internal static string CardCVVIsNotRight {
            get {
                return ResourceManager.GetString("CardCVVIsNotRight", resourceCulture);
            }
        }
        
        internal static string CardEmail {
            get {
                return ResourceManager.GetString("CardEmail", resourceCulture);
            }
        }
        
        internal static string CardError {
            get {
                return ResourceManager.GetString("CardError", resourceCulture);
            }
        }
        
        internal static string CardErrorText {
            get {
                return ResourceManager.GetString("CardErrorText", resourceCulture);
            }
        }
        
        internal static string CardExpDateTime {
            get {
                return ResourceManager.GetString("CardExpDateTime", resourceCulture);
            }
        }
        
        internal static string CardExpDateTimeIsNotRight {
            get {
                return ResourceManager.GetString("CardExpDateTimeIsNotRight", resourceCulture);
            }
        }
        
        internal static string CardHolderName {
            get {
                return ResourceManager.GetString("CardHolderName", resourceCulture);
            }
        }
        
        internal static string CardInfoTitle {
            get {
                return ResourceManager.GetString("CardInfoTitle", resourceCulture);
            }
        }
        
        internal static string CardMobile {
            get {
                return ResourceManager.GetString("CardMobile", resourceCulture);
            }
        }
        
        internal static string CardNumber {
            get {
                return ResourceManager.GetString("CardNumber", resourceCulture);
            }
        }
        
        internal static string CardNumberIsNotRight {
            get {
                return ResourceManager.GetString("CardNumberIsNotRight", resourceCulture);
            }
        }
        
        internal static string CardSave {
            get {
                return ResourceManager.GetString("CardSave", resourceCulture);
            }
        }
        
        internal static string CardSaveInfo {
            get {
                return ResourceManager.GetString("CardSaveInfo", resourceCulture);
            }
        }
        
        internal static string CardValidationTitle {
            get {
                return ResourceManager.GetString("CardValidationTitle", resourceCulture);
            }
        }
        
        internal static string Cash {
            get {
                return ResourceManager.GetString("Cash", resourceCulture);
            }
        }
        
        internal static string CatalogSelection {
            get {
                return ResourceManager.GetString("CatalogSelection", resourceCulture);
            }
        }
        
        internal static string Choices {
            get {
                return ResourceManager.GetString("Choices", resourceCulture);
            }
        }
        
        internal static string ChoosenAddressIsOutOfBounds1 {
            get {
                return ResourceManager.GetString("ChoosenAddressIsOutOfBounds1", resourceCulture);
            }
        }
        
        internal static string ChoosenAddressIsOutOfBounds2 {
            get {
                return ResourceManager.GetString("ChoosenAddressIsOutOfBounds2", resourceCulture);
            }
        }
        
        internal static string ClosedStores {
            get {
                return ResourceManager.GetString("ClosedStores", resourceCulture);
            }
        }
        
        internal static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        internal static string ContinueOrdering {
            get {
                return ResourceManager.GetString("ContinueOrdering", resourceCulture);
            }
        }
        
        internal static string CreditCard {
            get {
                return ResourceManager.GetString("CreditCard", resourceCulture);
            }
        }
        
        internal static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        internal static string CustomerArea {
            get {
                return ResourceManager.GetString("CustomerArea", resourceCulture);
            }
        }
        
        internal static string CustomerCity {
            get {
                return ResourceManager.GetString("CustomerCity", resourceCulture);
            }
        }
        
        internal static string CustomerFloorBell {
            get {
                return ResourceManager.GetString("CustomerFloorBell", resourceCulture);
            }
        }
        
        internal static string CustomerFloorNumber {
            get {
                return ResourceManager.GetString("CustomerFloorNumber", resourceCulture);
            }
        }
        
        internal static string CustomerInfoTitle {
            get {
                return ResourceManager.GetString("CustomerInfoTitle", resourceCulture);
            }
        }
        
        internal static string CustomerName {
            get {
                return ResourceManager.GetString("CustomerName", resourceCulture);
            }
        }
        
        internal static string CustomerNumber {
            get {
                return ResourceManager.GetString("CustomerNumber", resourceCulture);
            }
        }
        
        internal static string CustomerPhoneNumber {
            get {
                return ResourceManager.GetString("CustomerPhoneNumber", resourceCulture);
            }
        }
        
        internal static string CustomerPostalCode {
            get {
                return ResourceManager.GetString("CustomerPostalCode", resourceCulture);
            }
        }
        
        internal static string CustomerRegister {
            get {
                return ResourceManager.GetString("CustomerRegister", resourceCulture);
            }
        }
        
        internal static string CustomerStreet {
            get {
                return ResourceManager.GetString("CustomerStreet", resourceCulture);
            }
        }
        
        internal static string DateTimeRange {
            get {
                return ResourceManager.GetString("DateTimeRange", resourceCulture);
            }
        }
        
        internal static string DefaultCreditCardNotFound {
            get {
                return ResourceManager.GetString("DefaultCreditCardNotFound", resourceCulture);
            }
        }
        
        internal static string DeliveryDateTime {
            get {
                return ResourceManager.GetString("DeliveryDateTime", resourceCulture);
            }
        }
        
        internal static string DeliveryDateTimeEmpty {
            get {
                return ResourceManager.GetString("DeliveryDateTimeEmpty", resourceCulture);
            }
        }
        
        internal static string DeliveryDateTimeRange {
            get {
                return ResourceManager.GetString("DeliveryDateTimeRange", resourceCulture);
            }
        }
        
        internal static string DeviceHaveNotRights {
            get {
                return ResourceManager.GetString("DeviceHaveNotRights", resourceCulture);
            }
        }
        
        internal static string DeviceNotSupportPhotos {
            get {
                return ResourceManager.GetString("DeviceNotSupportPhotos", resourceCulture);
            }
        }
        
        internal static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }
        
        internal static string ErrorOnCreditCard {
            get {
                return ResourceManager.GetString("ErrorOnCreditCard", resourceCulture);
            }
        }
        
        internal static string ErrorOnSendingOrder {
            get {
                return ResourceManager.GetString("ErrorOnSendingOrder", resourceCulture);
            }
        }
        
        internal static string ExtrasComments {
            get {
                return ResourceManager.GetString("ExtrasComments", resourceCulture);
            }
        }
        
        internal static string FillAllMandatoryFields {
            get {
                return ResourceManager.GetString("FillAllMandatoryFields", resourceCulture);
            }
        }
        
        internal static string FinalTotal {
            get {
                return ResourceManager.GetString("FinalTotal", resourceCulture);
            }
        }
        
        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        internal static string ItemIsNotAvailable {
            get {
                return ResourceManager.GetString("ItemIsNotAvailable", resourceCulture);
            }
        }
        
        internal static string MainPage2_Catalog {
            get {
                return ResourceManager.GetString("MainPage2_Catalog", resourceCulture);
            }
        }
        
        internal static string MainPage2_MenuNavigation {
            get {
                return ResourceManager.GetString("MainPage2_MenuNavigation", resourceCulture);
            }
        }
        
        internal static string MainPage2_NewOrder {
            get {
                return ResourceManager.GetString("MainPage2_NewOrder", resourceCulture);
            }
        }
        
        internal static string MinimumDateTimeMessage {
            get {
                return ResourceManager.GetString("MinimumDateTimeMessage", resourceCulture);
            }
        }
        
        internal static string MinimumQuantity {
            get {
                return ResourceManager.GetString("MinimumQuantity", resourceCulture);
            }
        }
        
        internal static string NonRequiredField {
            get {
                return ResourceManager.GetString("NonRequiredField", resourceCulture);
            }
        }
        
        internal static string NotSuccessfulText {
            get {
                return ResourceManager.GetString("NotSuccessfulText", resourceCulture);
            }
        }
        
        internal static string NotSuccessfulTitle {
            get {
                return ResourceManager.GetString("NotSuccessfulTitle", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OpenedStores {
            get {
                return ResourceManager.GetString("OpenedStores", resourceCulture);
            }
        }
        
        internal static string OrderNumberText {
            get {
                return ResourceManager.GetString("OrderNumberText", resourceCulture);
            }
        }
        
        internal static string OrderTitle {
            get {
                return ResourceManager.GetString("OrderTitle", resourceCulture);
            }
        }
        
        internal static string PaymentMethod {
            get {
                return ResourceManager.GetString("PaymentMethod", resourceCulture);
            }
        }
        
        internal static string PaymentMethodTitle {
            get {
                return ResourceManager.GetString("PaymentMethodTitle", resourceCulture);
            }
        }
        
        internal static string PendingText {
            get {
                return ResourceManager.GetString("PendingText", resourceCulture);
            }
        }
        
        internal static string PendingTitle {
            get {
                return ResourceManager.GetString("PendingTitle", resourceCulture);
            }
        }
        
        internal static string PhoneNumberIsNotRight {
            get {
                return ResourceManager.GetString("PhoneNumberIsNotRight", resourceCulture);
            }
        }
        
        internal static string PleaseSelecteDateTime {
            get {
                return ResourceManager.GetString("PleaseSelecteDateTime", resourceCulture);
            }
        }
        
        internal static string PleaseSelectNewRegister {
            get {
                return ResourceManager.GetString("PleaseSelectNewRegister", resourceCulture);
            }
        }
        
        internal static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        internal static string RecentOrderContent {
            get {
                return ResourceManager.GetString("RecentOrderContent", resourceCulture);
            }
        }
        
        internal static string RecentOrderTitle {
            get {
                return ResourceManager.GetString("RecentOrderTitle", resourceCulture);
            }
        }
        
        internal static string RemainingAmount {
            get {
                return ResourceManager.GetString("RemainingAmount", resourceCulture);
            }
        }
        
        internal static string RequiredField {
            get {
                return ResourceManager.GetString("RequiredField", resourceCulture);
            }
        }
        
        internal static string RetailDelivery {
            get {
                return ResourceManager.GetString("RetailDelivery", resourceCulture);
            }
        }
        
        internal static string RoomCharge {
            get {
                return ResourceManager.GetString("RoomCharge", resourceCulture);
            }
        }
        
        internal static string RoomNumber {
            get {
                return ResourceManager.GetString("RoomNumber", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string SelectACard {
            get {
                return ResourceManager.GetString("SelectACard", resourceCulture);
            }
        }
        
        internal static string SelectAnArea {
            get {
                return ResourceManager.GetString("SelectAnArea", resourceCulture);
            }
        }
        
        internal static string SelectExpirationMonth {
            get {
                return ResourceManager.GetString("SelectExpirationMonth", resourceCulture);
            }
        }
        
        internal static string SelectExpirationYear {
            get {
                return ResourceManager.GetString("SelectExpirationYear", resourceCulture);
            }
        }
        
        internal static string SelectName {
            get {
                return ResourceManager.GetString("SelectName", resourceCulture);
            }
        }
        
        internal static string SelectNameExample {
            get {
                return ResourceManager.GetString("SelectNameExample", resourceCulture);
            }
        }
        
        internal static string SendingMethod {
            get {
                return ResourceManager.GetString("SendingMethod", resourceCulture);
            }
        }
        
        internal static string SendOrder {
            get {
                return ResourceManager.GetString("SendOrder", resourceCulture);
            }
        }
        
        internal static string SendOrderQuestion {
            get {
                return ResourceManager.GetString("SendOrderQuestion", resourceCulture);
            }
        }
        
        internal static string StartingPriceFrom {
            get {
                return ResourceManager.GetString("StartingPriceFrom", resourceCulture);
            }
        }
        
        internal static string StoreAddress {
            get {
                return ResourceManager.GetString("StoreAddress", resourceCulture);
            }
        }
        
        internal static string StoreDoesNotSupportCreditCard {
            get {
                return ResourceManager.GetString("StoreDoesNotSupportCreditCard", resourceCulture);
            }
        }
        
        internal static string StoreIsClosed {
            get {
                return ResourceManager.GetString("StoreIsClosed", resourceCulture);
            }
        }
        
        internal static string StorePhone {
            get {
                return ResourceManager.GetString("StorePhone", resourceCulture);
            }
        }
        
        internal static string Store {
            get {
                return ResourceManager.GetString("Store", resourceCulture);
            }
        }
        
        internal static string SuccessfulText {
            get {
                return ResourceManager.GetString("SuccessfulText", resourceCulture);
            }
        }
        
        internal static string SuccessfulTitle {
            get {
                return ResourceManager.GetString("SuccessfulTitle", resourceCulture);
            }
        }
        
        internal static string TakeAwayDateTimeRange {
            get {
                return ResourceManager.GetString("TakeAwayDateTimeRange", resourceCulture);
            }
        }
        
        internal static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        internal static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        internal static string VIVA10001 {
            get {
                return ResourceManager.GetString("VIVA10001", resourceCulture);
            }
        }
        
        internal static string VIVA10003 {
            get {
                return ResourceManager.GetString("VIVA10003", resourceCulture);
            }
        }
        
        internal static string VIVA10004 {
            get {
                return ResourceManager.GetString("VIVA10004", resourceCulture);
            }
        }
        
        internal static string VIVA10005 {
            get {
                return ResourceManager.GetString("VIVA10005", resourceCulture);
            }
        }
        
        internal static string VIVA10006 {
            get {
                return ResourceManager.GetString("VIVA10006", resourceCulture);
            }
        }
        
        internal static string VIVA10012 {
            get {
                return ResourceManager.GetString("VIVA10012", resourceCulture);
            }
        }
        
        internal static string VIVA10013 {
            get {
                return ResourceManager.GetString("VIVA10013", resourceCulture);
            }
        }
        
        internal static string VIVA10014 {
            get {
                return ResourceManager.GetString("VIVA10014", resourceCulture);
            }
        }
        
        internal static string VIVA10015 {
            get {
                return ResourceManager.GetString("VIVA10015", resourceCulture);
            }
        }
        
        internal static string VIVA10030 {
            get {
                return ResourceManager.GetString("VIVA10030", resourceCulture);
            }
        }
        
        internal static string VIVA10041 {
            get {
                return ResourceManager.GetString("VIVA10041", resourceCulture);
            }
        }
        
        internal static string VIVA10043 {
            get {
                return ResourceManager.GetString("VIVA10043", resourceCulture);
            }
        }
        
        internal static string VIVA10051 {
            get {
                return ResourceManager.GetString("VIVA10051", resourceCulture);
            }
        }
        
        internal static string VIVA10054 {
            get {
                return ResourceManager.GetString("VIVA10054", resourceCulture);
            }
        }
        
        internal static string VIVA10057 {
            get {
                return ResourceManager.GetString("VIVA10057", resourceCulture);
            }
        }
        
        internal static string VIVA10058 {
            get {
                return ResourceManager.GetString("VIVA10058", resourceCulture);
            }
        }
        
        internal static string VIVA10061 {
            get {
                return ResourceManager.GetString("VIVA10061", resourceCulture);
            }
        }
        
        internal static string VIVA10062 {
            get {
                return ResourceManager.GetString("VIVA10062", resourceCulture);
            }
        }
        
        internal static string VIVA10063 {
            get {
                return ResourceManager.GetString("VIVA10063", resourceCulture);
            }
        }
        
        internal static string VIVA10065 {
            get {
                return ResourceManager.GetString("VIVA10065", resourceCulture);
            }
        }
        
        internal static string VIVA10070 {
            get {
                return ResourceManager.GetString("VIVA10070", resourceCulture);
            }
        }
        
        internal static string VIVA10075 {
            get {
                return ResourceManager.GetString("VIVA10075", resourceCulture);
            }
        }
        
        internal static string VIVA10076 {
            get {
                return ResourceManager.GetString("VIVA10076", resourceCulture);
            }
        }
        
        internal static string VIVA10096 {
            get {
                return ResourceManager.GetString("VIVA10096", resourceCulture);
            }
        }
        
        internal static string VIVA10200 {
            get {
                return ResourceManager.GetString("VIVA10200", resourceCulture);
            }
        }
        
        internal static string VIVA10301 {
            get {
                return ResourceManager.GetString("VIVA10301", resourceCulture);
            }
        }
        
        internal static string VIVA2061 {
            get {
                return ResourceManager.GetString("VIVA2061", resourceCulture);
            }
        }
        
        internal static string VIVA2062 {
            get {
                return ResourceManager.GetString("VIVA2062", resourceCulture);
            }
        }
        
        internal static string VIVA2108 {
            get {
                return ResourceManager.GetString("VIVA2108", resourceCulture);
            }
        }
        
        internal static string VIVAUknownError {
            get {
                return ResourceManager.GetString("VIVAUknownError", resourceCulture);
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        internal static string ZeroQuantity {
            get {
                return ResourceManager.GetString("ZeroQuantity", resourceCulture);
            }
        }
    }
}
