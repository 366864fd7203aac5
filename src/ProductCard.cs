/*
 * Shows one store product's name and localized price, and buys it on request. Start asks for all
 * configured products, and when the billing plugin reports that the request has finished, the card
 * looks up its own _ProductID and fills its text.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Карточка продукта
/// </summary>
public class ProductCard : MonoBehaviour
{
	[SerializeField]
	private Text _Description;
	[SerializeField]
	private string _ProductID;

	private BillingProduct _Product;

	void Start ()
	{
		NPBinding.Billing.RequestForBillingProducts (NPSettings.Billing.Products);
		Billing.DidFinishRequestForBillingProductsEvent += OnGetInformation;
	}

	void OnDestroy ()
	{
		Billing.DidFinishRequestForBillingProductsEvent -= OnGetInformation;
	}

	/// <summary>
	/// Инициализация UI
	/// </summary>
	public void OnGetInformation (BillingProduct[] _regProductsList, string _error)
	{
		_Product = NPBinding.Billing.GetStoreProduct (_ProductID);
		// Runs on every finished request, whatever _error holds. LINQ First throws if no
		// configured product matches _ProductID.
		_Description.text = string.Format ("{0} - {1}",
			NPSettings.Billing.Products.First (x => x.ProductIdentifier == _ProductID).Name,
			_Product.LocalizedPrice);
	}

	/// <summary>
	/// Покупает продукт
	/// </summary>
	public void OnBuy ()
	{
		// _Product is set only after OnGetInformation has run.
		NPBinding.Billing.BuyProduct (_Product);
	}
}
