/*
 * Floor prop that opens and closes as movers pass over it and wakes its linked room on first
 * entry. LoadFromXml binds the room by name, and SetupSprite picks vertical or horizontal art from
 * the neighbouring walls. OnEnter and OnExit queue sprite swaps on the mover's animation queue, so
 * the door changes in step with that mover's movement.
 */
using UnityEngine;
using System;
using System.Xml;

[Serializable]
public class Door : Prop
{
    [SerializeField]
    protected Sprite OpenDoor, ClosedDoor;
    public Room forRoom;

    #region METHODS

    public override void OnEnter(Mover m)
    {
        base.OnEnter(m);
        // The room is activated at once, not queued; only the sprite swap below waits in the
        // mover's queue.
        if(!forRoom.IsActive()){
            ActivateRoom_Anim();
        }

        AnimSwapSprite anim = new AnimSwapSprite(this,OpenDoor);
        AnimationManager.EnqueueAnimation(m,anim);
    }
    public override void OnExit(Mover m)
    {
        base.OnExit(m);
         AnimSwapSprite anim = new AnimSwapSprite(this,ClosedDoor);
        AnimationManager.EnqueueAnimation(m,anim);
        
    }
    public void ActivateRoom_Anim(){
        forRoom.ActivateRoom();
    }

    #endregion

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

    public override void SetupSprite()
    {
        base.SetupSprite();
        bool valid = false, vertical = false;
        // A wall above gives vertical art. A wall to the right is checked second and overrides it,
        // so walls both above and to the right give horizontal art. With neither, the serialized
        // sprites and the renderer stay as they are.
        Tile t = Utils.GetTileAt(this.transform.position.x, this.transform.position.y + 1);
        if (t != null && t is Wall)
        {
            vertical = true;
            valid = true;
        }
        t = Utils.GetTileAt(this.transform.position.x + 1, this.transform.position.y);
        if (t != null && t is Wall)
        {
            vertical = false;
            valid = true;
        }

        if (valid)
        {
            if (vertical)
            {
                OpenDoor = Resources.Load<Sprite>("Sprites/world/props/prop_door_v_open");
                ClosedDoor = Resources.Load<Sprite>("Sprites/world/props/prop_door_v_closed");
            }
            else
            {
                OpenDoor = Resources.Load<Sprite>("Sprites/world/props/prop_door_h_open");
                ClosedDoor = Resources.Load<Sprite>("Sprites/world/props/prop_door_h_closed");
            }

            GetComponent<SpriteRenderer>().sprite = ClosedDoor;
        }
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        string roomName = reader.GetAttribute("room");
        // Rooms are searched on the Map two levels up the hierarchy; if no name matches, forRoom
        // keeps its previous value.
        foreach(Room r in this.transform.parent.parent.GetComponent<Map>().Rooms){
            if(r.transform.name == roomName){
                forRoom = r;
                break;
            }
        }
    }
}
