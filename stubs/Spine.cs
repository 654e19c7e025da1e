// Stand-in for Spine's Unity runtime (spine-unity): the two component types the game references, nothing animated or drawn.
namespace Spine.Unity
{
	public class SkeletonGraphic : UnityEngine.UI.Graphic { }

	public class SkeletonRendererCustomMaterials : UnityEngine.MonoBehaviour { }
}
