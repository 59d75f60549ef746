/*
 * Builds a paged grid of level buttons for the main menu. On wake it loads the level list and the
 * furthest checkpoint the player may start from, works out the page count, and draws page 1. The
 * page buttons then redraw the grid, and each redraw toggles the paging buttons so the page number
 * stays in range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelPicker : MonoBehaviour
{

    private const int PAGE_BUTTONS = 18;
    private int page = 1;
    private int maxPages;
    public LevelButton ButtonPrefab;
    public GridLayoutGroup grid;
    public MainMenuManager manager;
    public Text currentPage;
    public Button nextPageBtn;
    public Button prevPageBtn;
    private List<Utils.Level> lvls;
    private int lastLv;


    private void Awake()
    {
        
        lvls = manager.LoadLevelsFromXml();
        lastLv = manager.GetLastCheckpoint(manager.GetLastLevel(), lvls);
        
        // Ceiling division: 40 levels give 39 / 18 + 1 = 3 pages, and 36 levels give 2.
        maxPages = (lvls.Count - 1) / PAGE_BUTTONS + 1;
        Debug.Log(lvls.Count);
        Debug.Log(PAGE_BUTTONS);
        Debug.Log(maxPages);
        drawLevelPage(1);

    }

    /// <summary>
    /// There is no bounds check here; activateButtons disables the previous button on page 1 and
    /// the next button on the last page.
    /// </summary>
    public void prevPage()
    {
        page--;
        drawLevelPage(page);
    }

    public void nextPage()
    {
        page++;
        drawLevelPage(page);
    }

    private void clearLevelGrid()
    {
        foreach (Transform child in grid.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// With a single page both buttons end up disabled, since page equals both 1 and maxPages.
    /// </summary>
    private void activateButtons(int page)
    {

        nextPageBtn.interactable = true;
        prevPageBtn.interactable = true;

        if(page == 1)
        {
            prevPageBtn.interactable = false;
        }

        if(page == maxPages)
        {
            nextPageBtn.interactable = false;
        }
    }

    private void drawLevelPage(int page)
    {

        clearLevelGrid();
        currentPage.text = page.ToString();

        // Page 2 covers indexes 18 to 35, labelled 19 to 36. The loop stops early on the last page
        // once the index passes the final level.
        for (int i = 0; i < PAGE_BUTTONS; i++)
        {

            //set level number
            int num = i + (page - 1) * PAGE_BUTTONS;
            if (num > lvls.Count - 1) break;

            //instantiate button
            LevelButton lvl = Instantiate(ButtonPrefab);
            lvl.manager = manager;
            lvl.lvlNum = num;

            // Passing false keeps the button's local layout values rather than its world position,
            // so the grid layout can place it.
            lvl.transform.SetParent(grid.transform, false);

            //set button number
            lvl.btnText.text = (num + 1).ToString();

            //set checkpoint sprite base on level data
            if(lvls[num].Checkpoint == true)
            {
                    lvl.checkpoint = true;
            }
            lvl.SetupSprite();


            //set level buttons active base on last level achieved
            if (num <=  lastLv)
            {

                // Levels up to the last reached checkpoint are playable and later ones stay
                // locked, so lastLv 5 unlocks the buttons labelled 1 to 6.
                lvl.btn.interactable = true;

            } else
            {
                lvl.btn.interactable = false;
            }



        }

        activateButtons(page);


    }

}
