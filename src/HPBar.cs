/*
 * Shows the player's current health as three heart images, each full or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour {

    public Image[] Hearts;

    public Sprite Full; public Sprite Empty;
    public void UpdateHP(){
        // Only health values 0 to 3 are handled; any other value leaves the hearts unchanged.
        // Hearts needs at least three entries.
        switch (GameManager.Instance.Player.health.Current) {
			case 0:
                Hearts[0].sprite = Empty;
                Hearts[1].sprite = Empty;
                Hearts[2].sprite = Empty;
                break;
			case 1:
                Hearts[0].sprite = Full;
                Hearts[1].sprite = Empty;
                Hearts[2].sprite = Empty;
                break;
			case 2:
                Hearts[0].sprite = Full;
                Hearts[1].sprite = Full;
                Hearts[2].sprite = Empty;
                break;
			case 3:
                Hearts[0].sprite = Full;
                Hearts[1].sprite = Full;
                Hearts[2].sprite = Full;
                break;
		}
    }
}
