/*
 * Keeps one persistent owner of the in-game panels and the full-screen overlay. Loading runs as a
 * chain: the load panel fades in, then LoadPanel waits for its fade, the loading and a tap. After
 * that the panel fades out, the overlay is hidden and GameManager gets OverlayHidden. Showing the
 * overlay fades it in and reports OverlayShown once it is opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public HPBar HPBar;
	public Image OverlayPanel;
	public GameOverPanel GameOverPanel;
    public PausePanel PausePanel;
    public EndPanel EndPanel;
    public LoadPanel LoadPanel;

    public bool IsPauseOpen {
        get { return PausePanel.isActiveAndEnabled; }
    }

    private static UIManager instance;
	public static UIManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		// A second copy, for example from reloading a scene that contains one, destroys itself so
		// the first copy stays the instance.
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		OverlayPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides the overlay at once, unlike the fades, but sends GameManager the same notice.
	/// </summary>
	public void HideOverlay() {
		var c = OverlayPanel.color;
		c.a = 0.0f;
		OverlayPanel.color = c;
		OverlayPanel.gameObject.SetActive(false);
		GameManager.Instance.OverlayHidden();
	}
	
	public void ShowOverlay() {
        StartCoroutine(FadeInOverlay());
	}

    public void ShowGameOverPanel() {
        GameOverPanel.gameObject.SetActive(true);
    }

    public void HideGameOverPanel()
    {
        GameOverPanel.gameObject.SetActive(false);
    }

    public void ShowLoadPanel(string level_name, string level_info, bool checkpoint) {
       
        LoadPanel.SetInfo(level_name, level_info, checkpoint);
        StartCoroutine(FadeInLoading());
    }

    public void HideLoadPanel()
    {
        StartCoroutine(FadeOutLoading());
    }

    public void LoadCompleted()
    {
        LoadPanel.LoadingCompleted();
    }

    public void ShowPausePanel()
    {
        // Pausing is allowed only while it is the player's turn.
        if (GameManager.Instance.CurrentGameState == GameManager.GameState.PlayerTurn)
        {
            PausePanel.gameObject.SetActive(true);
        }
    }

    public void HidePausePanel()
    {
        PausePanel.gameObject.SetActive(false);
    }

    public void ShowEndPanel()
    {
        EndPanel.gameObject.SetActive(true);
    }

    public void HideEndPanel()
    {
        EndPanel.gameObject.SetActive(false);
    }



    IEnumerator FadeOutOverlay() {
		
		Color c = OverlayPanel.color;
		// At 1 alpha per second, an opaque overlay takes about one second to clear.
		while (c.a > 0.0f) {
			c.a -= Time.deltaTime;
			OverlayPanel.color = c;
			yield return null;
		}
		OverlayPanel.gameObject.SetActive(false);
		GameManager.Instance.OverlayHidden();
	}

    IEnumerator FadeInOverlay()
    {

        // The alpha is read before activating the overlay. If it is already 1, the loop is skipped
        // and OverlayShown is sent at once. At 0.8 per second, a fade from 0 to 1 takes 1.25
        // seconds.
        Color c = OverlayPanel.color;
        OverlayPanel.gameObject.SetActive(true);
        while (c.a < 1.0f)
        {
            c.a += Time.deltaTime * 0.8f;
            OverlayPanel.color = c;
            yield return null;
        }
        GameManager.Instance.OverlayShown();
    }

    IEnumerator FadeOutLoading()
    {

        var c = LoadPanel.GetComponent<CanvasGroup>();
        while (c.alpha > 0)
        {
            // At 1.5 per second, a full fade takes about 0.67 seconds.
            c.alpha -= Time.deltaTime * 1.5f;
            yield return null;
        }
        LoadPanel.gameObject.SetActive(false);
        HideOverlay();
    }

     IEnumerator FadeInLoading()
    {
        LoadPanel.gameObject.SetActive(true);

        var c = LoadPanel.GetComponent<CanvasGroup>();
        while (c.alpha < 1.0f)
        {
            c.alpha += Time.deltaTime * 1.5f;
            yield return null;
        }
        // Tells the panel its fade-in is done; the tap prompt still waits for LoadCompleted.
        LoadPanel.SetPanelAlphaOk();
    }


    
}
