/*
 * Runs level flow and the turn cycle as a single instance that survives scene loads. On start it
 * reads the level list from the LevelOrder XML resource, creates the Player and builds the current
 * level's Map. Later level changes reload the active scene asynchronously and hold activation
 * until the UI overlay reports it is shown; the sceneLoaded handler then builds the new level.
 * Turns cycle through player input, player animations, enemy actions and enemy animations, and a
 * dead player halts the cycle in Loading.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Scales the frame time given to AnimationManager, so 2.0 plays animations twice as fast.
    /// </summary>
    [SerializeField] private float SPEED_MOD = 1.0f;
    [HideInInspector]
    public List<Utils.Level> levels;
    [HideInInspector]
      public int CurrentLevel;
    [HideInInspector]
    public int LastLevel;

    public enum GameState
    {
        Loading, PlayerTurn, EnemyTurn, PlayerAnimations, EnemyAnimations, Pause
    };

    private GameState currentGameState;

    private static GameManager instance;
    [HideInInspector]
    public Player Player;
    [HideInInspector]
    public Map Map;
    [HideInInspector]
    public List<Enemy> creatures;
    [HideInInspector]
    public List<Prop> props;

    private UnityEngine.AsyncOperation newScene;

    private UIManager UIManager => UIManager.Instance;

    public GameManager.GameState CurrentGameState => currentGameState;

    public static GameManager Instance => instance;

    /// <summary>
    /// The JustActivated flag makes the next enemy turn skip this enemy once; adding the same enemy
    /// again is ignored.
    /// </summary>
    public void AddEnemy(Enemy enemy)
    {
        enemy.JustActivated = true;
        if (!creatures.Contains(enemy)) creatures.Add(enemy);
    }

    public void AddProp(Prop prop){
        if (!props.Contains(prop)) props.Add(prop);
    }

    public void RemoveCreature(Enemy c)
    {
        creatures.Remove(c);
    }

    public void RemoveProp(Prop p)
    {
        props.Remove(p);
    }

    private void Awake()
    {
        // A second GameManager that arrives with a reloaded scene destroys itself, so the first
        // one keeps its level list, Player and state.
        if (instance != null)
        {
            Destroy(gameObject); // Non crea un nuovo GameManager se questo esiste
            return;
        }
        instance = this;
        // Mantiene il GameManager tra le scene
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // A level index stored under loadLevel is used once and then deleted, so a later launch
        // without it starts at level 0.
        CurrentLevel = PlayerPrefs.GetInt("loadLevel", 0);
        PlayerPrefs.DeleteKey("loadLevel");

        LoadLevelsFromXml();
        // Later reloads of the game scene go through OnGameSceneLoaded; the first level is built
        // directly below.
        SceneManager.sceneLoaded += OnGameSceneLoaded;

        GameObject playerObj = Instantiate(Resources.Load("prefab/Player") as GameObject);
        Player = playerObj.GetComponent<Player>();
        Player.Init();     // Setup dei parametri dell'oggetto

        LoadLevel();
    }

    // Update is called once per frame
    private void Update()
    {
        // Only the animation states advance without input; once no animation is pending, Next_Turn
        // moves the cycle on.
        if(currentGameState == GameState.PlayerAnimations || currentGameState == GameState.EnemyAnimations)
        {
            if (AnimationManager.HasPendingAnimation()){
                AnimationManager.Update(Time.deltaTime * SPEED_MOD);
            }else{
                Next_Turn();
            }
        }
    }

    public void LoadLevelsFromXml()
    {
        TextAsset file = Resources.Load("LevelOrder") as TextAsset;
        XmlReader reader = XmlReader.Create(new System.IO.StringReader(file.text));

        levels = new List<Utils.Level>();

        reader.MoveToContent();
        // These two reads step from the root into its children, and the loop reads nodes at that
        // depth until one at another depth appears, such as the root's end tag. A missing or
        // non-boolean checkpoint attribute makes Boolean.Parse throw.
        reader.Read(); reader.Read();
        int depth = reader.Depth;
        while (reader.Depth == depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                Utils.Level lvl = new Utils.Level();
                lvl.File = reader.GetAttribute("file");
                lvl.Name = reader.GetAttribute("name");
                lvl.Tip = reader.GetAttribute("tip");
                lvl.Checkpoint = Boolean.Parse(reader.GetAttribute("checkpoint"));

                levels.Add(lvl);
            }
            reader.Read();
        }
        reader.Close();
        // LastLevel is the highest valid index, so an empty list gives -1.
        LastLevel = levels.Count -1;
    }

    /// <summary>
    /// Runs once the overlay covers the screen. It lets the held scene load activate, which fires
    /// OnGameSceneLoaded, and it throws when no load is pending.
    /// </summary>
    public void OverlayShown()
    {
        if (newScene != null)
        {
            newScene.allowSceneActivation = true;
        }
        else
        {
            throw new Exception("Nessuna scena da attivare");
        }
        UIManager.Instance.HideGameOverPanel();
        UIManager.Instance.HPBar.UpdateHP();
    }

    public void OverlayHidden()
    {
        // On the next Update with no pending animation, Next_Turn checks for game over and runs an
        // enemy turn before the player moves.
        currentGameState = GameState.PlayerAnimations;
    }

    private void OnGameSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "game")
        {
            newScene = null;
            LoadLevel();
        }
        else
        {
            // Any scene other than game tears down the persistent Player, UI and manager, and the
            // handler unsubscribes first so it is not left on a destroyed object.
            SceneManager.sceneLoaded -= OnGameSceneLoaded;
            Destroy(Player.gameObject);
            Destroy(UIManager.Instance.gameObject);
            Destroy(gameObject);
        }
    }   

    public void LoadNextLevel()
    {
        currentGameState = GameState.Loading;
        CurrentLevel+=1;

        // Past the last index only the end panel is shown: no load starts and the state stays
        // Loading.
        if (CurrentLevel > LastLevel){
            UIManager.Instance.ShowEndPanel();
            return;
        }

        // The highest level reached is saved under level only when it grows.
        if (PlayerPrefs.GetInt("level", 0) < CurrentLevel){
            PlayerPrefs.SetInt("level", CurrentLevel);
            PlayerPrefs.Save();
        }

        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        // Activation waits for OverlayShown, so the overlay hides the scene swap.
        newScene.allowSceneActivation = false;
        UIManager.ShowOverlay();
    }

    public void RestartLevel()
    {
        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        newScene.allowSceneActivation = false;
        currentGameState = GameState.Loading;
        UIManager.ShowOverlay();
    }

    private void LoadLevel()
    {
        UIManager.ShowLoadPanel(levels[CurrentLevel].Name, levels[CurrentLevel].Tip, levels[CurrentLevel].Checkpoint);

        currentGameState = GameState.Loading;

        // Fresh lists and a cleared animation queue keep the previous level's actors and
        // animations out of the new turn cycle.
        creatures = new List<Enemy>();
        props = new List<Prop>();
        AnimationManager.Clear();

        Camera.main.GetComponent<CameraController>().follow = true;
        GameObject mapHolder = new GameObject();
        Map = mapHolder.AddComponent<Map>();
        Map.LoadFromXml(levels[CurrentLevel].File);

        // The Player is placed both on the grid and in world space, then registered as the start
        // tile's creature.
        Player.SetPosition(Map.Start.X, Map.Start.Y);
        Player.transform.position = new Vector2(Map.Start.X, Map.Start.Y);
        Camera.main.GetComponent<CameraController>().SetTarget(Player.transform);

        Map.Start.Creature = Player;

        Map.Entrance.ActivateRoom();

        UIManager.HPBar.UpdateHP();
        UIManager.Instance.LoadCompleted();
    }

    private bool CheckGameOver()
    {
        if (Player.isDead()){
            currentGameState = GameState.Loading;
            UIManager.ShowGameOverPanel();
            return true;
        }
        return false;
    }

    public void RestartFromCheckpoint()
    {
        Player.Revive();

        int lvl = CurrentLevel;
        // Walks back to the nearest level flagged Checkpoint, stopping at 0. For example, with
        // checkpoints at 0 and 3 and a current level of 5, the restart is at 3.
        for (; lvl > 0  && !levels[lvl].Checkpoint; lvl--){
        }

        CurrentLevel = lvl;

        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        newScene.allowSceneActivation = false;
        currentGameState = GameState.Loading;
        UIManager.ShowOverlay();
    }

    private void StartPlayerTurn()
    {        
            Player.StartTurn();
            currentGameState = GameState.PlayerTurn;   
    }

    /// <summary>
    /// Called by a successful player move and by Update once animations drain. Loading ignores
    /// calls, and Pause keeps the state.
    /// </summary>
    public void Next_Turn()
    {
        switch (currentGameState)
        {
            case GameState.Loading:
                return;
            case GameState.PlayerTurn:
                currentGameState = GameState.PlayerAnimations;
                break;
            case GameState.EnemyTurn:
                currentGameState = GameState.EnemyAnimations;
                break;
            case GameState.PlayerAnimations:
                if (CheckGameOver())
                    return;
                StartEnemyTurn();
                break;
            case GameState.EnemyAnimations:
                if (CheckGameOver())
                    return;
                currentGameState = GameState.PlayerTurn;
                Player.StartTurn();
                break;
            case GameState.Pause:
                break;
        }
    }

    private void StartEnemyTurn()
    {
        if (currentGameState == GameState.Loading)
            return;

        currentGameState = GameState.EnemyTurn;

        // StartTurn runs for each enemy that is not newly activated before the list is sorted
        // ascending by TurnOrder, and enemies then act in that order. A newly activated enemy
        // skips both steps once and loses its flag.
        foreach (Enemy e in creatures){
            if (!e.JustActivated) e.StartTurn();
        }

        creatures.Sort(delegate(Enemy x, Enemy y)
        {
            return x.TurnOrder.CompareTo(y.TurnOrder);
        });

        foreach (Enemy e in creatures){
            if (!e.JustActivated) e.ExecuteTurn();
            else e.JustActivated = false;
        }

        foreach (Prop p in props){
            p.StartTurn();
        }

        // Jumping straight to EnemyAnimations lets Update play the queued enemy and prop
        // animations and then hand the turn back to the player.
        currentGameState = GameState.EnemyAnimations;
    }
}
