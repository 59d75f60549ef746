/*
 * Turns touch and arrow-key input into at most one Player move per accepted input during the
 * player's turn, with a quarter-second wait after each accepted move. Escape opens the pause
 * panel, or quits when the panel is already open. While paused, all input is ignored and a held
 * touch is forgotten.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    private float touchTime = 0;
    private bool checkContinuosTouch;

    private readonly float inputDelay = 0.25f; 

    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (UIManager.Instance.IsPauseOpen)
            {
                Application.Quit();
            }
            else
            {
                UIManager.Instance.ShowPausePanel();
            }
            return;
        }

        if (UIManager.Instance.IsPauseOpen)
        {
            checkContinuosTouch = false;
            return;
        }

        if (touchTime > 0)
        {
            touchTime -= Time.deltaTime;
        }

        // The timer only counts down, and moves are polled only during PlayerTurn, so a held key
        // repeats every inputDelay seconds.
        if (touchTime <= 0 && GameManager.Instance.CurrentGameState == GameManager.GameState.PlayerTurn)
        {
            if (PlayerControl()){
                touchTime = inputDelay;
            }
        }

    }

    /// <summary>
    /// Returns true only when Player.Input accepts the move. A touch's direction comes from its
    /// offset from the screen centre along the larger axis: viewport (0.9, 0.6) gives x 0.4 and y
    /// 0.1, so RIGHT. Arrow keys are checked afterwards and override the touch.
    /// </summary>
    public bool PlayerControl()
    {
        bool result = false;
        Utils.Direction dir = Utils.Direction.DOWN;
        if (Input.touchCount > 0)
        {
            // Touches over UI elements are left to the UI.
            if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                // The flag survives between frames, so a held finger keeps moving the player; on
                // the frame the touch ends, no move is made.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    checkContinuosTouch = false;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    checkContinuosTouch = true;
                }

                if (checkContinuosTouch)
                {
                    Vector2 pp = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);

                    float x = pp.x - 0.5f;
                    float y = pp.y - 0.5f;

                    if (Mathf.Abs(x) > Mathf.Abs(y))
                    {
                        dir = x > 0 ? Utils.Direction.RIGHT : Utils.Direction.LEFT;
                        result = true;
                    }
                    else
                    {
                        dir = y > 0 ? Utils.Direction.UP : Utils.Direction.DOWN;
                        result = true;
                    }

                }
            }
        }

        // When several arrow keys are held, the first one in this chain wins.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            dir = Utils.Direction.UP;
            result = true;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            dir = Utils.Direction.DOWN;
            result = true;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            dir = Utils.Direction.LEFT;
            result = true;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            dir = Utils.Direction.RIGHT;
            result = true;
        }

        if (result)
            return GameManager.Instance.Player.Input(dir);

        return false;
    }
}
