/*
 * Sets up a tower's visuals. On a preview copy it enables the Spine custom-materials override and
 * turns off shadow casting on every child renderer. On a placed tower it disables the override.
 * IsPreview must be set before Start.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;

public class TowerModel : MonoBehaviour
{
    [SerializeField] private SkeletonRendererCustomMaterials spriteCustomMats;

    public bool IsPreview { get; set; }
        
    private void Start()
    {
        if (spriteCustomMats != null)
        {
            spriteCustomMats.enabled = IsPreview;
        }

        if (IsPreview)
        {
            foreach(Renderer renderer in GetComponentsInChildren<Renderer>())
            {
                renderer.shadowCastingMode = ShadowCastingMode.Off;
            }
        }
    }
}
