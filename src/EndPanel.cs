/*
 * End-of-game panel whose buttons reload the main scene or quit; both check an input flag that
 * OnEnable sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndPanel : MonoBehaviour {
    private bool input;

    void OnEnable()
    {
        input = true;
    }

    public void RestartGame()
    {
        if (input)
            SceneManager.LoadScene("main");
    }

    public void ExitGame(){
        if (input)
        {
            Application.Quit();
        }
    }
}
