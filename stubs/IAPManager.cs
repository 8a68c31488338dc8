// Stand-in for the billing service (IAPManager): every purchase is answered unpaid, so RemoveAds
// is never set here.
using System;

public class IAPManager
{
    public static IAPManager Instance = new IAPManager();

    public void BuyRemoveAds()
    {
        Console.WriteLine("[billing] remove ads: not paid");
    }
}
