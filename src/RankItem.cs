/// <summary>
/// Plain leaderboard entry; unset reserved ints stay at zero.
/// </summary>
public class RankItem
{
    //排行榜类型
    public RankScoreType _rankScoreType;
    //编号
    public int id;
    //分值
    public int score;
    //保留变量1
    public int resv1;
    //保留变量2
    public int resv2;
    //保留变量3
    public int resv3;
}
