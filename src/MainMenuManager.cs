/*
 * Drives the main menu: it switches between the main buttons and the level picker, starts the game
 * scene behind a fade, and reads the level order and saved progress that the picker uses. Once a
 * start begins, inputcheck stays false, so further menu actions are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{

    public GameObject MainButtons;
    public GameObject LevelPicker;

    private bool inputcheck = true;

    public void StartLevelPick()
    {
        if (inputcheck)
        {
            MainButtons.SetActive(false);
            LevelPicker.SetActive(true);
        }
    }

    public void CloseLevelPick()
    {
        if (inputcheck)
        {
            MainButtons.SetActive(true);
            LevelPicker.SetActive(false);
        }
    }

    public void StartGame(int level = 0)
    {
        if (inputcheck)
        {
            inputcheck = false;
            StartCoroutine(startGame());
            // The level is written before the new scene can activate, since activation waits for
            // the fade.
            PlayerPrefs.SetInt("loadLevel", level);
        }
    }

    public void OpenTutorial()
    {

    }

    public void OpenAbout()
    {

    }

    public void QuitGame()
    {
        if (inputcheck)
        {
            Application.Quit();
        }
    }

    IEnumerator startGame()
    {
        var op = SceneManager.LoadSceneAsync("game");
        // Holding activation lets the scene load in the background while the menu fades. At 1
        // alpha per second, a fully opaque menu takes about one second.
        op.allowSceneActivation = false;
        CanvasGroup cg = GetComponent<CanvasGroup>(); 
        while (cg.alpha > 0)
        {
            cg.alpha -= Time.deltaTime;
            yield return null;
        }
        op.allowSceneActivation = true;


    }

    public List<Utils.Level> LoadLevelsFromXml()
    {

        XmlReader reader = XmlReader.Create(new StringReader((Resources.Load("LevelOrder") as TextAsset).text));
        List<Utils.Level> levels = new List<Utils.Level>();
        
        // MoveToContent lands on the root element and the two reads step inside it. The depth
        // found there is treated as the depth of the level entries.
        reader.MoveToContent();
        reader.Read();
        reader.Read();
        int depth = reader.Depth;

        // Reads sibling nodes at that depth, turning each element into a Level and skipping other
        // nodes such as whitespace, until the root's end tag changes the depth.
        while (reader.Depth == depth)
        {

            if (reader.NodeType == XmlNodeType.Element)
            {
                Utils.Level lvl = new Utils.Level();

                lvl.File = reader.GetAttribute("file");
                lvl.Name = reader.GetAttribute("name");
                lvl.Tip = reader.GetAttribute("tip");
                // The attribute must read true or false, in any case, or bool.Parse throws.
                lvl.Checkpoint = bool.Parse(reader.GetAttribute("checkpoint"));
                levels.Add(lvl);
            }

            reader.Read();
        }

        reader.Close();

        return levels;
    }

    public int GetLastLevel()
    {
        // PlayerPrefs returns 0 when the key was never saved, so a new player starts at level 0.
        return PlayerPrefs.GetInt("level");
    }

    /// <summary>
    /// Clamps the level to the last index, then walks back to the nearest checkpoint, stopping at 0
    /// even if that is not one. With checkpoints at 0 and 5, level 7 gives 5 and level 3 gives 0.
    /// Level 20 with ten levels clamps to 9 and gives 5.
    /// </summary>
    public int GetLastCheckpoint(int level, List<Utils.Level> levels)
    {
        int lv = level;
        if(lv >= levels.Count)
        {
            lv = levels.Count - 1;
        }
        while (lv > 0)
        {
            if (levels[lv].Checkpoint == true)
            {
                break;
            }
            lv--;
        }

        return lv;
    }


}
