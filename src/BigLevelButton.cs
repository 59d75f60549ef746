/*
 * Level-select menu entry that, when StartLevel runs, logs its level number and has the manager
 * start that level.
 */
using UnityEngine.UI;
using UnityEngine;

public class BigLevelButton : MonoBehaviour
{

    public MainMenuManager manager;
    public int lvlNum;
    public Button btn;
    public Text Number; public Text Title; public Text Checkpoint; public Image[] Points;
    public void StartLevel()
    {
        Debug.Log("Start:" + lvlNum);
        manager.StartGame(lvlNum);
    }
}
