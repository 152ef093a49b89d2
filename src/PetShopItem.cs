namespace Shop
{
    /// <summary>
    /// The shop's entry of a pet; the pet keeps the one it was bought from.
    /// </summary>
    public class PetShopItem
    {
    }
}
