// Stand-in for the game's Android activity: a Context that also owns the in-app billing service
// (made by init(), dropped by release()).
namespace Stubs.Android
{
	public class Activity : Context
	{
		BillingService service;

		public void init()
		{
			service = new BillingService();
		}

		public BillingService getService()
		{
			return service;
		}

		public void release()
		{
			service = null;
		}
	}
}
