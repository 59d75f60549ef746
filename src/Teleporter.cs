/*
 * Floor pad that moves a non-flying mover to a linked destination tile. OnEnter updates tile
 * occupancy and position at once and queues the visible jump. Init and Update show a faded copy of
 * the pad at the destination whenever the player stands next to the pad.
 */
using UnityEngine;
using System.Xml;

public class Teleporter : Prop
{
    public enum Style { orange = 0, cyan, red, green, purple };
    public Style style;
    public Walkable destination;

    private GameObject destObject;
    public bool showDestination = true;

    #region METHODS

    #region PROPERTIES
    public override bool IsAttackable()
    {
        return false;
    }
    public override bool IsBlocking()
    {
        return false;
    }
    #endregion

    private void Warp_Anim(Mover mover, Vector3 destination)
    {
        mover.transform.position = destination;
    }

    public override void OnEnter(Mover m)
    {
        // Nothing happens if the destination holds a creature or the mover flies.
        if(destination.Creature == null && !m.IsFlying)
        {
            // The logical position and tile occupancy change now; the transform moves only when
            // the queued function runs after the mover's earlier animations.
            m.SetPosition(destination.X, destination.Y);
            ((Walkable)GameManager.Instance.Map.GetTileAt(X,Y)).Creature = null; //forse non serve
            destination.Creature = m;
            AnimationManager.EnqueueAnimation(m,new AnimFunction(m,()=>
            {
                Warp_Anim(m, destination.transform.position);
            },AnimationManager.GetLastAnim(m)));
        }
    }
    #endregion

    public override void Init()
    {
       base.Init();
       if(showDestination){
            destObject = new GameObject();
            SpriteRenderer sr = destObject.AddComponent<SpriteRenderer>();
            // Copies whichever sprite the renderer holds when Init runs, at half alpha.
            sr.sprite = this.spriteRenderer.sprite;
            sr.color = new Color(1,1,1,0.5f);
            sr.sortingLayerName = "Enemies";
            destObject.transform.position = destination.transform.position;
            destObject.SetActive(false);
       }
    }

    public void Update(){
        if(!showDestination){
            return;
        }
        // Each frame, adjacency of the player to the pad decides visibility, which is only toggled
        // when it changes.
        if(Utils.AreAdjacent(GameManager.Instance.Player.transform.position,this.transform.position)){
            if(!destObject.activeSelf){
                destObject.SetActive(true);
            }
        }else{
            if(destObject.activeSelf){
                destObject.SetActive(false);
            }
        }
    }

    #region MISC
    public override void SetupSprite()
    {
        base.SetupSprite();
        // Style cyan loads prop_teleport_1.
        this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_teleport_"+(int)style);
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        this.style = (Style)int.Parse(reader.GetAttribute("style"));
        int x = int.Parse(reader.GetAttribute("destination_x"));
        int y = int.Parse(reader.GetAttribute("destination_y"));
        destination = (Walkable) Utils.GetTileAt(x,y);
    }
    #endregion
}
