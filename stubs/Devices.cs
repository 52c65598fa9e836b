// Stand-ins for what Unity drives on devices: lights, audio (UnityEngine.Audio), visual effects
// (UnityEngine.VFX), TextMesh Pro texts (TMPro), ProceduralImage UI images and the input
// system's callbacks (UnityEngine.InputSystem). Nothing is drawn or heard: each holds its state,
// and a played sound or a sent effect event prints one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound {clip?.name} volume {volume:0.##}");
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) =>
            Console.WriteLine($"sound {clip.name} at {position} volume {volume:0.##}");
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, float> floats = new();

        public void SetFloat(string name, float value) => floats[name] = value;

        public void SendEvent(string eventName) =>
            Console.WriteLine($"effect {gameObject.name} {eventName} at {transform.position}" + string.Concat(floats.Select(f => $", {f.Key} {f.Value:0.##}")));
    }
}

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Started, Performed, Canceled }

    public class InputAction
    {
        public readonly struct CallbackContext
        {
            private readonly object value;

            public CallbackContext(InputActionPhase phase, object value) => (this.phase, this.value) = (phase, value);

            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;

            public T ReadValue<T>() where T : struct => value is T read ? read : default;
        }
    }
}
