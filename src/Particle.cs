/*
 * One-shot animated effect whose Animator is disabled and advanced by hand through ParticleUpdate,
 * so its timing follows the frame time the caller passes in. onAnimationEnd notifies the owning
 * AnimParticle, if there is one, and destroys the object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SpriteRenderer))]

public class Particle : MonoBehaviour
{

    private AnimParticle animParticle;

    protected Animator animator;
    public int X { get; private set; }
    public int Y { get; private set; }

    public void SetPosition(int x, int y)
    {
        X = x;
        Y = y;
    }

    public virtual void Init(AnimParticle a)
    {
        animParticle = a;
        // The grid position is the world position rounded to whole cells.
        SetPosition(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        animator = GetComponent<Animator>();
        animator.enabled = false;
    }

    public void ParticleUpdate(float deltaTime){
       animator.Update(deltaTime);
    }

    public void onAnimationEnd()
    {
        animator.StopPlayback();    
        if(animParticle != null) animParticle.onAnimationEnded();
        Destroy(gameObject);
    }

}
