// Stand-in for Unity IAP's button (UnityEngine.Purchasing.IAPButton). Billing is not rebuilt: the
// component is empty and sells nothing; the scripts only switch it off.
namespace UnityEngine.Purchasing
{
	public class IAPButton : MonoBehaviour
	{
	}
}
