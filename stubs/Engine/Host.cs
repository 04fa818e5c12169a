// The host surface of the engine stand-in: what the engine itself does around the game's code.
// It runs frames, feeds the finger, the mouse and keys, sets the screen size and starts a new
// scene. The start (example/) and the tests drive the game through it.
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Runs one frame of dt seconds; a finger that began last frame is now moved or
        /// stationary.</summary>
        public static void Frame(double dt = 1.0 / 60)
        {
            Scene.Frame(dt);
            for (int i = 0; i < Input.Touches.Count; i++)
            {
                var t = Input.Touches[i];
                if (t.phase == TouchPhase.Ended) { Input.Touches.RemoveAt(i--); continue; }
                t.phase = TouchPhase.Stationary;
                Input.Touches[i] = t;
            }
        }

        /// <summary>Puts one finger down, moves it, or lifts it; a touch also holds mouse button 0.</summary>
        public static void SetTouch(float x, float y, TouchPhase phase)
        {
            var touch = new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase };
            Input.Touches.Clear();
            Input.Touches.Add(touch);
            Input.mousePosition = new Vector3(x, y, 0);
            Input.MouseDown = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.Keys.Add(key); else Input.Keys.Remove(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Ends the pending destroys now, as the end of a frame does.</summary>
        public static void FlushDestroy() => Scene.ProcessDestroy();

        /// <summary>Forgets the scene, the clocks, the input, the loaded resources and the seed.</summary>
        public static void NewScene()
        {
            Scene.Clear();
            Physics2D.Clear();
            Resources.Clear();
            Time.Reset();
            Input.Touches.Clear();
            Input.Keys.Clear();
            Input.MouseDown = false;
            Random.InitState(0);
        }
    }
}
