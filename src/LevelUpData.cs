/// <summary>
/// Level-up values taken before and after a gain; the percents describe the progress bar.
/// </summary>
public class LevelUpData
{
	public bool isLevelUp;             //  是否升级
	public int oldLevel;               //  旧等级
	public float oldExpPercent;        //  旧经验百分比
	public float newExpPercent;        //  新经验

}
