using UnityEngine;

public class PopupTrigger : MonoBehaviour
{
    public int popupIndex; // Index pop-up okna, ktoré sa má zobraziť
    public float displayDuration = 5f; // Doba zobrazenia pop-up okna

    private void OnTriggerEnter(Collider other)
    {
        // Kontrola, či objekt, ktorý do triggeru vstúpil, je hráč
        if (other.CompareTag("Player"))
        {
            PlayerPopupManager playerPopupManager = other.GetComponent<PlayerPopupManager>();
            // Without a manager on the player the trigger stays and can fire on the next entry.
            if (playerPopupManager != null)
            {
                // Zobrazenie pop-up okna
                playerPopupManager.ShowPopup(popupIndex, displayDuration);

                // Odstránenie triggeru po jeho spustení
                Destroy(gameObject);
            }
        }
    }
}
