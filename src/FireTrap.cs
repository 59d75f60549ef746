/*
 * Floor trap that hurts non-flying movers while armed, in one of three modes: FIXED flips state
 * only when triggered, TIMED arms once every turns_number turns, and SEQUENCE follows a string of
 * 0s and 1s. LoadFromXml reads the mode's settings, Init caches the animator and checks the
 * sequence, Activate sets the starting state, and StartTurn advances it each turn. Init must run
 * before Arm or Disarm because both drive the animator. A creature takes one point of damage when
 * the trap arms under it, when it steps in while armed, or at the start of a turn on an armed
 * trap.
 */
using UnityEngine;
using System;
using System.Xml;

[RequireComponent(typeof(Animator))]
public class FireTrap : Prop
{
    #region FIELDS
    /// <summary>
    /// Set when OnEnter or Arm has just dealt damage, so the standing check in StartTurn skips that
    /// turn's hit; StartTurn then clears it.
    /// </summary>
    private bool preventDoubleDamage;
    public Spikes_Mode mode;  // mode
    protected Animator animator;

    [Header("TIMED mode")]
    public int turns_number;  // turns parameter = numero di turni di attesa prima della attivazione
    public int current_turn;  // numero di turni trascorsi dalla precedente attivazione
    [Tooltip("indice iniziale per la stringa \"sequenza\" (inizia da 0)")]
    public int sequence_index; // indice iniziale della sequenza (inizia da 0)
    [Header("SEQUENCE mode")]
    public string sequence = string.Empty; // sequenza in stringa di 0 e 1
    public bool armed = true;  // stato attuale
    #endregion

    #region METHODS
    static string ACTIVE_TRANSITION = "Active";  // Transition

    public override void Activate()
    {
        SetFirstSprite();
        base.Activate();
    }
    /// <summary>
    /// A valid sequence is non-empty and made only of '0' and '1'.
    /// </summary>
    private bool IsSequenceValid()
    {
        string check = "01";
        if(sequence.Length == 0){
            return false;
        }
        foreach (char c in sequence)
        {
            if (!check.Contains(c.ToString()))
                return false;
        }
        return true;
    }

    public override void Init()
    {
        base.Init();
        animator = this.GetComponent<Animator>();
        animator.SetBool(ACTIVE_TRANSITION, armed);
        if (mode == Spikes_Mode.SEQUENCE)
        {
            if (!IsSequenceValid())
            {
                throw new Exception("FIRETRAP: Sequenza non corretta");
            }
            if (sequence_index >= sequence.Length)
                throw new Exception("FIRETRAP: indice sequenza non valido");
        }
    }

    public override void OnEnter(Mover m)
    {
        if (armed && !m.IsFlying)
        {
            m.Damage(1, this);
            m.Damage_Anim(1,this);
            preventDoubleDamage = true;
        }
    }

    /// <summary>
    /// Esegue azioni su user input
    /// </summary>
    public override void StartTurn()
    {
        base.StartTurn();
        if (mode == Spikes_Mode.TIMED)
        {
            // Counts down with wrap, so turns_number must be positive; zero makes the modulo
            // throw. With turns_number 3 and current_turn 2, the next turns give 1, 0 (armed), 2,
            // 1, 0 (armed).
            current_turn = (current_turn - 1 + turns_number) % turns_number;
            if (current_turn == 0)
            {
                //attiva
                Arm();
            }
            else
            {
                //disattiva
                Disarm();
            }
        }
        if (mode == Spikes_Mode.SEQUENCE)
        {
            // The index advances before it is read and wraps at the end: with sequence "0011" and
            // index 3, the next turn reads index 0 and disarms.
            if(++sequence_index == sequence.Length){
                sequence_index = 0;
            }
            switch(sequence[sequence_index]){
                case '1':
                Arm();
                break;
                case '0':
                Disarm();
                break;
            }
        }

        // Hits a non-flying creature already standing on an armed trap, unless OnEnter or Arm has
        // already hit it this turn.
        if(!preventDoubleDamage && armed && ((Walkable)this.Tile).Creature != null && !((Walkable)this.Tile).Creature.IsFlying){
            Mover m = ((Walkable)this.Tile).Creature;
            m.Damage(1,this);
            m.Damage_Anim(1,this);
        }
        preventDoubleDamage = false;
        
    }

    private void Arm(){
        // An already armed trap plays no animation and deals no extra damage.
        if(armed)
            return;
        armed = true;
        animator.SetBool(ACTIVE_TRANSITION, armed);
        /// animazione attivazione
        if(((Walkable)this.Tile).Creature != null && !((Walkable)this.Tile).Creature.IsFlying){
            preventDoubleDamage = true;
            Mover m = ((Walkable)this.Tile).Creature;
            m.Damage(1,this);
            m.Damage_Anim(1,this);
        }
    }

    private void Disarm(){
        armed = false;
        animator.SetBool(ACTIVE_TRANSITION , armed);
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
    public override void Trigger(Mover m)
    {
        // SEQUENCE mode ignores triggers.
        switch (mode)
        {
            case Spikes_Mode.FIXED:
                if (armed)
                {
                    Disarm();
                }
                else
                {
                    Arm();
                }
                break;
            case Spikes_Mode.TIMED:
                // Restarting at turns_number gives a full cycle before the next arming: with 3,
                // the next StartTurn sets current_turn to 2.
                current_turn = turns_number;
                Disarm();
                break;
        }
    }
    #endregion

    public enum Spikes_Mode { FIXED, TIMED, SEQUENCE };

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        mode = (Spikes_Mode)int.Parse(reader.GetAttribute("mode"));
        if (mode == Spikes_Mode.TIMED)
        {
            turns_number = int.Parse(reader.GetAttribute("turns_number"));
            current_turn = int.Parse(reader.GetAttribute("current_turn"));
        }
        if (mode == Spikes_Mode.SEQUENCE)
        {
            sequence = reader.GetAttribute("sequence");
            sequence_index = int.Parse(reader.GetAttribute("sequence_index"));
        }
        // armed is read in every mode and is the state FIXED starts with.
        armed = bool.Parse(reader.GetAttribute("armed"));
    }

    private void SetFirstSprite()
    {
        // Matches the armed state to the loaded counter or sequence position without advancing it;
        // Arm here may already hit a creature on the tile.
        if (mode == FireTrap.Spikes_Mode.TIMED)
        {
            if (current_turn == 0)
            {
                Arm();
            }
            else
            {
                Disarm();
            }
        }
        if (mode == FireTrap.Spikes_Mode.SEQUENCE)
        {
            switch (sequence[sequence_index])
            {
                case '1':
                    Arm();
                    break;
                case '0':
                    Disarm();
                    break;
            }
        }
    }
}
