/*
 * Shows level info while a level loads and waits for two events, the fade-in finishing and loading
 * completing, in either order. Only then does it show the tap prompt and let a tap dismiss the
 * panel through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{


    public Text Level_number;
    public Text Level_name;
    public Text Level_tip;
    public Text Level_load;
    public Text Level_checkpoint;
    public Slider slider;
    private bool input;
    private bool panelalpha;


    public void SetInfo(string level_Name, string level_tip, bool checkpoint)
    {

        // Both gates are cleared each time a new level is shown.
        input = false;
        panelalpha = false;

        Level_name.text = level_Name;
        Level_tip.text = level_tip;
        Level_load.text = "Loading...";
        // CurrentLevel is zero-based, so index 0 shows as 1.
        Level_number.text = (GameManager.Instance.CurrentLevel + 1).ToString();

        if (checkpoint)
        {

            Level_checkpoint.enabled = true;

        } else
        {
            Level_checkpoint.enabled = false;
        }


    }

    public void SetPanelAlphaOk()
    {
        panelalpha = true;
        updateMsg();
    }

    public void LoadingCompleted()
    {
        input = true;
        updateMsg();
    }

    private void updateMsg()
    {
        if (input && panelalpha)
        {
            Level_load.text = "Tap to start...";
        }
    }


    public void onTap()
    {

        // Resetting both gates makes a second tap during the fade-out do nothing.
        if (input && panelalpha)
        {
            input = false;
            panelalpha = false;
            UIManager.Instance.HideLoadPanel();
        }
    }



}
