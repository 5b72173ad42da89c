// Stand-in for HOTween's path shapes.
namespace Holoville.HOTween
{
	/// <summary>How a path joins its points: Linear goes straight from point to point.</summary>
	public enum PathType
	{
		Linear
	}
}
