/*
 * Nine group identifiers numbered from zero in declared order, so Player is zero and Executioner
 * eight.
 */
namespace Ixvovik
{
    public enum GROUP_ID
    {
        Player,
        LocalPlayer,
        Enemy,
        Lansquenet,
        OfflinePlayer,
        AllPlayers,
        Hostage,
        OfflineTeamPlayer,
        Executioner,
    }
}
