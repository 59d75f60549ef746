/*
 * Hidden passage that looks like wall and blocks movement until triggered. It then opens, stops
 * blocking and activates its room, and it never closes again because OnExit does nothing.
 */
using UnityEngine;

public class FakeWall : Door
{
    bool open = false;

    #region METHODS

    public override void OnExit(Mover m){}

    #endregion
    #region PROPERTIES

    public override bool IsBlocking()
    {
        if(open)
        return false;
        return true;
    }
    public override void Trigger(Mover m){
        Debug.Log("trigger");
        open = true;
        AnimSwapSprite anim = new AnimSwapSprite(this,OpenDoor);
        AnimationManager.EnqueueAnimation(m,anim);
        if(!forRoom.IsActive()){
            ActivateRoom_Anim();
        }
    }


    #endregion

    public override void SetupSprite()
    {
        base.SetupSprite();
        bool valid = false, vertical = false;
        // The above and right neighbours count as wall if they are Wall tiles or hold another
        // FakeWall, so a run of fake walls takes the same orientation as the real wall beside it.
        // As in Door, the right neighbour wins.
        Tile t = Utils.GetTileAt(this.transform.position.x, this.transform.position.y + 1);
        
        bool upIsFake = false;
        if(t is Walkable){
            upIsFake = (((Walkable)t).Prop as FakeWall) != null;
        }

        Debug.Log(t != null && (t is Wall || upIsFake));
        if (t != null)
        {
            if (t is Wall || upIsFake)
            {
                vertical = true;
                valid = true;
            }
        }
        
        t = Utils.GetTileAt(this.transform.position.x + 1, this.transform.position.y);

        bool rightIsFake = false;
        if(t is Walkable){
            rightIsFake = (((Walkable)t).Prop as FakeWall) != null;
        }
        if (t != null)
        {
            if (t is Wall || rightIsFake)
            {
                vertical = false;
                valid = true;
            }
        }
        if (valid)
        {
            if (vertical)
            {
                // Wall sprites replace the door art loaded by base.SetupSprite, and OpenDoor is
                // left null, so Trigger's swap passes null.
                OpenDoor = null;
                ClosedDoor = Resources.Load<Sprite>("Sprites/world/wall/tile_wall_1_v0");
            }
            else
            {
                OpenDoor = null;
                ClosedDoor = Resources.Load<Sprite>("Sprites/world/wall/tile_wall_0_v0");
            }

            GetComponent<SpriteRenderer>().sprite = ClosedDoor;
        }
    }
}
