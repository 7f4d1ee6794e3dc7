/// <summary>
/// One product as the store describes it, filled by IAPMain.ShowProductList.
/// </summary>
public class IAPStruct
{
    public string localTitle;
    public string localDesc;
    public string productId;
    public string localPrice;
}
