// The game's two scenes, built in code as their scene files would hold them, fields wired.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Builders run inside Engine.Build, so no Awake or OnEnable reaches any object before the
        // whole scene is built and every field below is wired.
        SceneManager.Register("main", BuildMain);
        SceneManager.Register("game", BuildGame);
    }

    static void BuildMain()
    {
        Camera();
        GameObject background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/UI/menu_background");
        background.AddComponent<Scroller>().scrollSpeed = 0.3f;

        GameObject menu = new GameObject("Menu");
        MainMenuManager manager = menu.AddComponent<MainMenuManager>();
        menu.AddComponent<CanvasGroup>();
        manager.MainButtons = Child(menu.transform, "MainButtons");
        // play is declared first so that the Play button's click can call it. The lambda reads
        // play only when clicked, and by then it holds the BigLevelButton added just below.
        BigLevelButton play = null;
        Button playButton = MakeButton(manager.MainButtons.transform, "Play", "Play", () => play.StartLevel());
        play = playButton.gameObject.AddComponent<BigLevelButton>();
        play.manager = manager;
        play.lvlNum = 0;
        play.btn = playButton;
        MakeButton(manager.MainButtons.transform, "Levels", "Levels", manager.StartLevelPick);
        MakeButton(manager.MainButtons.transform, "Quit", "Quit", manager.QuitGame);

        manager.LevelPicker = Child(menu.transform, "LevelPicker");
        LevelPicker picker = manager.LevelPicker.AddComponent<LevelPicker>();
        picker.manager = manager;
        // The picker's template comes from Resources, so Prefabs.Register must have run before
        // this builder.
        picker.ButtonPrefab = (Resources.Load("prefab/UI/LevelButton") as GameObject).GetComponent<LevelButton>();
        picker.grid = Child(manager.LevelPicker.transform, "Grid").AddComponent<GridLayoutGroup>();
        picker.currentPage = Label(manager.LevelPicker.transform, "");
        picker.prevPageBtn = MakeButton(manager.LevelPicker.transform, "Prev", "Prev", picker.prevPage);
        picker.nextPageBtn = MakeButton(manager.LevelPicker.transform, "Next", "Next", picker.nextPage);
        MakeButton(manager.LevelPicker.transform, "Back", "Back", manager.CloseLevelPick);
        // The picker is hidden only after it is fully built.
        manager.LevelPicker.SetActive(false);
    }

    static void BuildGame()
    {
        GameObject gm = new GameObject("GameManager");
        gm.AddComponent<GameManager>();
        gm.AddComponent<InputManager>();

        Camera cam = Camera();
        CameraController controller = cam.gameObject.AddComponent<CameraController>();
        controller.cameraSelf = cam;
        controller.dampTime = 0.1f;
        PixelPerfectCamera pixelPerfect = cam.gameObject.AddComponent<PixelPerfectCamera>();
        pixelPerfect.retroSnap = true;
        pixelPerfect.assetsPixelsPerUnit = 16;

        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject root = new GameObject("UI");
        UIManager ui = root.AddComponent<UIManager>();
        ui.HPBar = Child(root.transform, "HPBar").AddComponent<HPBar>();
        ui.HPBar.Full = Resources.Load<Sprite>("Sprites/UI/heart_full");
        ui.HPBar.Empty = Resources.Load<Sprite>("Sprites/UI/heart_empty");
        ui.HPBar.Hearts = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            ui.HPBar.Hearts[i] = Child(ui.HPBar.transform, "Heart").AddComponent<Image>();
            ui.HPBar.Hearts[i].sprite = ui.HPBar.Full;
            // Each heart steps 40 pixels right, so x is 16, 56 and 96. y is 720 - 48 = 672 on the
            // fixed 1280 by 720 screen.
            ui.HPBar.Hearts[i].screenRect = new Rect(16 + 40 * i, UnityEngine.Screen.height - 48, 32, 32);
        }

        // The Overlay starts fully opaque black. GameHost finds it by the name "Overlay" and reads
        // the alpha of this Image.
        ui.OverlayPanel = Panel(root.transform, "Overlay").GetComponent<Image>();
        ui.OverlayPanel.color = new Color(0, 0, 0, 1);

        GameObject load = Panel(root.transform, "LoadPanel");
        ui.LoadPanel = load.AddComponent<LoadPanel>();
        // A CanvasGroup alpha of 0 keeps the load panel invisible, and GameHost prints it as faded
        // to 0 while it is active.
        load.AddComponent<CanvasGroup>().alpha = 0;
        ui.LoadPanel.Level_number = Label(load.transform, "");
        ui.LoadPanel.Level_name = Label(load.transform, "");
        ui.LoadPanel.Level_tip = Label(load.transform, "");
        ui.LoadPanel.Level_load = Label(load.transform, "");
        // Only the checkpoint label has fixed text; the other four start empty.
        ui.LoadPanel.Level_checkpoint = Label(load.transform, "Checkpoint");
        ui.LoadPanel.slider = Child(load.transform, "Slider").AddComponent<Slider>();
        MakeButton(load.transform, "Tap", "Tap", ui.LoadPanel.onTap);

        GameObject over = Panel(root.transform, "GameOverPanel");
        ui.GameOverPanel = over.AddComponent<GameOverPanel>();
        Menu(over.transform, "Game over", ("Restart", "Restart", ui.GameOverPanel.RestartLevel),
            ("Menu", "Main menu", ui.GameOverPanel.MainMenu), ("Exit", "Exit", ui.GameOverPanel.ExitGame));

        GameObject pause = Panel(root.transform, "PausePanel");
        ui.PausePanel = pause.AddComponent<PausePanel>();
        // The order of the tuples fixes the order of the array, so paused[1] is the "Restart
        // level" button used below.
        Button[] paused = Menu(pause.transform, "Pause", ("Resume", "Resume", ui.HidePausePanel), ("Restart", "Restart level", ui.PausePanel.RestartLevel),
            ("Menu", "Main menu", ui.PausePanel.MainMenu), ("Exit", "Exit", ui.PausePanel.ExitGame));
        // The panel's restart also closes it, or the reloaded level would stay paused.
        paused[1].onClick.AddListener(ui.HidePausePanel);

        GameObject end = Panel(root.transform, "EndPanel");
        ui.EndPanel = end.AddComponent<EndPanel>();
        Menu(end.transform, "The end", ("Restart", "Restart", ui.EndPanel.RestartGame), ("Exit", "Exit", ui.EndPanel.ExitGame));

        // All four panels start inactive. The Overlay, not in this list, stays active.
        foreach (var panel in new[] { load, over, pause, end }) panel.SetActive(false);
    }

    static Camera Camera()
    {
        GameObject go = new GameObject("Main Camera");
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        // An orthographic size of 4.5 is half the view's height, so the camera shows 9 units from
        // top to bottom.
        cam.orthographicSize = 4.5f;
        return cam;
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // false keeps the child's local transform instead of preserving its world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    // A panel covers the screen, so touches on it don't reach the game.
    static GameObject Panel(Transform parent, string name)
    {
        GameObject go = Child(parent, name);
        // The rect spans the whole screen as Screen reports it when the scene is built, 1280 by
        // 720.
        go.AddComponent<Image>().screenRect = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        return go;
    }

    // A panel's title and its buttons: name, label, what a click calls.
    static Button[] Menu(Transform panel, string title, params (string name, string label, Action onClick)[] buttons)
    {
        // The title label comes first, then the buttons, which are returned in argument order.
        Label(panel, title);
        var made = new Button[buttons.Length];
        for (int i = 0; i < buttons.Length; i++) made[i] = MakeButton(panel, buttons[i].name, buttons[i].label, buttons[i].onClick);
        return made;
    }

    public static Text Label(Transform parent, string text)
    {
        // Every label object is named "Text". Buttons are found by their text or their own name,
        // never by these names.
        Text label = Child(parent, "Text").AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button MakeButton(Transform parent, string name, string label, Action onClick)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        // The label is the button's child, which is where GameHost looks for a button's text.
        Label(go.transform, label);
        return button;
    }
}
