/// <summary>
/// CurrencyRequirement unchanged, loading the purchaseType and purchaseAmount cost columns.
/// </summary>
public class PurchaseRequirement : CurrencyRequirement {

}
