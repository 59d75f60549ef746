/*
 * Enemy spawner prop that counts down each turn. One turn before spawning it opens and shows a
 * faded preview of the coming enemy, then it spawns and closes. Init builds the preview object at
 * the spawn tile, and StartTurn drives the countdown through Open, Spawn and Close. Any damage
 * disarms it for good, so it neither spawns nor blocks.
 */
using UnityEngine;
using System.Xml;
using System;

public class Hatch : Prop
{
    /// <summary>
    /// Ogni quanti turni genera un nemico
    /// </summary>
    public int spawn_delay;
    /// <summary>
    /// Turns left until the next spawn; 1 means open and 0 means spawn now.
    /// </summary>
    public int current_turn;
    public string enemy_prefab;
    /// <summary>
    /// The tile I put the new enemy on
    /// </summary>
    public Walkable spawn_location;
    private GameObject mobObject; //ho bisogno del game object per avere la preview

    //direzione in cui lo spawnato viene indirizzato (va nella direzione opposta alla tile di spawn)
    public Utils.Direction spawnDirection;
    public bool armed = true;
    public override void Init()
    {
        base.Init();
        setSpawnDirection();
        // The preview is a separate hidden object, faded to 30% alpha, placed on the Enemies layer
        // and sorted by -Y like a creature on that row.
        mobObject = new GameObject();
        mobObject.transform.position = spawn_location.transform.position;
        mobObject.SetActive(false);
        SpriteRenderer sr = mobObject.AddComponent<SpriteRenderer>();
        sr.sprite = getPreviewSprite(spawnDirection);
        
        sr.sortingOrder = spawn_location.Y * -1;

        sr.color = new Color(1,1,1,0.3f);
        sr.sortingLayerName = "Enemies";
    }

    protected virtual void setSpawnDirection(){
        spawnDirection = Utils.getDirection(this.transform.position,spawn_location.transform.position);
    }

    protected Sprite getPreviewSprite(Utils.Direction dir){
        // For enemy_prefab "bat" and a direction named Up, this loads Sprites/characters/bat_1_up.
        string resurce = enemy_prefab +"_1_"+dir.ToString().ToLower();
        return Resources.Load<Sprite>("Sprites/characters/"+resurce);
    }
    protected void showMobPreview(){
        // Shown only when the spawn tile has no creature and no prop, the same test Spawn uses.
        if(spawn_location.Creature == null && spawn_location.Prop == null)
            mobObject.SetActive(true);
    }
    protected void hideMobPreview(){
        mobObject.SetActive(false);
    }

    #region PROPERTIES
    public override bool IsAttackable()
    {
        if(armed)
        return true;
        return false;
    }
    public override bool IsBlocking()
    {
        if(armed)
        return true;
        return false;
    }
    #endregion

    public override void StartTurn()
    {
        base.StartTurn();
        if(!armed)
            return;
        // Countdown with wrap, so spawn_delay must be positive. With spawn_delay 4 and
        // current_turn 3 the turns give 2, then 1 (open), then 0 (spawn and close), then 3. With
        // spawn_delay 1 it spawns every turn and never opens.
        current_turn = (current_turn - 1 + spawn_delay) % spawn_delay;
        switch(current_turn){
            case 1:
                Open();
                break;
            case 0:
                Spawn();
                Close();
            break;
            default:
            break;
        }
    }


    public virtual void Open(){
        showMobPreview();
        spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/world/props/prop_hatch_open");
    }
    public virtual void Close(){
        hideMobPreview();
        spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/world/props/prop_hatch_closed");
    }


    public override void Damage(int amount, Actor source)
    {
        // Any damage disarms the hatch permanently without touching health or calling the base; it
        // closes and moves to the Props sorting layer.
        spriteRenderer.sortingLayerName = "Props";
        armed = false;
        Close();
    }

    public void Spawn(){
        // A blocked spawn tile skips this spawn while the countdown keeps going.
        if(spawn_location.Creature == null && spawn_location.Prop == null){            

            GameObject newEnemy = GameObject.Instantiate(Resources.Load("prefab/Creatures/"+enemy_prefab) as GameObject);
            newEnemy.transform.position = spawn_location.transform.position;
            Enemy enemy = newEnemy.GetComponent<Enemy>();
            enemy.SetPosition(spawn_location.X,spawn_location.Y);
            // Facing is set before Init and Activate, and the enemy is placed on the tile so later
            // moves see it.
            enemy.facing = spawnDirection; //metti la direzione giusta!
            enemy.Init();
            enemy.Activate();
            enemy.JustActivated = false;
            spawn_location.Creature = enemy;
        }
    }

    public override void SetupSprite()
    {
        // Shows open art only for the turn just before a spawn, matching what StartTurn shows.
        if(armed && current_turn == 1){
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_hatch_open");
        }else{
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_hatch_closed");
        }
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        this.spawn_delay = int.Parse(reader.GetAttribute("spawn_delay"));
        this.current_turn = int.Parse(reader.GetAttribute("current_turn"));
        this.enemy_prefab = reader.GetAttribute("enemy_prefab");
        int spawn_x = int.Parse(reader.GetAttribute("spawn_x"));
        int spawn_y = int.Parse(reader.GetAttribute("spawn_y"));
        spawn_location = (Walkable)Utils.GetTileAt(spawn_x,spawn_y);
    }
}
