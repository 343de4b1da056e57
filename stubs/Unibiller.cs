// Stand-in for the Unibill in-app billing plug-in (Unibiller): virtual currency credited, debited and read; nothing is ever bought.
using System.Globalization;

public class Unibiller
{
	public static void CreditBalance(string currencyId, decimal amount)
	{
		PreviewLabs.PlayerPrefs.SetString("Unibiller." + currencyId, (GetCurrencyBalance(currencyId) + amount).ToString(CultureInfo.InvariantCulture));
		PreviewLabs.PlayerPrefs.Flush();
	}

	public static void DebitBalance(string currencyId, decimal amount)
	{
		CreditBalance(currencyId, -amount);
	}

	public static decimal GetCurrencyBalance(string currencyId)
	{
		return decimal.Parse(PreviewLabs.PlayerPrefs.GetString("Unibiller." + currencyId, "0"), CultureInfo.InvariantCulture);
	}
}
