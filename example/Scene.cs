/*
 * Builds the game's objects in code, setting their fields as the inspector would, then hands the
 * parentless ones to Engine.Load, which makes them and their children live and runs Awake and
 * OnEnable. Do then turns each typed line into engine frames, input, a dialogue answer, a contact
 * or a printout. Make records every object built without a parent as a root, so only roots reach
 * Load; the obstacle and bug templates from Prefab bypass Make and stay inactive until they are
 * cloned. All wiring happens before Load, so fields are already set when components first wake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's scene built in code, with its fields set as the inspector would, and the typed
/// commands that play it. Art and sound are blank placeholders.
/// </summary>
public class Scene
{
    readonly List<GameObject> roots = new List<GameObject>();
    public Image overlay;
    public CanvasGroup titleScreen;
    public CanvasGroup HUD;
    public HeartMeter heartMeter;
    public HungerGauges hungerGauges;
    public BackgroundRotate background;
    public DayManager dayManager;
    public Kettle kettle;
    public BirdController[] birds;

    public Scene()
    {
        // Reset clears the engine's shared state (live objects, time, message listeners, tweens,
        // input players and the open question), so a Scene built after another starts from
        // nothing.
        Engine.Reset();
        LayerMask.layers["Obstacle"] = 8;
        LayerMask.layers["Recycle"] = 9;

        var canvas = Make("Canvas");
        // The overlay starts as black with alpha 0, so it is invisible until something changes its
        // colour.
        overlay = Make("Overlay", canvas).AddComponent<Image>();
        overlay.color = new Color(0, 0, 0, 0);
        titleScreen = Make("Title", canvas).AddComponent<CanvasGroup>();
        HUD = Make("HUD", canvas).AddComponent<CanvasGroup>();
        // The title group keeps CanvasGroup's default alpha of 1, while the HUD starts hidden at
        // 0.
        HUD.alpha = 0;
        var startGame = canvas.AddComponent<StartGame>();
        startGame.overlay = overlay;
        startGame.HUD = HUD;
        startGame.titleScreen = titleScreen;
        canvas.AddComponent<Quit>();
        canvas.AddComponent<FPSDisplay>();

        heartMeter = Make("Hearts", HUD.gameObject).AddComponent<HeartMeter>();
        // Four sprites named heart0 to heart3; the meter's image starts on heart0.
        heartMeter.heartSprites = Enumerable.Range(0, 4).Select(i => new Sprite("heart" + i)).ToArray();
        heartMeter.image = heartMeter.gameObject.AddComponent<Image>();
        heartMeter.image.sprite = heartMeter.heartSprites[0];
        hungerGauges = Make("Hunger", HUD.gameObject).AddComponent<HungerGauges>();
        hungerGauges.sliders = new[] { "HungerA", "HungerB" }.Select(n => Make(n, hungerGauges.gameObject).AddComponent<Slider>()).ToArray();
        // The chained assignment sets both hunger values and both slider values to 1 in one
        // statement.
        hungerGauges.hungerA = hungerGauges.hungerB = hungerGauges.sliders[0].value = hungerGauges.sliders[1].value = 1f;

        var questions = Make("Questions");
        var trigger = questions.AddComponent<ConversationTrigger>();
        trigger.question = "The kettle whistles. What do we do?";
        // Answers and sequences are parallel arrays: answer n runs sequences[n - 1], so both must
        // have the same length.
        trigger.answers = new[] { "Make tea together", "Keep flying", "Blame the other bird" };
        trigger.sequences = new[] { "Message(BirdsHappy)", "Message(BirdsNeutral)", "Message(BirdsAngry)" };
        var questionManager = questions.AddComponent<QuestionManager>();
        questionManager.HUD = HUD;
        // ResumeTime runs only after every command started by the chosen answer has stopped.
        trigger.onConversationEnd = questionManager.ResumeTime;

        background = Make("Background").AddComponent<BackgroundRotate>();
        background.overlay = overlay;
        var ambiance = Make("Ambiance").AddComponent<Ambiance>();
        ambiance.snapshotDawn = new AudioMixerSnapshot("Dawn");
        ambiance.snapshotDay = new AudioMixerSnapshot("Day");
        ambiance.snapshotDusk = new AudioMixerSnapshot("Dusk");
        ambiance.snapshotNight = new AudioMixerSnapshot("Night");
        dayManager = Make("DayManager").AddComponent<DayManager>();
        var generator = Make("ObstacleGenerator").AddComponent<ObstacleGenerator>();
        generator.dayManager = dayManager;
        generator.boundsX = new Vector2(-2f, 2f);
        generator.boundsY = new Vector2(0.5f, 1.5f);
        // Each obstacle template is named after its tag and has a child named Obstacle on layer 8
        // with a solid collider. Bugs get layer 0, a trigger collider and a Rigidbody.
        generator.obstacles = new[] { "Clank", "Boot", "Lily" }.Select(tag => Prefab<Obstacle>(tag, "Obstacle", tag, LayerMask.NameToLayer("Obstacle"), false)).ToArray();
        generator.ladybug = Prefab<Bug>("Ladybug", "Bug", "Bug", 0, true);
        generator.dragonfly = Prefab<Bug>("Dragonfly", "Bug", "Bug", 0, true);
        generator.firefly = Prefab<Bug>("Firefly", "Bug", "Bug", 0, true);
        var recycle = Make("Recycle");
        recycle.layer = LayerMask.NameToLayer("Recycle");
        recycle.AddComponent<Collider>().isTrigger = true;

        // The kettle must exist before the birds are built, because Bird parents each body to
        // kettle.gameObject.
        var kettleObject = Make("Kettle");
        kettleObject.AddComponent<Rigidbody>();
        kettleObject.AddComponent<Collider>();
        kettle = kettleObject.AddComponent<Kettle>();
        // Bird 0, at x = -0.3, is the captain; bird 1, at x = 0.3, is not.
        birds = new[] { Bird(0, "BirdA", -0.3f), Bird(1, "BirdB", 0.3f) };
        kettle.BirdA = birds[0];
        kettle.BirdB = birds[1];

        var gameSFX = Make("GameSFX").AddComponent<GameSFX>();
        // Each Sound call adds its own AudioSource to the same object, with a 0.5 s clip.
        gameSFX.correct = Sound(gameSFX, "correct");
        gameSFX.neutral = Sound(gameSFX, "neutral");
        gameSFX.wrong = Sound(gameSFX, "wrong");
        gameSFX.eat = Sound(gameSFX, "eat");
        gameSFX.eat2 = Sound(gameSFX, "eat2");
        var chirpSFX = Make("ChirpSFX").AddComponent<ChirpSFX>();
        // Sounds numbers its clips from 1, so this gives crow1 and crow2.
        chirpSFX.crow = Sounds(chirpSFX, "crow", 2);
        chirpSFX.sparrow = Sounds(chirpSFX, "sparrow", 2);
        var clankSFX = Make("ClankSFX").AddComponent<ClankSFX>();
        clankSFX.clanks = Sounds(clankSFX, "clank", 4);
        clankSFX.boots = Sounds(clankSFX, "boot", 3);
        clankSFX.lilys = Sounds(clankSFX, "lily", 3);

        Engine.Load(roots.ToArray());
    }

    /// <summary>
    /// Only an object with no parent is added to roots; children go live through their root when
    /// Load activates it.
    /// </summary>
    GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        if (parent == null) roots.Add(go);
        return go;
    }

    /// <summary>
    /// The tag, layer and collider go on the child, not on the returned root, so contact lookups
    /// that search children find them. Only Bug templates get a Rigidbody.
    /// </summary>
    static GameObject Prefab<T>(string name, string childName, string tag, int layer, bool isTrigger) where T : Component
    {
        var prefab = new GameObject(name);
        var child = new GameObject(childName) { tag = tag, layer = layer };
        child.transform.parent = prefab.transform;
        child.AddComponent<T>();
        if (typeof(T) == typeof(Bug)) child.AddComponent<Rigidbody>();
        child.AddComponent<Collider>().isTrigger = isTrigger;
        return prefab;
    }

    /// <summary>
    /// The body sits at local (x, 0.5, 0) under the kettle, so it moves with it. The head and its
    /// visual are roots, so they move on their own. With the kettle at the origin, BirdA's body is
    /// at (-0.3, 0.5, 0) and its head at (-0.3, 0.8, 0.2).
    /// </summary>
    BirdController Bird(int id, string name, float x)
    {
        var body = Make(name, kettle.gameObject);
        body.transform.localPosition = new Vector3(x, 0.5f, 0f);
        var bird = body.AddComponent<BirdController>();
        bird.ID = id;
        bird.isCaptain = id == 0;
        bird.horizontalAxis = "Horizontal";
        bird.verticalAxis = "Vertical";
        bird.anim = body.AddComponent<Animator>();

        var head = Make(name + "Head");
        var headController = head.AddComponent<BirdHeadController>();
        headController.rb = head.AddComponent<Rigidbody>();
        headController.bird = bird;
        headController.headOffset = new Vector3(0f, 0.3f, 0.2f);
        // The head has no parent, so setting its position here sets its localPosition directly.
        head.transform.position = body.transform.position + headController.headOffset;
        bird.headCollider = head.AddComponent<SphereCollider>();
        bird.headCollider.isTrigger = true;
        // The head collider is enabled, and the visual follows the head, only for the bird that is
        // not the captain.
        bird.headCollider.enabled = !bird.isCaptain;

        bird.headFollow = Make(name + "HeadVisual").AddComponent<HeadFollow>();
        bird.headFollow.headTarget = head.transform;
        bird.headFollow.isFollowing = !bird.isCaptain;
        bird.headFollow.transform.position = head.transform.position;
        return bird;
    }

    static AudioSource Sound(Component owner, string name)
    {
        var source = owner.gameObject.AddComponent<AudioSource>();
        source.clip = new AudioClip(name, 0.5f);
        return source;
    }

    static AudioSource[] Sounds(Component owner, string name, int count) =>
        Enumerable.Range(1, count).Select(i => Sound(owner, name + i)).ToArray();

    public void Do(string line)
    {
        // Runs of spaces give no empty words. A missing word throws IndexOutOfRangeException and a
        // bad number throws FormatException; Program's loop catches both.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // A blank line has no first word and does nothing.
            case null:
                break;
            case "wait":
                // Each step advances 0.02 s of unscaled time, so "wait 1.5" gives round(75.0) = 75
                // frames. Game time moves only by that times timeScale. The loop stops early once
                // the game quits.
                for (int frames = (int)Math.Round(float.Parse(words[1]) * 50); frames > 0 && !Application.hasQuit; frames--)
                    Engine.Step(0.02f);
                break;
            case "press":
                Player(words[1]).Press(words[2]);
                break;
            case "stick":
                // Both axes stay held at these values until the next stick command for that
                // player.
                Player(words[1]).SetAxis("Horizontal", float.Parse(words[2]));
                Player(words[1]).SetAxis("Vertical", float.Parse(words[3]));
                break;
            case "answer":
                // Choose ignores a number out of range, and any answer given while no question is
                // open.
                ConversationTrigger.Choose(int.Parse(words[1]));
                break;
            case "touch":
                // Find gives null for a name that is not live, and Touch then returns without
                // effect.
                Engine.Touch(Engine.Find(words[1]), Engine.Find(words[2]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Any name other than "system" must parse as a player index. Only 0 and 1 exist; other numbers
    /// throw IndexOutOfRangeException, which Program's loop catches.
    /// </summary>
    static Player Player(string name) => name == "system" ? ReInput.players.SystemPlayer : ReInput.players.GetPlayer(int.Parse(name));

    void Show()
    {
        Console.WriteLine($"time {Time.time:0.00} s, timeScale {Time.timeScale:0.00}, {dayManager.timeOfDay}");
        Console.WriteLine($"overlay {overlay.color}, title {titleScreen.alpha:0.00}, HUD {HUD.alpha:0.00}");
        Console.WriteLine($"hearts {heartMeter.image.sprite.name}, hunger {hungerGauges.sliders[0].value:0.00} {hungerGauges.sliders[1].value:0.00}");
        Console.WriteLine($"background {background.transform.eulerAngles.z:0.0}, kettle {kettle.transform.position} lean {kettle.transform.eulerAngles.z:0.0}");
        foreach (var bird in birds)
            Console.WriteLine($"{bird.gameObject.name} {(bird.isCaptain ? "captain" : "eater")} {bird.state}, head {bird.headFollow.transform.position}");
        // Clones are recognised by the "(Clone)" suffix that Instantiate appends. Each one's
        // position is read from the first collider found in it or its children.
        foreach (var clone in Engine.Objects.Where(o => o.name.EndsWith("(Clone)")))
            Console.WriteLine($"{clone.name} {clone.GetComponentInChildren<Collider>().transform.position}");
        // GUI.text holds the last label any OnGUI drew. It is null before the first frame, which
        // prints just "fps ".
        Console.WriteLine("fps " + GUI.text);
    }
}
