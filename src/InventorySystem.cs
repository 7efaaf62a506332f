/*
 * Holds the player's seeds, keys and the seed placed in each mutation slot, and turns the mutation
 * seeds into augments. Update forwards to InventoryGuiController, which calls OnInventoryOpen and
 * OnInventoryClose around the open page. While the page is open, a SlotInteractionHandler works on
 * the child slots and the current seed lists. On close its lists are copied back, it is dropped,
 * and AugmentSystem is synced with GetMutations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventorySystem : MonoBehaviour
{
    private InventoryGuiController guiController;
    private SlotInteractionHandler slotInteractionHandler;

    public GameObject inventoryPage;
    public Image seedIcon;

    public SeedVisualDatabase visualDatabase;

    private InventoryManager inventoryManager;
    private AugmentSystem augmentSystem;
    private MoveSystem moveSystem;
    private InputManager input;

    private List<SeedEnum> seedsInInventory = new List<SeedEnum>();
    private readonly HashSet<KeyEnum> keysInInventory = new HashSet<KeyEnum>();
    private Dictionary<MutationSlotEnum, SeedEnum> seedsInMutations = new Dictionary<MutationSlotEnum, SeedEnum>();

    public void Start()
    {
        input = ServiceLocatorSingleton.Instance.GetInputManager();
        inventoryManager = ServiceLocatorSingleton.Instance.GetInventoryManager();
        augmentSystem = GetComponent<AugmentSystem>();
        moveSystem = GetComponent<MoveSystem>();
        var weaponSystem = GetComponent<WeaponController>();
        guiController = new InventoryGuiController(input, inventoryPage, weaponSystem, moveSystem, OnInventoryOpen, OnInventoryClose);
    }

    public void Update()
    {
        guiController.OnUpdate(this);
    }

    private void OnInventoryOpen()
    {
        // A handler that is still set here means no close ran since the last open, so its lists
        // are taken before a new handler replaces it.
        if (slotInteractionHandler != null)
        {
            seedsInInventory = slotInteractionHandler.GetInventory();
            seedsInMutations = slotInteractionHandler.GetMutationSeeds();
        }

        // A zero time scale freezes time-scaled motion while the page is open; OnInventoryClose
        // restores the scale, volume, movement and cursor.
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
        moveSystem.enabled = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        var slots = GetComponentsInChildren<InventorySlot>();
        var mutationSlots = GetComponentsInChildren<MutationSlot>();

        // The handler is built from the current lists, which the close reads back through
        // GetInventory and GetMutationSeeds.
        slotInteractionHandler = new SlotInteractionHandler(slots, mutationSlots, seedsInInventory, seedsInMutations);

        Debug.Log("[InventorySystem] Inventory opened – slotInteractionHandler is now active.");
        Debug.Log($"[Inventory] Found {slots.Length} inventory slots");
    }

    private void OnInventoryClose()
    {
        if (slotInteractionHandler == null)
        {
            Debug.LogError("Tried to close inventory but slotInteractionHandler is null.");
            return;
        }
        // The handler hands over its seed lists before it is dropped; augments are recomputed from
        // the mutation seeds on every close.
        seedsInInventory = slotInteractionHandler.GetInventory();
        seedsInMutations = slotInteractionHandler.GetMutationSeeds();
        slotInteractionHandler = null;
        augmentSystem.SyncAugments(GetMutations());

        Time.timeScale = 1f;
        AudioListener.volume = 1;
        moveSystem.enabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void SelectSlot(SeedSlot slotToSelect)
    {
        Debug.Log($"[InventorySystem] SelectSlot called on: {slotToSelect.name} ({slotToSelect.GetInstanceID()})");

        if (slotInteractionHandler == null)
        {
            Debug.LogWarning("slotInteractionHandler is null!");
            return;
        }

        slotInteractionHandler.SelectSlot(slotToSelect);
    }

    public void AddSeed(SeedEnum seed)
    {
        // The seed is recorded even when no visual database is found and the method returns early.
        seedsInInventory.Add(seed);

        if (visualDatabase == null)
        {
            // When no database is assigned, it falls back to finding a scene object by name and
            // keeps the result in the field.
            visualDatabase = GameObject.Find("SeedVisualManager_UI")?.GetComponent<SeedVisualDatabase>();
        }

        if (visualDatabase == null)
        {
            Debug.LogWarning("SeedVisualDatabase je stále null v InventorySystem!");
            return;
        }

        Sprite sprite = visualDatabase.GetSprite(seed);
        if (seedIcon != null)
        {
            seedIcon.sprite = sprite;
        }

        // Slot visuals are updated only while the page is open, and the first empty slot gets the
        // seed. If every slot is full, the seed stays in the list but shows in no slot.
        if (slotInteractionHandler != null)
        {
            var inventorySlots = GetComponentsInChildren<InventorySlot>();
            foreach (var slot in inventorySlots)
            {
                if (slot.GetSeed() == null)
                {
                    slot.SetSlot(seed);
                    Debug.Log($"[InventorySystem] Seed {seed} pridaný do slotu {slot.name}");
                    break;
                }
            }
        }
    }

    public IEnumerable<AugmentEnum> GetMutations()
    {
        // Each mutation slot's seed is mapped to its augments for that slot and the results are
        // flattened; an empty dictionary yields no augments.
        return seedsInMutations.SelectMany(slotSeedPair => inventoryManager.GetAugments(slotSeedPair.Value, slotSeedPair.Key));
    }

    public void AddKey(KeyEnum key)
    {
        keysInInventory.Add(key);
    }

    public bool HasKey(KeyEnum key)
    {
        return keysInInventory.Contains(key);
    }

    public ISet<KeyEnum> GetKeys()
    {
        // Returns the live set rather than a copy, so a caller's changes affect this inventory.
        return keysInInventory;
    }

    public void RemoveKey(KeyEnum key)
    {
        keysInInventory.Remove(key);
    }
}
