/*
 * Asset listing tower types; Towers returns the serialized array itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TowerListData", menuName = "Assets/Tower List Data")]
public class TowerListData : ScriptableObject
{
	[SerializeField] private TowerData[] towers;

	public TowerData[] Towers => towers;
}
