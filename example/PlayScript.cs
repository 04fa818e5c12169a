// The engine's part at run time: runs frames of 1/60 s and feeds the input of a play script, one
// command a line (# starts a comment). The physics' part (drive, break, hit) acts on the current
// vehicle.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayScript
{
    private readonly GameScene m_scene;

    public PlayScript(GameScene scene) { m_scene = scene; }

    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null) Execute(line);
    }

    public void Execute(string line)
    {
        var hash = line.IndexOf('#');
        var words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        var car = m_scene.Spawner.CurrentCar;
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--) EngineHost.Frame();
                break;
            case "touch":
            case "drag":
                EngineHost.SetTouch(F(1), F(2), words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved);
                EngineHost.Frame();
                break;
            case "release":
                EngineHost.SetTouch(Input.mousePosition.x, Input.mousePosition.y, TouchPhase.Ended);
                EngineHost.Frame();
                break;
            case "drive":
                if (car == null) break;
                foreach (var rb in car.GetComponentsInChildren<Rigidbody2D>(true)) rb.velocity = new Vector2(F(1), F(2));
                break;
            case "break":
                if (car == null) break;
                foreach (var joint in car.Rigidbody.GetComponents<WheelJoint2D>()) Physics2D.HostBreakJoint(joint);
                break;
            case "hit":
                var road = m_scene.Drawer.GetComponentInChildren<EdgeCollider2D>();
                var head = car?.Stickman.Head.GetComponent<Collider2D>();
                if (road == null || head == null) Console.WriteLine("hit: no road or no driver");
                else Physics2D.HostCollide(head, road, new Vector2(0, 20));
                break;
            // A tap is handled within a frame, so what it destroys is gone before the next one.
            case "click":
                var button = Find<Button>(words[1]);
                if (button == null) Console.WriteLine($"click {words[1]}: hidden");
                else if (!button.interactable) Console.WriteLine($"click {words[1]}: off");
                else button.onClick.Invoke();
                EngineHost.FlushDestroy();
                break;
            case "slide":
                var slider = Find<Slider>(words[1]);
                if (slider == null) Console.WriteLine($"slide {words[1]}: hidden");
                else slider.value = F(2);
                EngineHost.FlushDestroy();
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    private T Find<T>(string name) where T : Behaviour
        => m_scene.Root.GetComponentsInChildren<T>().FirstOrDefault(c => c.name == name && c.enabled);

    private void Show()
    {
        foreach (var c in m_scene.Root.GetComponentsInChildren<Behaviour>())
        {
            if (!c.enabled) continue;
            if (c is Text text) Console.WriteLine($"{text.name}: {text.text}");
            else if (c is Image image && image.type == Image.Type.Filled)
                Console.WriteLine($"{image.name}: fill {image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)}");
            else if (c is Slider slider) Console.WriteLine($"{slider.name}: {slider.value.ToString("0.##", CultureInfo.InvariantCulture)}");
        }
        var patterns = m_scene.Level.GetComponentsInChildren<LevelPattern>()
            .Select(p => p.name + "@" + p.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture));
        Console.WriteLine("patterns: " + string.Join(" ", patterns));
    }
}
