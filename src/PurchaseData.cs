/// <summary>
/// One store product; formattedPrice is filled in when the store answers.
/// </summary>
[System.Serializable]
public class PurchaseData {
	public string productId;
	public string formattedPrice;
	public int credits;
}
