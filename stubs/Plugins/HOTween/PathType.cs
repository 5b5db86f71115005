// Stand-in for HOTween's PathType: how a path plug-in joins its points.
namespace Holoville.HOTween
{
	public enum PathType
	{
		Curved,
		Linear,
	}
}
