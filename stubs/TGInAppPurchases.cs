// Stand-in for the maker's in-app purchases plug-in (TGInAppPurchases): the store is never ready here.
public class TGInAppPurchases
{
	public static readonly TGInAppPurchases Instance = new TGInAppPurchases();

	public bool m_systemReady = false;
}
