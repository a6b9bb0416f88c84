/// <summary>
/// In app purchase product.
/// </summary>
public class GameEngineInAppPurchaseProduct
{
    /// <summary>
    /// item ID 
    /// </summary>
    public string productIdentifier;
    /// <summary>
    /// item name
    /// </summary>
    public string title;
    /// <summary>
    /// price
    /// </summary>
    public string price;
    /// <summary>
    /// currency symbol
    /// </summary>
    public string currencySymbol;


    public string formattedPrice;

    public bool isConsumable;

    public string currencyCode;

    /// <summary>
    /// Numeric price kept beside the string fields; nothing here keeps them in agreement.
    /// </summary>
    public decimal priceDecimal;

   
}
