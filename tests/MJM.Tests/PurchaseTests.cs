/*
 * Checks that a started purchase never completes in this setup. After 120 engine frames the
 * completion handler has not fired, no purchased transaction exists, the manager is not ready for
 * business, and the product has no price.
 */
using MJM.InAppPurchase;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class PurchaseTests : EngineTest
    {
        [Fact]
        public void APurchaseIsNeverCompletedWhileTheStoreAnswersUnpaid()
        {
            int completed = 0;
            InAppPurchaseManager.Start();
            InAppPurchaseManager.AddBuyProductCompletedEventHandler((id, gold) => completed++);
            var gold100 = new ProductID("gold100", 100);
            InAppPurchaseManager.AddProductID(gold100);

            InAppPurchaseManager.BuyProduct(gold100);
            EngineLoop.Run(120);

            Assert.Equal(0, completed);
            Assert.False(InAppPurchaseManager.HasPurchasedTransaction());
            Assert.False(InAppPurchaseManager.IsReadyForBusiness());
            Assert.Null(InAppPurchaseManager.GetProductInfo(gold100).Price);
        }
    }
}
