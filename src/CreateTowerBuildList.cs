/*
 * Fills a UI container at startup with one build button per tower in the assigned list, by cloning
 * a template button and handing each clone its tower.
 */
using UnityEngine;

public class CreateTowerBuildList : MonoBehaviour
{
    [SerializeField] private TowerListData towers;
    [SerializeField] private TowerBuildBtn blueprint;
    [SerializeField] private Transform container;

    public void Awake()
    {
        foreach(var tower in towers.Towers)
        {
            // Tower is assigned right after instantiation, before the clone's Start reads it.
            Instantiate(blueprint.gameObject, container).GetComponent<TowerBuildBtn>().Tower = tower;
        }
    }
}
