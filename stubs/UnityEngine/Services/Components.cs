// Stand-in for UnityEngine.Camera, Renderer, SpriteRenderer, ParticleSystem, ParticleSystemRenderer,
// Animation and AudioSource (Unity engine): components that only keep their values, since nothing is
// rendered, simulated or played. Camera.main is the camera on the active object tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the visible height in world units, as in Unity.
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // No particles are simulated, so none is ever alive.
        public bool IsAlive()
        {
            return false;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        // No clip is animated: the animation is marked playing and true is answered.
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }
}
