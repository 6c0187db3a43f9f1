// The levels (each takes master and brings InGame in) and the prototype scene.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        static GameObject Level(int index)
        {
            Obj("SceneConfig").Add<SceneConfig>("takeMasterOnStart", true, "sceneComposition", new[] { "InGame" });
            Obj("InitLevel").Add<InitLevel>("m_levelIndex", index);
            Solid("Ground", null, 0, -0.5f, 0, new Vector3(80, 1, 80));
            return Obj("PlayerSpawn").Add<PlayerSpawn>().gameObject;
        }

        /// <summary>A static solid box of that size centred there.</summary>
        public static GameObject Solid(string name, GameObject parent, float x, float y, float z, Vector3 size)
        {
            GameObject go = Obj(name, parent, x, y, z);
            go.isStatic = true;
            go.Add<BoxCollider>("size", size);
            go.Add<MeshRenderer>();
            return go;
        }

        /// <summary>A pushable box, its pivot at its bottom.</summary>
        public static GameObject PushBox(string name, float x, float y, float z)
        {
            GameObject box = Obj(name, null, x, y, z);
            box.Add<Rigidbody>("useGravity", false, "mass", 100f, "constraints", RigidbodyConstraints.FreezeRotation);
            box.Add<BoxCollider>("center", new Vector3(0, 1, 0), "size", new Vector3(2, 2, 2));
            box.Add<Boxes2>("m_pushBoxClip", Clip("PushBox", 1f), "m_landBoxClip", Clip("LandBox"));
            return box;
        }

        public static void Level1()
        {
            Level(1);
            PushBox("Box", 4, 0, 4);
            Solid("Step", null, -8, 0.1f, 6, new Vector3(4, 0.2f, 4));
            Solid("Wall", null, 14, 0.9f, 6, new Vector3(4, 1.8f, 4));
            Solid("Ledge", null, -20, 2.5f, 6, new Vector3(4, 5, 4));
            GameObject slab = Obj("GhostSlab", null, 0, 0, -6);
            slab.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 0.5f, 0), "size", new Vector3(3, 1, 3));
            Obj("FX", slab).Add<ParticleSystem>();
            slab.Add<GhostSlab>();
        }

        public static void Level2()
        {
            Level(2);
        }

        public static void Prototype() { }
    }
}
