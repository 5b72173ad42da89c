// Stand-in for Unity IAP's store controller: the game only declares fields of this type.
namespace UnityEngine.Purchasing
{
	/// <summary>The store a purchase would go through; there is none here.</summary>
	public interface IStoreController
	{
	}
}
