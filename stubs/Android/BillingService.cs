// Stand-in for the activity's in-app billing service: a device where billing is unavailable.
// Setup finishes when started, with a failed result; purchase and consume finish with
// BILLING_UNAVAILABLE (3); nothing is owned.
namespace Stubs.Android
{
	public class BillingService
	{
		const int BillingUnavailable = 3;

		bool setupFinished;
		bool inventoryFinished;
		bool purchaseFinished;
		bool consumeFinished;
		int purchaseResult;
		int consumeResult;

		public void inAppBillingInit(Activity activity, string publicKey)
		{
		}

		public void inAppBillingRelease()
		{
			setupFinished = inventoryFinished = purchaseFinished = consumeFinished = false;
		}

		public void startSetup()
		{
			setupFinished = true;
		}

		public void startInventorySetup()
		{
			inventoryFinished = true;
		}

		public void startPurchaseFlow(Activity activity, string sku, int requestCode, string payload)
		{
			purchaseFinished = true;
			purchaseResult = BillingUnavailable;
		}

		public void startConsume()
		{
			consumeFinished = true;
			consumeResult = BillingUnavailable;
		}

		public void startConsumeById(string productId)
		{
			startConsume();
		}

		public bool checkPurchase() { return false; }
		public bool checkInventoryPurchase(string sku) { return false; }

		public string getPurchaseString() { return null; }
		public string getPurchaseOrderId() { return null; }
		public string getPurchaseSignature() { return null; }
		public string getConsumePurchaseString() { return null; }
		public string getConsumePurchaseOrderId() { return null; }

		public bool getInAppSupported() { return false; }
		public bool getSubscriptionsSupported() { return false; }
		public bool getSetupFinished() { return setupFinished; }
		public bool getSetupResult() { return false; }
		public bool getInventoryFinished() { return inventoryFinished; }
		public bool getPurchaseFinished() { return purchaseFinished; }
		public bool getConsumeFinished() { return consumeFinished; }
		public int getPurchaseResult() { return purchaseResult; }
		public int getConsumeResult() { return consumeResult; }
	}
}
