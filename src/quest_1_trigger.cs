using UnityEngine;

/// <summary>
/// Sets the quest refresh flag only while adventure_progress is 1, so entering at any other stage
/// does nothing.
/// </summary>
public class quest_1_trigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        // If adventure progress == 1 and the player entered the trigger
        if (PlayerPrefs.GetInt("adventure_progress") == 1 && other.gameObject.tag == "Player")
        {
            // Refresh Quest UI
            AdventureProgress.RefreshQuest = true;
        }
    }
}
