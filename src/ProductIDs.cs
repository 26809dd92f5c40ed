/// <summary>
/// Index of each product in the store list of Config/ProductsID.xml.
/// </summary>
public enum ProductIDs
{
	MONEY_1000,
	MONEY_5000,
	SCOOPS_6,
	FULL_GAME
}
