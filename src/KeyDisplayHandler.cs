/*
 * Shows one UI icon per key held by the inventory system. It polls every frame and rebuilds every
 * icon when the number of held keys changes. Update checks the count, ClearPrefabs destroys the
 * previous instances, and PlaceNewKeys instantiates fresh ones from the key-to-prefab list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public record KeyPrefabMapping 
{
    public KeyEnum key;
    public GameObject prefab;
}

public class KeyDisplayHandler : MonoBehaviour
{
    public InventorySystem inventorySystem;
    public List<KeyPrefabMapping> keyToPrefabMap;
    

    /// <summary>
    /// Keys drawn at the last rebuild; HasDifference compares against this set's count.
    /// </summary>
    ISet<KeyEnum> renderedKeys;
    ISet<GameObject> keyPrefabs;
        

    void Start()
    {
        this.renderedKeys = new HashSet<KeyEnum>();
        this.keyPrefabs = new HashSet<GameObject>();
    }

    void Update()
    {
        if (!this.HasDifference())
        {
            return;
        }

        this.ClearPrefabs();
        this.PlaceNewKeys();
    }

    void PlaceNewKeys()
    {
        var keys = this.inventorySystem.GetKeys();
        this.renderedKeys = new HashSet<KeyEnum>(keys);
        var index = 0;
        foreach (var key in this.renderedKeys)
        {
            this.PlaceKey(index++, key);
        }
    }

    bool HasDifference()
    {
        var keySet = this.inventorySystem.GetKeys();
        // Compares only counts: for example, 2 rendered keys and 3 held keys trigger a rebuild.
        return keySet.Count != this.renderedKeys.Count;
    }

    void ClearPrefabs()
    {
        foreach (var prefab in this.keyPrefabs)
        {
            Destroy(prefab);
        }

        this.keyPrefabs = new HashSet<GameObject>();
    }

    void PlaceKey(int index, KeyEnum key)
    {
        // First throws when no mapping exists for the key, so every key the inventory can report
        // needs an entry in keyToPrefabMap.
        var prefab = keyToPrefabMap.First((keyPrefabPair) => keyPrefabPair.key == key).prefab;
        var keyObject = Instantiate(prefab, this.transform);
        // Icons step 110 units to the right in local space, so the key at index 2 sits 220 units
        // right of the prefab's own position.
        var offset = new Vector3(index * 110, 0f, 0f);
        var keyRect = keyObject.GetComponent<RectTransform>();
        keyRect.localPosition += offset;
        this.keyPrefabs.Add(keyObject);
    }
}
