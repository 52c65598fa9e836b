// Stand-in for Unity's scene and player loop: the host loads the objects that a scene file
// would hold and calls Frame; each frame runs Start where due, the fixed steps (FixedUpdate and
// physics), Update, the tweens, and then removes what was destroyed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Scene
    {
        private const float FixedStep = 0.02f;
        private static readonly List<GameObject> destroyed = new();
        private static float fixedTime;

        public static List<GameObject> Objects { get; } = new();

        /// <summary>Replaces the scene with these objects and their children, then wakes them.</summary>
        public static void Load(params GameObject[] roots)
        {
            Objects.Clear();
            destroyed.Clear();
            fixedTime = 0;
            Physics.Reset();
            DG.Tweening.Tween.Reset();
            Add(roots);
        }

        public static void Frame(float deltaTime)
        {
            for (fixedTime += deltaTime; fixedTime >= FixedStep; fixedTime -= FixedStep)
            {
                Time.deltaTime = FixedStep;
                Run("FixedUpdate");
                Physics.Step(FixedStep);
            }
            Time.deltaTime = deltaTime;
            Run("Update");
            DG.Tweening.Tween.Step(deltaTime);
            foreach (var gameObject in destroyed)
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                var tree = gameObject.Tree.ToHashSet();
                Objects.RemoveAll(tree.Contains);
            }
            destroyed.Clear();
        }

        /// <summary>Adds these objects and their children to the scene, then wakes them.</summary>
        internal static void Add(params GameObject[] roots)
        {
            var tree = roots.SelectMany(root => root.Tree).ToList();
            Objects.AddRange(tree);
            foreach (var behaviour in tree.SelectMany(o => o.Behaviours).ToList())
                behaviour.Send("Awake");
        }

        internal static void Destroy(GameObject gameObject) => destroyed.Add(gameObject);

        /// <summary>Sends a message to enabled behaviours of active objects, each started first.</summary>
        private static void Run(string message)
        {
            foreach (var behaviour in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Behaviours).Where(b => b.enabled).ToList())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                behaviour.Send(message);
            }
        }
    }
}
