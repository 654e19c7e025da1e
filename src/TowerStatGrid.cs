/*
 * Builds and fills a four-row stats table inside a GridLayoutGroup. For each row, Awake creates a
 * label cell, labelSpacers empty spacer cells, a value cell and a hidden change cell. It keeps
 * their texts in components, indexed by TowerStatDisplay. DisplayData writes a TowerData's base
 * stats into the value cells, and DisplayInstance writes a placed Tower's current stats. Range,
 * cooldown and instance damage are rounded to whole numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TowerStatGrid : MonoBehaviour
{
    /// <summary>
    /// Values index components, in the order Awake creates the rows.
    /// </summary>
    private enum TowerStatDisplay { Level, Damage, Range, Cooldown }

    [SerializeField]                            private GridLayoutGroup grid;
    [Header("Prefabs")]
    [SerializeField]                            private GameObject labelPrefab;
    [SerializeField]                            private GameObject valuePrefab;
    [SerializeField]                            private GameObject changePrefab;
    [SerializeField]                            private int labelSpacers = 1;
    /// <summary>
    /// The length 4 matches the four TowerStatDisplay values. A new row needs a larger array, a new
    /// enum value and a CreateRow call in Awake, in matching order.
    /// </summary>
    private readonly RowComponents[] components = new RowComponents[4];

    private struct RowComponents
    {
        public TextMeshProUGUI label;
        public TextMeshProUGUI value;
        public TextMeshProUGUI change;
    }

    private void Awake()
    {
        // Rows are created in grid order, so the order of these calls fixes the visual order of
        // the rows.
        this.components[(int)TowerStatDisplay.Level] = CreateRow("Level", "-1");
        this.components[(int)TowerStatDisplay.Damage] = CreateRow("Schaden", "-1");
        this.components[(int)TowerStatDisplay.Range] = CreateRow("Reichweite", "-1");
        this.components[(int)TowerStatDisplay.Cooldown] = CreateRow("Feuerrate", "-1");
    }

    public void DisplayData(TowerData data)
    {
        // A TowerData has no level, so this row keeps the -1 placeholder.
        this.components[(int)TowerStatDisplay.Level].value.text = "-1";
        this.components[(int)TowerStatDisplay.Damage].value.text = $"{data.AttackDamage}";
        this.components[(int)TowerStatDisplay.Range].value.text = $"{Mathf.RoundToInt(data.AttackRange)}";
        // RoundToInt drops fractions. A cooldown of 0.4 shows 0, and 2.5 rounds to the even 2.
        this.components[(int)TowerStatDisplay.Cooldown].value.text = $"{Mathf.RoundToInt(data.AttackCooldown)}";
    }

    public void DisplayInstance(Tower tower)
    {
        this.components[(int)TowerStatDisplay.Level].value.text = $"{tower.Level}";
        // Instance damage is rounded, whereas DisplayData prints AttackDamage as it is.
        this.components[(int)TowerStatDisplay.Damage].value.text = $"{Mathf.RoundToInt(tower.Damage)}";
        this.components[(int)TowerStatDisplay.Range].value.text = $"{Mathf.RoundToInt(tower.Range)}";
        this.components[(int)TowerStatDisplay.Cooldown].value.text = $"{Mathf.RoundToInt(tower.AttackCooldown)}";
    }

    private RowComponents CreateRow(string label, string value)
    {
        GameObject labelPanel = Instantiate(this.labelPrefab, this.grid.transform);
        for (int i = 0; i < this.labelSpacers; ++i)
            new GameObject("Spacer", typeof(RectTransform)).transform.parent = this.grid.transform;
        GameObject valuePanel = Instantiate(this.valuePrefab, this.grid.transform);
        GameObject changePanel = Instantiate(this.changePrefab, this.grid.transform);
        TextMeshProUGUI labelText = labelPanel.GetComponentInChildren<TextMeshProUGUI>();
        TextMeshProUGUI valueText = valuePanel.GetComponentInChildren<TextMeshProUGUI>();
        TextMeshProUGUI changeText = changePanel.GetComponentInChildren<TextMeshProUGUI>();
        labelText.text = label;
        valueText.text = value;
        // Change cells start with their text hidden, and neither Display method shows them.
        changeText.enabled = false;
        return new() { label = labelText, value = valueText, change = changeText };
    }
}
