// Stand-in for TextMeshPro (com.unity.textmeshpro): a UI text that holds its string, nothing drawn.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text;
	}
}
