/*
 * Builds a headless scene for the game and drives it from standard input. LoadScene makes every
 * object inactive, wires the GameManager fields to them, then activates all but the hidden ones
 * and runs one frame. The static game field it sets is what Screen, Tap and the command table
 * read, so it must run first. Main maps each line's first word to an action, runs it, steps one
 * more frame and prints the state line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

// The Unity player's part: builds the scene and turns typed lines into input.
public static class Program
{
    static GameManager game;

    // Objects start inactive so that every field is set before any Awake runs.
    static GameObject Make() => new GameObject { activeSelf = false };

    static TextMeshProUGUI Text() => Make().AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Templates tagged "obs" stay inactive, so FindGameObjectsWithTag skips them, while active
    /// copies made with Instantiate are counted. The trigger flag decides which message Block
    /// sends.
    /// </summary>
    static GameObject Shape(bool trigger)
    {
        var shape = Make();
        shape.tag = "obs";
        shape.AddComponent<Rigidbody2D>();
        shape.AddComponent<Collider2D>().isTrigger = trigger;
        return shape;
    }

    public static GameManager LoadScene()
    {
        // Clears the scene, coroutines and tweens, so a second load, as each test does, starts
        // empty.
        Player.Reset();
        var root = Make();
        game = root.AddComponent<GameManager>();
        root.AddComponent<AdManager>();
        (game.lobbypanel, game.endpanel, game.hero, game.contButton) = (Make(), Make(), Make(), Make());
        (game.scoreText, game.bestText, game.endBestText) = (Text(), Text(), Text());
        (game.squareObs, game.circleObs, game.lineObs, game.arrowObs) = (Shape(false), Shape(false), Shape(true), Shape(true));
        game.hero.AddComponent<HeroController>();
        game.bg = Make().AddComponent<SpriteRenderer>();
        game.contButton.AddComponent<ReviveButtonScript>().text = Text().gameObject;
        var keeper = Make();
        keeper.transform.position = new Vector3(0, -3);
        keeper.AddComponent<Rigidbody2D>();
        keeper.AddComponent<KeeperController>();

        // The end panel, score text, continue button and prefabs start hidden.
        foreach(var obj in GameObject.scene.Where(o => o.tag != "obs").Except(new[] { game.endpanel, game.scoreText.gameObject, game.contButton }))
        {
            obj.SetActive(true);
        }
        // On this first frame every new behaviour gets Start, then Update and FixedUpdate in the
        // same frame.
        Player.Step();
        return game;
    }

    public static void Wait(float seconds)
    {
        // One frame per 1/60 s: Wait(2.1f) runs while i < 126, so 126 frames, and a value of 0 or
        // less runs none.
        for(int i = 0; i < seconds * 60; i++)
        {
            Player.Step();
        }
    }

    // Presses on the keeper, moves over 10 frames; the next frame lets go.
    public static void Drag(float x)
    {
        var from = KeeperController.instance.transform.position;
        Input.buttonHeld = true;
        for(int i = 0; i <= 10; i++)
        {
            // Frame i puts the pointer at from.x + x·i/10, so Drag(2) from 0 goes 0, 0.2 … 2,
            // always at the keeper's height; frame 0 is the press.
            Input.mousePosition = new Vector3(from.x + x * i / 10, from.y);
            Player.Step();
        }
        Input.buttonHeld = false;
    }

    // The lowest shape meets the keeper.
    static void Block()
    {
        // Only active shapes are found; with none, collider is null and nothing is sent.
        var collider = GameObject.FindGameObjectsWithTag("obs").OrderBy(s => s.transform.position.y).FirstOrDefault()?.GetComponent<Collider2D>();
        if(collider != null)
        {
            // A trigger receives the collider itself, and a solid shape gets an empty Collision2D.
            KeeperController.instance.gameObject.SendMessage(collider.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", collider.isTrigger ? collider : new Collision2D());
        }
    }

    /// <summary>
    /// A hidden button ignores the tap, because Invoke on the null action is skipped.
    /// </summary>
    static void Tap(GameObject button, Action click) => (button.activeSelf ? click : null)?.Invoke();

    static string Screen()
    {
        var c = game.bg.color;
        var countdown = game.contButton.GetComponent<ReviveButtonScript>().text.GetComponent<TextMeshProUGUI>();
        return $"score {(game.scoreText.gameObject.activeSelf ? game.scoreText.text : "-")} | best {game.bestText.text} | lobby {game.lobbypanel.activeSelf}"
            + $" | end {game.endpanel.activeSelf} | continue {(game.contButton.activeSelf ? countdown.text : "-")} | shapes {GameObject.FindGameObjectsWithTag("obs").Length}"
            + $" | keeper {KeeperController.instance.transform.position.x:0.##} | bg {c.r:0.00} {c.g:0.00} {c.b:0.00}";
    }

    public static void Main()
    {
        var actions = new Dictionary<string, Action<float>>
        {
            ["start"] = _ => Tap(game.lobbypanel, game.clickedStart),
            ["continue"] = _ => Tap(game.contButton, game.clickedRevive),
            ["restart"] = _ => Tap(game.endpanel, game.clickedRestart),
            ["drag"] = Drag,
            ["block"] = _ => Block(),
            ["hit"] = _ => game.hero.SendMessage("OnCollisionEnter2D", new Collision2D()),
            ["wait"] = Wait,
        };
        LoadScene();
        Console.WriteLine(Screen());
        string line;
        while((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing or unreadable number leaves value at 0, so "wait" alone runs no frames.
            float.TryParse(words.ElementAtOrDefault(1), out float value);
            // A blank line has no first word and falls to "", which, like any unknown word, does
            // nothing and prints nothing.
            if(actions.TryGetValue(words.FirstOrDefault() ?? "", out var act))
            {
                act(value);
                Player.Step();
                Console.WriteLine(Screen());
            }
        }
    }
}
