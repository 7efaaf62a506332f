using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{

    private readonly Dictionary<ActionKey, KeyCode> keyMap = new();


    void Start()
    {
        // set default key map
        SetKeyMap(Defaults());
    }

    /// <summary>
    /// Default mapping of actions to keys
    /// </summary>
    public Dictionary<ActionKey, KeyCode> Defaults()
    {
        Dictionary<ActionKey, KeyCode> defaults = new() {
            { ActionKey.Forward, KeyCode.W },
            { ActionKey.Backward, KeyCode.S },
            { ActionKey.Left, KeyCode.A },
            { ActionKey.Right, KeyCode.D },
            { ActionKey.Jump, KeyCode.Space },
            { ActionKey.LegAugment, KeyCode.LeftShift },
            { ActionKey.Melee, KeyCode.Mouse0 },
            { ActionKey.Augment, KeyCode.Mouse1 },
            { ActionKey.Menu, KeyCode.Escape },
            { ActionKey.Inventory, KeyCode.I },
            { ActionKey.Interact, KeyCode.E },
            { ActionKey.Hints, KeyCode.F1 },
            { ActionKey.Kick, KeyCode.F },
        };

        return defaults;
    }

    /// <summary>
    /// SetKeymap Only the keys that completely satisfy this map will apply, others will remain unchanged.
    /// </summary>
    /// <param name="newKeyMap"></param>
    public void SetKeyMap(Dictionary<ActionKey, KeyCode> newKeyMap)
    {

        // Remove then Add overwrites existing bindings; actions absent from newKeyMap keep their
        // current key.
        foreach (ActionKey key in newKeyMap.Keys)
        {
            keyMap.Remove(key);
            keyMap.Add(key, newKeyMap[key]);
        }
    }


    /// <summary>
    /// Retrieves a copy of the current keymap
    /// </summary>
    /// <returns></returns>
    public Dictionary<ActionKey, KeyCode> GetKeymap()
    {
        return new Dictionary<ActionKey, KeyCode>(keyMap);
    }

    public bool GetKeyDown(ActionKey action)
    {
        // An unbound action falls back to KeyCode.None.
        keyMap.TryGetValue(action, out KeyCode key);
        return Input.GetKeyDown(key);
    }

    public bool GetKeyStay(ActionKey action)
    {
        keyMap.TryGetValue(action, out KeyCode key);
        return Input.GetKey(key);
    }

    public bool GetKeyUp(ActionKey action)
    {
        keyMap.TryGetValue(action, out KeyCode key);
        return Input.GetKeyUp(key);
    }

    public Vector2 GetMoveAxis()
    {
        keyMap.TryGetValue(ActionKey.Forward, out KeyCode up);
        keyMap.TryGetValue(ActionKey.Backward, out KeyCode down);
        keyMap.TryGetValue(ActionKey.Left, out KeyCode left);
        keyMap.TryGetValue(ActionKey.Right, out KeyCode right);

        // Opposite keys cancel out when both are held.
        float uA = Input.GetKey(up) ? 1 : 0;
        float dA = Input.GetKey(down) ? -1 : 0;

        float lA = Input.GetKey(left) ? 1 : 0;
        float rA = Input.GetKey(right) ? -1 : 0;

        // Left is +1 on the Vector3.left axis, so holding left gives x = -1 and right gives x =
        // +1.
        Vector2 axis = Vector3.up * (uA + dA) + Vector3.left * (lA + rA);

        // Normalized so diagonal movement is not faster than straight movement.
        return axis.normalized;
    }

    /// <summary>
    /// The move axis as a local direction on the ground plane: x stays x, y becomes z.
    /// </summary>
    public Vector3 GetMoveDirection()
    {
        Vector2 axis = GetMoveAxis();
        return new Vector3(axis.x, 0, axis.y);
    }

}
