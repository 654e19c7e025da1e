/*
 * Builds the wave-modification panel. For each enemy in the modification data, it spawns an
 * adjustable counter row, and in a separate totals area it adds the enemy icon followed by a text
 * for the base spawn count. Awake sets the static Instance. UpdateBaseValues then refills those
 * texts for a given wave index.
 */
using UnityEngine;
using TMPro;

public class EnemyMod : MonoBehaviour
{
    
    [SerializeField] private WaveModificationData data;
    [SerializeField] private EnemyModCounter counterPrefab;
    [SerializeField] private RectTransform counterContainer;
    [SerializeField] private RectTransform totalContainer;
    [SerializeField] private TextMeshProUGUI textPrefab;
    public static EnemyMod Instance { get; private set; }

    private TextMeshProUGUI[] baseTexts;
    private void Awake()
    {
        Instance = this;
        baseTexts = new TextMeshProUGUI[data.Enemies.Length];
        for (int i = 0; i < data.Enemies.Length; i++)
        {
            EnemyData enemy = data.Enemies[i];
            EnemyModCounter counter = Instantiate(counterPrefab.gameObject, counterContainer).GetComponent<EnemyModCounter>();
            counter.Enemy = enemy;
            counter.Data = data;
            // Index ties the counter to the same slot of data.Enemies that the shared modification
            // data stores its values under.
            counter.Index = i;

            Instantiate(enemy.Icon, totalContainer);
            // baseTexts is indexed like data.Enemies, so UpdateBaseValues depends on Awake having
            // run and on the array keeping its length.
            baseTexts[i] = Instantiate(textPrefab, totalContainer);
        }
    }

    public void UpdateBaseValues(int waveIndex)
    {
        for (int i = 0; i < data.Enemies.Length; i++)
        {
            int value = data.Enemies[i].GetSpawnCount(waveIndex);
            baseTexts[i].text = $"x{value}";
        }
    }
}
