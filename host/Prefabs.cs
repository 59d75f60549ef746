// The game's prefabs, built in code as their asset files would hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    /// <summary>
    /// Indexed by the creature animator's Direction value, with the sprite name built from the
    /// lowercased type name: a Goblin at 2 shows Sprites/characters/goblin_1_down.
    /// </summary>
    static readonly string[] Directions = { "up", "right", "down", "left" };

    /// <summary>
    /// Each path is bound to a builder that runs anew for every instance. The main scene's level
    /// picker loads prefab/UI/LevelButton, so this must run before that scene is built.
    /// </summary>
    public static void Register()
    {
        Resources.RegisterPrefab("prefab/Player", () => Creature(typeof(Player), "player"));
        // Each foreach pass has its own t, so every registered lambda builds the type of its own
        // pass.
        foreach (var t in new[] { typeof(Floor), typeof(Wall), typeof(Pit) })
            Resources.RegisterPrefab("Prefab/World/" + t.Name, () => Plain(t));
        foreach (var t in new[] { typeof(Bat), typeof(Goblin), typeof(Skeleton), typeof(Minotaur), typeof(Tick), typeof(Beholder) })
            Resources.RegisterPrefab("Prefab/Creatures/" + t.Name, () => Creature(t, t.Name.ToLower()));
        foreach (var t in new[] { typeof(Barrel), typeof(Pot), typeof(Statue), typeof(Door), typeof(FakeWall), typeof(Lever),
                     typeof(Altar), typeof(Hatch), typeof(Orb), typeof(Teleporter), typeof(Stair), typeof(Toilet) })
            Resources.RegisterPrefab("Prefab/Prop/" + t.Name, () => Plain(t));
        // The potion and the boulder set no sprite of their own: their prefabs carry it.
        foreach (var t in new[] { typeof(Potion), typeof(Boulder) })
            Resources.RegisterPrefab("Prefab/Prop/" + t.Name, () =>
            {
                GameObject go = Plain(t);
                // For a Potion this loads Sprites/world/props/prop_potion.
                go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_" + t.Name.ToLower());
                return go;
            });
        Resources.RegisterPrefab("Prefab/Prop/FireTrap", () =>
        {
            GameObject go = Plain(typeof(FireTrap));
            // The Active parameter picks the sprite: 1 shows firetrap_on, and any other value
            // shows firetrap_off.
            go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
            {
                spriteParameter = "Active",
                spriteFor = active => Resources.Load<Sprite>("Sprites/world/props/firetrap_" + (active == 1 ? "on" : "off"))
            };
            return go;
        });
        foreach (string fx in new[] { "heal", "laser_base", "laser_beam" })
        {
            Resources.RegisterPrefab("prefab/FX/" + fx, () =>
            {
                GameObject go = Plain(typeof(Particle));
                go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/fx/" + fx);
                // Each FX clip lasts 0.3 seconds and names onAnimationEnd as its end event.
                go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clipLength = 0.3f, endEvent = "onAnimationEnd" };
                return go;
            });
        }
        Resources.RegisterPrefab("prefab/UI/LevelButton", () =>
        {
            GameObject go = new GameObject("LevelButton");
            go.AddComponent<Image>();
            Button btn = go.AddComponent<Button>();
            LevelButton lb = go.AddComponent<LevelButton>();
            lb.btn = btn;
            // The button's text starts empty. It is a child Text, so GameHost finds it as the
            // button's label.
            lb.btnText = Scenes.Label(go.transform, "");
            btn.onClick.AddListener(lb.StartLevel);
            return go;
        });
    }

    /// <summary>
    /// Adds only the type's own component and names the object after the type. Callers then fetch a
    /// SpriteRenderer and an Animator from it, which this method does not add.
    /// </summary>
    static GameObject Plain(Type t)
    {
        GameObject go = new GameObject(t.Name);
        go.AddComponent(t);
        return go;
    }

    // A creature's animator shows <name>_1_<direction> by its "Direction" parameter.
    static GameObject Creature(Type t, string sprites)
    {
        GameObject go = Plain(t);
        // Only creatures get PixelSnap.
        go.AddComponent<PixelSnap>();
        go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            spriteParameter = "Direction",
            spriteFor = dir => Resources.Load<Sprite>("Sprites/characters/" + sprites + "_1_" + Directions[dir])
        };
        return go;
    }
}
