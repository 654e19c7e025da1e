/*
 * Rewrites the money text every frame from GameState, with the money symbol appended.
 */
using TMPro;
using UnityEngine;

public class MoneyDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    private void Update()
    {
        text.text = GameState.Instance.Money.ToString() + GameState.MONEY_SYMBOL;
    }
}
