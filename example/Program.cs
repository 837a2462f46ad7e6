// The start: plays the game's scene from typed taps, one command a line, and prints after each
// what the screen shows. At quit or the end of input the game quits as Unity quits it.
using System;
using System.Linq;
using UnityEngine;

// Building the scene also runs one frame, so the first printout already shows the saved currency,
// best score and shop quantities.
var scene = new Scene();
Console.WriteLine(Show());
string line;
// Reading stops at the end of input, when ReadLine gives null, or at a line that is exactly quit
// apart from surrounding spaces; "quit now" goes on as a command.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // A rejected command changed nothing, so the list of commands is printed before the unchanged
    // screen.
    if (!scene.Command(line))
    {
        Console.WriteLine(Scene.Commands);
    }
    Console.WriteLine(Show());
}
// The quit message reaches only the scripts on the game's object, here LuxGameScript and
// BestScore, and no frame runs after it.
scene.game.gameObject.SendMessage("OnApplicationQuit");
// Save writes every pref held in memory to the file, including any that were set but not yet
// saved.
PlayerPrefs.Save();
Console.WriteLine(Show());

string Show()
{
    string OnOff(bool on) => on ? "on" : "off";
    TimeEffect boost = scene.timeBoost;
    GameObject[] balls = scene.frost.balls;
    // FindIndex gives -1 when no ball is active, which the ball field prints as none.
    int ball = Array.FindIndex(balls, b => b.activeSelf);
    UI2DSprite taser = scene.taserButton.sprite;
    UI2DSpriteAnimation ice = scene.frost.iceScreen.GetComponent<UI2DSpriteAnimation>();
    // The boost field shows the boost time while the label's parent panel is active, and otherwise
    // the cooldown fill to two decimals, so a fill of 0.5 prints 0.50; the levels field lists the
    // indexes of active level objects, such as " 0 2".
    return $"currency {scene.shop.currencyLabel.text} | score {scene.game.currentScore} | best {scene.bestScore.bestScoreLabel.text}"
        + $" | select item {Array.FindIndex(scene.select.items, i => i.activeSelf)}, {(scene.select.gameContainer.activeSelf ? "game" : "select")} open"
        + $" | beam {OnOff(scene.laser.effectObject.activeSelf)}"
        + $" | taser {(taser.enabled && taser.gameObject.activeSelf ? taser.sprite2D.name : "off")}"
        + $" | torch {OnOff(scene.torch.activationIndicator.activeSelf)}"
        + $" | ball {(ball < 0 ? "none" : ball + (balls[ball].GetComponent<TweenPosition>().enabled ? " flying" : ""))}"
        + $" | ice {(scene.frost.iceScreen.activeSelf ? (ice.isPlaying ? "on, animating" : "on") : "off")}"
        + (boost.boostTimeLabel.transform.parent.gameObject.activeSelf
            ? $" | boost {boost.boostTimeLabel.text}" : $" | cooldown {boost.cooldownIndicator.fillAmount:0.00}")
        + " | shop" + string.Concat(scene.items.Select(i => $" {i.itemIndex}:q={i.quantityLabel.text},p={i.priceLabel.text}{(i.lockUI.activeSelf ? ",locked" : "")}"))
        + " | levels" + string.Concat(scene.game.levels.Select((l, i) => l.activeSelf ? " " + i : ""))
        + $" | dialog {(scene.shop.dialog.activeSelf ? "open" : "closed")}";
}
