public enum StoreItemTypes
{
    Character, Double, Coins5k, Coins25k, Coins100k,
}
