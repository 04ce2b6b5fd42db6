// Stand-in for the Adyen library's Nexo messages: only what a payment needs.
using Adyen.EcommLibrary.Model.Nexo.Message;

namespace Adyen.EcommLibrary.Model.Nexo
{
    public class MessageHeader
    {
        public string ServiceID { get; set; }
        public string SaleID { get; set; }
        public string POIID { get; set; }
    }

    public class SaleToPOIRequest
    {
        public MessageHeader MessageHeader { get; set; }
        public PaymentRequest PaymentRequest { get; set; }
    }

    public class SaleToPOIResponse
    {
        public MessageHeader MessageHeader { get; set; }
        public PaymentResponse PaymentResponse { get; set; }
    }
}

namespace Adyen.EcommLibrary.Model.Nexo.Message
{
    /// <summary>
    /// The Adyen library nests Currency and RequestedAmount in PaymentTransaction.AmountsReq; this
    /// stub holds them directly.
    /// </summary>
    public class PaymentRequest
    {
        public string Currency { get; set; }
        public decimal RequestedAmount { get; set; }
    }

    public class PaymentResponse
    {
        public string Result { get; set; }
        public decimal AuthorizedAmount { get; set; }
    }
}
