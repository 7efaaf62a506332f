/*
 * UI slot that holds at most one seed and shows it in an Image. A filled slot shows the seed's
 * sprite from the visual database, an empty slot is fully transparent, and a selected slot is
 * half-transparent white. Subclasses extend SetSlot and RemoveSeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeedSlot : MonoBehaviour
{
    public InventorySystem inventorySystem;
    public Sprite selectedDefault;

    public SeedVisualDatabase seedVisualDatabase;
    public Image slotImage;

    /// <summary>
    /// Null means the slot is empty; Awake starts it that way.
    /// </summary>
    protected SeedEnum? seedInSlot;

    private void Awake()
    {
        if (slotImage == null)
        {
            Debug.LogWarning($"[SeedSlot] slotImage nie je priradený na {gameObject.name}!");
        }

        this.seedInSlot = null;
    }

    public SeedEnum? GetSeed()
    {
        return this.seedInSlot;
    }

    public virtual void SetSlot(SeedEnum seed)
    {
        this.seedInSlot = seed;

        // fallback if nothing passed by inspector
        if (seedVisualDatabase == null)
        {
            // When the inspector leaves the database unset, SetSlot searches the scene by object
            // name and stores any result in the field for later calls.
            seedVisualDatabase = GameObject.Find("SeedVisualManager_UI")?.GetComponent<SeedVisualDatabase>();
        }

        // The sprite is null when no database was found or it has no entry for this seed.
        var sprite = seedVisualDatabase?.GetSprite(seed);
        if (slotImage != null)
        {
            this.slotImage.sprite = sprite;
            this.slotImage.color = Color.white;
        }

        Debug.Log($"[SeedSlot] Set slot to {seed} → sprite: {sprite?.name}");
    }

    public virtual void RemoveSeed()
    {
        this.seedInSlot = null;
        if(slotImage != null)
        {
            this.slotImage.sprite = this.selectedDefault;
            // Alpha 0 hides the image while the default sprite stays assigned.
            this.slotImage.color = new Color(0,0,0,0);
        }
        
    }

    public void Select(bool shouldSelect)
    {
        if (this.slotImage != null)
        {
            if (shouldSelect)
            {
                this.slotImage.color = new Color(1, 1, 1, 0.5f);
            }
            else 
            {
                // Deselecting restores the look that SetSlot or RemoveSeed leaves.
                this.slotImage.color = this.seedInSlot != null ? Color.white : new Color(0,0,0,0);
            }
        }
    }
    
    /// <summary>
    /// Null clears the slot, so moving an empty source into a target empties the target.
    /// </summary>
    public void SetSlotIfSeed(SeedEnum? seed)
    {
        if (seed.HasValue)
        {
            this.SetSlot(seed.Value);
        }
        else
        {
            this.RemoveSeed();    
        }
    }
}
