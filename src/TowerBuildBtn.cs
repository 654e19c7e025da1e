/*
 * A build-menu button for one TowerData. Start shows the price and puts the tower's icon in front
 * of the button's other children. Select asks BuildingControl to start placing that tower.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerBuildBtn : MonoBehaviour
{
    [SerializeField]            private TowerData tower;
    [SerializeField]            private TextMeshProUGUI price;
    [SerializeField]            private Button button;

    /// <summary>
    /// CreateTowerBuildList sets this after cloning and before Start reads it.
    /// </summary>
    public TowerData Tower { get => tower; set => tower = value; }
    
    private void Start()
    {
        price.text = tower.Price.ToString() + GameState.MONEY_SYMBOL;
        if (tower.Icon != null)
        {
            var icon = Instantiate(tower.Icon.gameObject, this.transform);
            icon.transform.SetSiblingIndex(0);
            // Press and hover tinting goes to the Spine SkeletonGraphic inside the icon. If there
            // is none, the button's own Graphic is enabled and used instead.
            button.targetGraphic = icon.GetComponentInChildren<SkeletonGraphic>();
            if (button.targetGraphic == null)
            {
                UseFallbackImage();
            }
        } else
        {
            UseFallbackImage();
        } 
    }

    private void UseFallbackImage()
    {
        Graphic image = button.GetComponent<Graphic>();
        image.enabled = true;
        button.targetGraphic = image;
    }

    public void Select()
    {
        BuildingControl.Instance.StartBuildingPlacement(tower);
    }
}
