using UnityEngine;

public class Alien : MonoBehaviour
{
    // hugged material
    [SerializeField]
    private Material HuggedMaterial;

    // called by Unity before the first frame
    void Start()
    {
        // Every alien registers itself as not yet hugged. Aliens that share a name count only
        // once.
        HugManager.UnHug(name);
    }

    // called by Unity by collider collision
    void OnCollisionEnter(Collision other)
    {
        // if collider is player
        if (other.gameObject.name == "Player")
        {
            // hug
            HugManager.Hug(name);
            // HugManager.Hug removes by name only, so a repeat collision is harmless apart from
            // reassigning the materials.
            ChangeChildrenMaterial();
        }
    }

    // for each renderer in children, change material to HuggedMaterial
    void ChangeChildrenMaterial()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.material = HuggedMaterial;
        }
    }
}
