// Unity's part: the game's scene built from the real classes, each object wired while inactive as
// the inspector would wire it, then activated as a scene loads; and taps delivered as NGUI would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Scene
{
    /// <summary>
    /// Each entry is the typed form Command accepts: N is a non-negative integer and SECONDS a
    /// number in invariant-culture form.
    /// </summary>
    public const string Commands = "commands: laser | taser down | taser up | torch on | torch off | ball N | frost"
        + " | boost | left | right | load | select | shop N | buy | close | use N | mute on | mute off"
        + " | wait SECONDS | pause | quit";

    public readonly LuxAudioScript audio;
    public readonly LuxGameScript game;
    public readonly BestScore bestScore;
    public readonly LuxSelectScript select;
    public readonly ShopController shop;
    public readonly ShopItem[] items = new ShopItem[4];
    public readonly LaserEffect laser;
    public readonly LightningEffect taser;
    public readonly Taser taserButton;
    public readonly LightEffect torch;
    public readonly CameraTorch cameraTorch;
    public readonly FrostEffect frost;
    public readonly TimeEffect timeBoost;

    public Scene()
    {
        // Reset clears the previous scene's objects, coroutines and time scale, so every new
        // Scene, as each test builds, starts from an empty engine.
        Engine.Reset();
        // Clips are keyed by file name: two files with the same name make ToDictionary throw, and
        // a name used below with no file throws KeyNotFoundException.
        var clips = Resources.LoadAll("Sounds").Cast<AudioClip>().ToDictionary(c => c.name);

        // Add leaves each object inactive, so no Awake runs until the fields below are wired and
        // the object is activated.
        audio = Add<LuxAudioScript>("audio");
        // The same two sources are reachable both through sources and through the one-shot and
        // loop fields.
        audio.sources = new[] { audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>() };
        audio.oneShotSoundsSource = audio.sources[0];
        audio.loopSoundSource = audio.sources[1];

        laser = Add<LaserEffect>("laser");
        laser.effectObject = Obj("beam");
        laser.laserSounds = new[] { clips["laser1"], clips["laser2"] };

        taser = Add<LightningEffect>("taser");
        taser.soundEffect = clips["taser"];
        // The Taser button script shares the taser's object, so an OnPress message sent to that
        // object reaches both LightningEffect and Taser.
        taser.activeTaserScript = taserButton = taser.gameObject.AddComponent<Taser>();
        taserButton.animScript = Add<SpriteAnimation>("taser sprite");
        // Four frames named bolt0 to bolt3, which the tests read back to tell which frame shows;
        // the sprite starts on bolt0.
        taserButton.animScript.sprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "bolt" + i }).ToArray();
        taserButton.sprite = taserButton.animScript.gameObject.AddComponent<UI2DSprite>();
        taserButton.sprite.sprite2D = taserButton.animScript.sprites[0];

        torch = Add<LightEffect>("torch");
        torch.torchScript = cameraTorch = torch.gameObject.AddComponent<CameraTorch>();
        torch.activationIndicator = Obj("torch indicator");

        frost = Add<FrostEffect>("frost");
        frost.balls = new[] { Obj("ball 0"), Obj("ball 1") };
        foreach (GameObject ball in frost.balls)
        {
            // Each ball's tween starts disabled; the screen reads an enabled tween as the ball
            // flying.
            ball.AddComponent<TweenPosition>().enabled = false;
            ball.AddComponent<UI2DSpriteAnimation>();
        }
        frost.iceScreen = Obj("ice screen");
        frost.iceScreen.AddComponent<UI2DSpriteAnimation>();
        // The collider's enabled flag gates frost taps in Command.
        frost.buttonCollider = frost.gameObject.AddComponent<BoxCollider>();
        frost.frostSound = clips["frost"];
        frost.throwSound = clips["throw"];
        frost.windSound = clips["wind"];

        game = Add<LuxGameScript>("game");
        // Level order is laser, taser, torch, frost; the select previews below are built in the
        // same order.
        game.levels = new[] { laser.gameObject, taser.gameObject, torch.gameObject, frost.gameObject };
        bestScore = game.gameObject.AddComponent<BestScore>();
        bestScore.bestScoreLabel = Label("best score");

        select = Add<LuxSelectScript>("select");
        select.selectContainer = Obj("select container");
        select.gameContainer = Obj("game container");
        select.items = game.levels.Select(level => Obj("preview " + level.name)).ToArray();

        shop = Add<ShopController>("shop");
        shop.currencyLabel = Label("currency");
        shop.dialog = Obj("shop dialog");
        // Built from the last item down so that items[i + 1] already exists when item i takes it
        // as unlockableItem: item 3 gets null, item 2 gets item 3, and item 1, priced 1 + 1 = 2,
        // gets item 2.
        for (int i = items.Length - 1; i >= 0; i--)
        {
            ShopItem item = items[i] = Add<ShopItem>("shop item " + i);
            item.gameObject.AddComponent<UIButton>();
            item.itemIndex = i;
            item.price = i + 1;
            item.maxQuantity = 1;
            item.priceLabel = Label("price " + i);
            item.quantityLabel = Label("quantity " + i);
            item.lockUI = Obj("lock " + i);
            item.unlockableItem = i + 1 < items.Length ? items[i + 1] : null;
        }

        timeBoost = Add<TimeEffect>("time boost");
        timeBoost.boostTimeLabel = Label("boost time");
        // Only the panel's active state is read, by the screen and the tests, to tell whether a
        // boost is running.
        timeBoost.boostTimeLabel.transform.parent = Obj("boost panel").transform;
        timeBoost.cooldownIndicator = new GameObject { name = "cooldown" }.AddComponent<UI2DSprite>();

        // Activation order is Awake order: audio, game and shop wake first, then the items in
        // index order, then select and the time boost; the four effect objects are not activated
        // here.
        foreach (Component loaded in new Component[] { audio, game, shop }.Concat(items).Concat(new Component[] { select, timeBoost }))
        {
            loaded.gameObject.SetActive(true);
        }
        // One frame runs Start on every live script before the first command.
        Engine.Run(Engine.Step);
    }

    private static GameObject Obj(string name)
    {
        var gameObject = new GameObject { name = name };
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// The object is inactive when the component is added, so its Awake waits for SetActive(true).
    /// </summary>
    private static T Add<T>(string name) where T : Component, new() => Obj(name).AddComponent<T>();

    /// <summary>
    /// Labels are created active, since only their text is read.
    /// </summary>
    private static UILabel Label(string name) => new GameObject { name = name }.AddComponent<UILabel>();

    /// <summary>
    /// Delivers one typed command as the tap NGUI would send, then runs a frame; false, with nothing
    /// changed, for an unknown command or a missing or bad number.
    /// </summary>
    public bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "wait")
        {
            // NaN and negative values fail the range test and a million seconds or more is
            // refused; parsing ignores the local culture, so 0.5 always reads the same, and
            // Engine.Run turns 0.5 into 32 frames of 1/64 second.
            bool valid = float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)
                && seconds >= 0f && seconds < 1e6f;
            if (valid)
            {
                Engine.Run(seconds);
            }
            return valid;
        }
        // n is -1 for any second word that is not a non-negative integer, so "ball x" and "ball
        // -1" keep their own words as key and match nothing.
        int n = words.Length == 2 && int.TryParse(words[1], out int number) && number >= 0 ? number : -1;
        // A two-word command with a number maps to its pattern, as "shop 3" to "shop N" with n =
        // 3; others are their words rejoined with single spaces, so extra spaces don't matter.
        string key = words.Length == 2 && n >= 0 ? words[0] + " N" : string.Join(" ", words);
        // An N out of range fails its when guard and falls to null, so "ball 2" is rejected like
        // an unknown word; use N, mute and pause are called directly, with no active or enabled
        // check.
        Action tap = key switch
        {
            "laser" => () => Effect(laser, laser.Shoot),
            "taser down" => () => Effect(taser, () => taserButton.gameObject.SendMessage("OnPress", true)),
            "taser up" => () => Effect(taser, () => taserButton.gameObject.SendMessage("OnPress", false)),
            "torch on" or "torch off" => () => Effect(torch, () =>
            {
                // The device flag is set before ToggleActive, so the effect finds the requested
                // state.
                cameraTorch.Active = key == "torch on";
                torch.ToggleActive();
            }),
            "ball N" when n < frost.balls.Length => () => Effect(frost, () => frost.SelectItem(n)),
            "frost" => () => Effect(frost, frost.FrostHand, frost.buttonCollider.enabled),
            "boost" => () => Effect(timeBoost, timeBoost.StartTimeBoost),
            "left" => () => Deliver(select.selectContainer, select.SwitchLeft),
            "right" => () => Deliver(select.selectContainer, select.SwitchRight),
            "load" => () => Deliver(select.selectContainer, select.Load),
            "select" => () => Deliver(select.gameContainer, select.ShowSelect),
            "shop N" when n < items.Length => () => Deliver(items[n].gameObject, items[n].ShowDialog, items[n].buyButton.isEnabled),
            "buy" => () => Deliver(shop.dialog, shop.BuySelectedItem),
            "close" => () => Deliver(shop.dialog, shop.CloseDialog),
            "use N" when n < items.Length => () => items[n].UseItem(),
            "mute on" or "mute off" => () => audio.MuteSounds(key == "mute on"),
            "pause" => () => game.gameObject.SendMessage("OnApplicationPause", true),
            _ => null,
        };
        // A command that maps to nothing returns false before any frame runs.
        if (tap == null)
        {
            return false;
        }
        // A tap that Deliver drops still counts as accepted: true is returned and a frame runs.
        tap();
        // One frame after the tap lets Start and Update react, so the next printout reflects the
        // tap.
        Engine.Run(Engine.Step);
        return true;
    }

    /// <summary>A tap reaches an effect only while the game container is open.</summary>
    private void Effect(Component effect, Action tap, bool enabled = true) =>
        Deliver(effect.gameObject, tap, enabled && select.gameContainer.activeSelf);

    /// <summary>NGUI drops a tap on an inactive object or a disabled button.</summary>
    private static void Deliver(GameObject target, Action tap, bool enabled = true)
    {
        // Only the target's own activeSelf is checked, not its parents'.
        if (target.activeSelf && enabled)
        {
            tap();
        }
    }
}
