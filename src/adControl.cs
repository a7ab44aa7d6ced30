/// <summary>
/// Forwards billing setup, and payment with the static feeIndex as a string, to BillingService.
/// </summary>
public class adControl
{
	public static int feeIndex;

	public static void iniAdControl()
	{
		BillingService.Init();
	}

	public static void PayFee()
	{
		BillingService.Pay(feeIndex.ToString());
	}
}
