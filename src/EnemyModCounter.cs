/*
 * One row of the enemy modification panel, which shows and changes the value stored at Index in
 * the shared WaveModificationData. Enemy, Data and Index must be set before Start runs.
 */
using UnityEngine;
using TMPro;

public class EnemyModCounter : MonoBehaviour
{
    public EnemyData Enemy { get; set; }
    public WaveModificationData Data { get; set; }
    public int Index { get; set; }

    [SerializeField] private RectTransform iconPanel;
    [SerializeField] private TextMeshProUGUI text;

    private void Start()
    {
        if (this.Enemy.Icon != null)
        {
            // SetSiblingIndex(0) puts the icon before the panel's existing children.
            Instantiate(this.Enemy.Icon, iconPanel).transform.SetSiblingIndex(0);
        }
        
        text.text = $"{Data[Index]}";
    }

    public void Increment()
    {
        int res = Data.Increment(Index);
        // The text shows the value Data returns rather than a local count, so it stays in step
        // with the stored value.
        text.text = $"{res}";
    }

    public void Decrement()
    {
        int res = Data.Decrement(Index);
        text.text = $"{res}";
    }
}
