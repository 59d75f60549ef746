/*
 * Game-over panel offering a restart from the checkpoint, the main menu, or quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour {
    private bool input;

    void OnEnable()
    {
        input = true;
    }

    public void RestartLevel()
    {
        if (input)
        {
            // Cleared so repeated clicks restart only once until the panel is enabled again.
            input = false;
            GameManager.Instance.RestartFromCheckpoint();
        }
    }

    public void MainMenu()
    {

        SceneManager.LoadScene("main");
    }

    public void ExitGame(){
        if (input)
        {
            Application.Quit();
        }
    }
}
