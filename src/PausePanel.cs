/*
 * Handles the pause menu actions. A restart disables both restart and quit until the panel is
 * shown again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : MonoBehaviour {

    private bool input;

    void OnEnable()
    {
        // Re-arms the guard each time the panel is enabled.
        input = true;
    }

    public void RestartLevel()
    {
        if (input)
        {

            input = false;
            GameManager.Instance.RestartLevel();

        }
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("main");
    }

    public void ExitGame()
    {
        if (input)
        {
            Application.Quit();
        }
    }
}
