/*
 * After each frame's updates, shows the current life points as text and eases the slider toward
 * the fraction of maximum life left.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Lifebar : MonoBehaviour
{
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private float lerp;

    private void LateUpdate()
    {
        int lifePoints = GameState.Instance.LifePoints;
        text.text = $"{lifePoints}";
        // The blend per frame is lerp times deltaTime. For example, lerp 5 at 60 fps closes about
        // 8% of the gap. While timeScale is 0 the bar holds still.
        slider.value = Mathf.Lerp(slider.value, lifePoints / (float)GameState.Instance.MaxLifePoints, lerp * Time.deltaTime);
    }
}
