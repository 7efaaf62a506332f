/*
 * One row of the options key list: it shows an action and its key. A button press makes it wait
 * for the next key down and send that key to OptionsController as the new binding. The
 * controller's keyBindLock stays held while a row listens, so only one row listens at a time.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsKeyValuePairHandler : MonoBehaviour
{
    public ActionKey actionKey;
    public TextMeshProUGUI buttonText;
    public Text keyDescription;
    
    private RectTransform rectTransform;
    private OptionsController optionsController;
    
    private const string c_SpecifyingKeyText = "Press key";

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetupAsKey(ActionKey newActionKey, KeyCode currentBind, int index, OptionsController options)
    {
        actionKey = newActionKey;
        optionsController = options;
        
        keyDescription.text = actionKey.ToString();
        buttonText.text = currentBind.ToString();

        var position = new Vector2(rectTransform.anchoredPosition.x,
                -rectTransform.rect.height * index);
        rectTransform.anchoredPosition = position;
    }

    public void OnButtonPress()
    {
        if (optionsController.keyBindLock.IsLocked)
            return;
        StartCoroutine(SetupKey());
    }

    private IEnumerator SetupKey()
    {
        using var rentedLock = optionsController.keyBindLock.Lock();
        buttonText.text = c_SpecifyingKeyText;
        
        yield return new WaitUntil(() => Input.anyKeyDown);
        var newKeyCode = GetPressedKey();
        buttonText.text = newKeyCode.ToString();
        optionsController.SetKey(actionKey, newKeyCode);

        // Holding the lock until every key is released keeps the key just bound from being read as
        // a new press.
        yield return new WaitUntil(() => !Input.anyKey);
    }

    private KeyCode GetPressedKey()
    {
        return Enum.GetValues(typeof(KeyCode))
            .Cast<KeyCode>()
            .FirstOrDefault(Input.GetKeyDown);
    }
}
