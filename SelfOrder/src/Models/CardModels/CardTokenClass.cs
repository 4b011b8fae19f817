/*
 * Declares four plain data holders with settable string properties: a token, an order code, a
 * transaction ID, and a charge token paired with redirectToACSForm.
 */
namespace SelfOrder.Models.CardModels
{
    public class CardTokenClass
    {
        public string token { get; set; }
    }

    public class OrderCodeClass
    {
        public string orderCode { get; set; }
    }

    public class TransactionClass
    {
        public string transactionId { get; set; }
    }

    public class ChargeTokenClass
    {
        public string chargeToken { get; set; }
        public string redirectToACSForm { get; set; }
    }
}
