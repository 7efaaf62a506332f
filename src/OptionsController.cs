/*
 * Backs the options menu. At start it reads the input manager's key map and the mixer's global
 * volume, then spawns one row for each ActionKey value, and the rows send edits back. Apply writes
 * the volume and key map to the services and destroys the menu; Close destroys it without writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;

public class OptionsController : MonoBehaviour
{
    public readonly FrameLock keyBindLock = new FrameLock();
    public GameObject keyValuePairPrefab;
    public Transform columnTransform;
    
    private Dictionary<ActionKey, KeyCode> keyMap = new Dictionary<ActionKey, KeyCode>();
    private float volume;
    
    private void Start()
    {
        keyMap = ServiceLocatorSingleton.Instance.GetInputManager().GetKeymap();
        volume = ServiceLocatorSingleton.Instance.GetAudioMixer().globalVolume;
        SpawnKeyBinds();
    }

    private void SpawnKeyBinds()
    {
        var actionIndex = Enum.GetValues(typeof(ActionKey))
            .Cast<ActionKey>()
            .Select((action, index) => (action, index));

        foreach (var (action, index) in actionIndex)
        {
            var go = Instantiate(keyValuePairPrefab, columnTransform);
            // An action with no binding gets the default KeyCode, which is None.
            keyMap.TryGetValue(action, out var keyCode);
            go.GetComponent<OptionsKeyValuePairHandler>().SetupAsKey(action, keyCode, index, this);
        }
    }

    public void SetKey(ActionKey action, KeyCode key)
    {
        // Removing before adding replaces an existing binding and also works for an action that
        // has none.
        keyMap.Remove(action);
        keyMap.Add(action, key);
    }
    
    public void SetVolume(float newVolume)
    {
        volume = newVolume;
    }

    public void Apply()
    {
        var serviceLocator = ServiceLocatorSingleton.Instance;
            
        serviceLocator.GetAudioMixer().globalVolume = volume;
        serviceLocator.GetInputManager().SetKeyMap(keyMap);
            
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
