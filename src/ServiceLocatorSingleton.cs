/*
 * Holds the single persistent object that owns the audio, input, inventory and pause services. The
 * first instance to wake becomes Instance, survives scene loads and caches the four components
 * from its own GameObject. The getters return those cached references, which are null where a
 * component is absent.
 */
using UnityEngine;

public class ServiceLocatorSingleton : MonoBehaviour
{
    public static ServiceLocatorSingleton Instance { get; private set; }

    private AudioMixerBehaviour audioMixer;

    private InputManager inputManager;

    private InventoryManager inventoryManager;
    private PauseService pauseService; 

    void Awake()
    {
        // A duplicate from a later scene removes its whole GameObject, with its services.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // Services can be reached through Instance only after this Awake has run.
        Instance = this;

        DontDestroyOnLoad(this);


        audioMixer = GetComponent<AudioMixerBehaviour>();
        inputManager = GetComponent<InputManager>();
        inventoryManager = GetComponent<InventoryManager>();
        pauseService = GetComponent<PauseService>();
    }

    public AudioMixerBehaviour GetAudioMixer()
    {
        return audioMixer;
    }

    public InputManager GetInputManager()
    {
        return inputManager;
    }

    public InventoryManager GetInventoryManager()
    {
        return inventoryManager;
    }

    public PauseService GetPauseService()
    {
        return pauseService;
    }
}
