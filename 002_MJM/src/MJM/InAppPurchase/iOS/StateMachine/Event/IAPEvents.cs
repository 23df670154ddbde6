/*
 * Defines the events passed to the iOS purchase state machine. Most carry no data; the two
 * request-completed events carry product IDs or product info. DefaultErrorEvent carries a message
 * and a restart delay that defaults to 60 seconds.
 */
using Prj.StateMachine.Event;


namespace MJM.InAppPurchase.iOS.StateMachine.Event
{
    class ProductListRequestCompletedEvent : IEvent
    {
        public ProductID[] ProductIDs { get; set; }
    }

    class ProductInfoListRequestCompletedEvent : IEvent
    {
        public ProductInfo[] Products { get; set; }
    }

    class PaymentTransactionPurchasedEvent : IEvent
    {
    }

    class VerifyReceiptCompletedEvent : IEvent
    {
        
    }

    class DefaultErrorEvent : IEvent
    {
        public string Message;
        public float RestartSecond = 60f;
    }

    class RestartEvent : IEvent
    {
    }
}
