using UnityEngine;

/// <summary>
/// Fires only while adventure_progress is 2, and only for a copy of this trigger placed beyond x
/// 71.9.
/// </summary>
public class quest_2_trigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        // If this trigger lies past x 71.9, adventure progress == 2 and the player entered the trigger
        if (transform.position.x > 71.9f && PlayerPrefs.GetInt("adventure_progress") == 2 && other.gameObject.tag == "Player")
        {
            // Refresh Quest UI
            AdventureProgress.RefreshQuest = true;
        }
    }
}
