// Stand-in for Ultimate Mobile (sign-in / billing / ad services, not rebuilt): billing answers
// each purchase on a later frame, unpaid unless a test has asked for the next one to be paid.
using System;

public class UM_BaseResult
{
	public bool isSuccess;
}

public class UM_InAppProduct
{
	public string id;
}

public class UM_PurchaseResult : UM_BaseResult
{
	public UM_InAppProduct product;
	public int ResponceCode;	// 0 paid, 1 not paid (cancelled)
}

public class UM_InAppPurchaseManager
{
	public static UM_InAppPurchaseManager Client { get; } = new UM_InAppPurchaseManager();

	public event Action<UM_PurchaseResult> OnPurchaseFinished;
	public event Action<UM_BaseResult> OnRestoreFinished;

	bool _payNext;

	// Billing needs no store connection here.
	public void Connect()
	{
	}

	public void Purchase(string productId)
	{
		var result = new UM_PurchaseResult { isSuccess = _payNext, product = new UM_InAppProduct { id = productId } };
		result.ResponceCode = result.isSuccess ? 0 : 1;
		_payNext = false;
		UM_Dispatcher.Later(() => OnPurchaseFinished?.Invoke(result));
	}

	// The tests' member, called by nothing else: makes the next purchase paid.
	public void PayNextForTest()
	{
		_payNext = true;
	}
}
