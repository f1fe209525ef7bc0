/*
 * Stand-in for the game engine's (UnityEngine) audio, particles, animation, canvas groups, its UI
 * and event-system types: plain state that the host reads, no sound or drawing.
 */
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        public Color startColor = Color.white;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour { public float value; }
    public class Image : Behaviour { }
    public class Text : Behaviour { public string text; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
