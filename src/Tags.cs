/// <summary>
/// Groups public static string labels for surface materials, boss materials and unit kinds; each
/// field's value is the same text as its name, e.g. Tags.mat_wood holds "mat_wood".
/// </summary>
public class Tags
{
    public static string mat_drit = "mat_drit";
    public static string mat_metal = "mat_metal";
    public static string mat_concrete = "mat_concrete";
    public static string mat_wood = "mat_wood";
    public static string mat_pawn = "mat_pawn";
    public static string unit_target = "unit_target";
    public static string unit_bot = "unit_bot";
    public static string mat_zombie = "mat_zombie";
    public static string boss_mat_metal = "boss_mat_metal";
    public static string boss_mat_pawn = "boss_mat_pawn";
}
