// Stand-in for the activity's in-app billing service: billing is set up and supported, every
// purchase comes back as cancelled by the user (-1005) and no product is owned. Setup finishes
// when started and fetches the inventory with it; consuming succeeds. Only a test's own call to
// AnswerPaid or AnswerOwned changes those answers.
using System.Collections.Generic;

namespace Stubs.Android
{
	public class BillingService
	{
		const int ResultOk = 0;
		const int ItemAlreadyOwned = 7;
		const int UserCancelled = -1005;

		static bool paid;
		static readonly HashSet<string> owned = new HashSet<string>();

		/// <summary>For tests only: purchases from now on are paid (true) or cancelled (false).</summary>
		public static void AnswerPaid(bool isPaid)
		{
			paid = isPaid;
		}

		/// <summary>For tests only: the store owns this product (true) or not (false); an owned
		/// product is found by the inventory and its purchase answers "already owned".</summary>
		public static void AnswerOwned(string sku, bool isOwned)
		{
			if (isOwned) owned.Add(sku);
			else owned.Remove(sku);
		}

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
			inventoryFinished = true;
		}

		public void startInventorySetup()
		{
			inventoryFinished = true;
		}

		public void startPurchaseFlow(Activity activity, string sku, int requestCode, string payload)
		{
			purchaseFinished = true;
			purchaseResult = owned.Contains(sku) ? ItemAlreadyOwned : paid ? ResultOk : UserCancelled;
		}

		public void startConsume()
		{
			consumeFinished = true;
			consumeResult = ResultOk;
		}

		public void startConsumeById(string productId)
		{
			startConsume();
		}

		public bool checkPurchase() { return false; }
		public bool checkInventoryPurchase(string sku) { return owned.Contains(sku); }

		public string getPurchaseString() { return null; }
		public string getPurchaseOrderId() { return null; }
		public string getPurchaseSignature() { return null; }
		public string getConsumePurchaseString() { return null; }
		public string getConsumePurchaseOrderId() { return null; }

		public bool getInAppSupported() { return true; }
		public bool getSubscriptionsSupported() { return false; }
		public bool getSetupFinished() { return setupFinished; }
		public bool getSetupResult() { return true; }
		public bool getInventoryFinished() { return inventoryFinished; }
		public bool getPurchaseFinished() { return purchaseFinished; }
		public bool getConsumeFinished() { return consumeFinished; }
		public int getPurchaseResult() { return purchaseResult; }
		public int getConsumeResult() { return consumeResult; }
	}
}
