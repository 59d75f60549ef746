/*
 * Stair variant that blocks and can be attacked; hitting it as the Player loads the next level at
 * once, not through a queued animation.
 */
using UnityEngine;

public class Toilet : Stair
{
    public Toilet()
    {
    }
    public override bool IsAttackable()
    {
        return true;
    }
    public override bool IsBlocking()
    {
        return true;
    }
    public override void SetupSprite()
    {
        this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/toilet");
    }
    public override void Damage(int amount, Actor source)
    {
        toggle(true, (Mover)source);
    }
    public void toggle(bool byPlayer, Mover by){
        if(by is Player){
            GameManager.Instance.LoadNextLevel();
        }
    }
}
