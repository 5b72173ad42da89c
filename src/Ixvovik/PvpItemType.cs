/*
 * Item kinds start with barrel at zero; none is -1, and count, five, equals the number of real
 * items.
 */
namespace Ixvovik
{
    public enum PvpItemType
    {
        none = -1,
        barrel = 0,
        grenade,
        rocket,
        medkit,
        smallBarrel,
        count,
    }
}
