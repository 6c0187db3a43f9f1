// The levels (each takes master and brings InGame in) and the prototype scene.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        static GameObject Level(int index)
        {
            // Each level takes master, queries Persistent, composes InGame and is kept from
            // colliding with Menu.
            Obj("SceneConfig").Add<SceneConfig>("takeMasterOnStart", true, "scenesToQuery", new[] { "Persistent" },
                "sceneComposition", new[] { "InGame" }, "scenesNotToCollideWith", new[] { "Menu" });
            // The index passed here is 1 from Level1 and 2 from Level2.
            Obj("InitLevel").Add<InitLevel>("m_levelIndex", index);
            // An 80×1×80 box centred at y -0.5 puts the ground's top surface at y 0, where the
            // other objects stand.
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
            // The collider is centred 1 above the pivot with a size of 2, so it spans y 0 to 2. A
            // box placed at y 0 therefore rests on the ground top.
            box.Add<BoxCollider>("center", new Vector3(0, 1, 0), "size", new Vector3(2, 2, 2));
            box.Add<Boxes2>("m_pushBoxClip", Clip("PushBox", 1f), "m_landBoxClip", Clip("LandBox"));
            return box;
        }

        public static void Level1()
        {
            // Level(1) runs first, so the shared config, InitLevel, ground and spawn exist before
            // the level's own objects.
            Level(1);
            PushBox("Box", 4, 0, 4);
            // The tops of these solids sit at 0.2 (Step), 1.8 (Wall, equal to the player capsule
            // height) and 5 (Ledge) above the ground.
            Solid("Step", null, -8, 0.1f, 6, new Vector3(4, 0.2f, 4));
            Solid("Wall", null, 14, 0.9f, 6, new Vector3(4, 1.8f, 4));
            Solid("Ledge", null, -20, 2.5f, 6, new Vector3(4, 5, 4));
            GameObject slab = Obj("GhostSlab", null, 0, 0, -6);
            // The ghost slab's trigger spans y 0 to 1 over a 3×3 area around (0, -6).
            slab.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 0.5f, 0), "size", new Vector3(3, 1, 3));
            Obj("FX", slab).Add<ParticleSystem>();
            slab.Add<GhostSlab>();
            Plates();
            Lasers();
            Reloader();
            Tutorials();
            Elevators();
            // Entering this trigger at (30, 0, -30) is set up to name Level2 as the next level.
            Obj("NextLevelTrigger", null, 30, 0, -30).Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 1, 0), "size", new Vector3(3, 2, 3))
                .gameObject.Add<LoadNextLevel>("m_nextLevelName", "Level2");
            Obj("Music").Add<MusicPlayer>("m_music", Clip("LevelMusic", 120f));
            Obj("Waterfall", null, -30, 0, -10).Add<AmbiantEmitter>("m_clip", Clip("Waterfall", 5f));
            Obj("Volume").Add<PostProcessVolumeAssigner>();
            Obj("EditorMarker").Add<DestroyOnStart>();
            GameObject fader = Obj("Fader", null, 0, 3, 10);
            // The Fadable gets the SpriteRenderer added to the same Fader object.
            Fadable fadable = fader.Add<Fadable>("s_spr", fader.Add<SpriteRenderer>(), "m_fadeTime", 1f);
            var onStart = new UnityEngine.Events.UnityEvent();
            // The listener is bound to this Fadable and handed to CameraEvent as its event.
            onStart.AddListener(fadable.Begin);
            Obj("CameraEvent").Add<CameraEvent>("m_camEvent", onStart);
            GameObject ice = Obj("IceBox", null, 24, 0, -20);
            ice.Add<Rigidbody>("isKinematic", true);
            ice.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 1, 0), "size", new Vector3(4, 2, 4));
            // Inside the 4×2×4 ice trigger, the floor's top is at y 0.1 and the ceiling spans y
            // 1.9 to 2.0. Both colliders belong to child solids, and the Glue and Ice materials go
            // to Boxes1 alongside them.
            ice.Add<Boxes1>("m_floorCollider", Solid("Floor", ice, 0, 0.05f, 0, new Vector3(2, 0.1f, 2)).GetComponent<BoxCollider>(),
                "m_ceilCollider", Solid("Ceil", ice, 0, 1.95f, 0, new Vector3(2, 0.1f, 2)).GetComponent<BoxCollider>(),
                "m_glue", new PhysicMaterial("Glue"), "m_ice", new PhysicMaterial("Ice"));
        }

        /// <summary>A spawn elevator: its platform rises that high at the start, its sound lasts that long.</summary>
        static void SpawnElevator(float x, float z, float rise, float speed, float soundTime)
        {
            // The platform sits at the spawn's origin. Its collider is centred 0.25 below with a
            // height of 0.5, so its top surface is at the platform origin.
            GameObject spawn = Obj("SpawnElevator", null, x, 0, z);
            GameObject platform = Obj("Platform", spawn);
            platform.Add<Rigidbody>("isKinematic", true);
            platform.Add<BoxCollider>("center", new Vector3(0, -0.25f, 0), "size", new Vector3(3, 0.5f, 3));
            // The CheckPoint sits rise units above the platform, for example 3 in Level1 and 21 in
            // Level2.
            Obj("CheckPoint", platform, 0, rise, 0);
            Obj("PlatformEmitter 1", platform).Add<AudioSource>("clip", Clip("ElevatorMove", 2f), "loop", true, "outputAudioMixerGroup", TheAudioMixer.FindGroup("Action/Secondary"));
            // m_defaultActivation is set to false here, while the Plates lift leaves it unset.
            platform.Add<Platform>("m_defaultActivation", false, "m_speed", speed);
            spawn.Add<Elevator>("m_fct", Elevator.ElevatorFunction.Spawn, "m_platformElevatingClip", Clip("Elevating", soundTime));
        }

        /// <summary>The spawn elevator (its platform rises at the start), the exit one (to Level2) and its camera.</summary>
        static void Elevators()
        {
            // Level1's spawn elevator is at (-30, -20), with rise 3, speed 1 and a sound length of
            // 10.
            SpawnElevator(-30, -20, 3f, 1f, 10f);
            GameObject exit = Obj("ExitElevator", null, 0, 0, -30);
            // The Door child is created inline and given to the exit elevator as its moving door.
            exit.Add<Elevator>("m_fct", Elevator.ElevatorFunction.Exit, "m_nextLevelName", "Level2", "movingDoor", Obj("Door", exit));
            Obj("Light", exit, 0, 3, 0).Add<MeshRenderer>().gameObject.Add<AnimMaterialScript>();
            Camera("ElevatorCamera", 0, 5, -22).gameObject.Add<CameraElevator>();
        }

        /// <summary>One plate of each type, each with a link driving what it drives.</summary>
        static void Plates()
        {
            // All plates stand at z 16 with x from -12 to 26. Only SlabUltimate gets a camera, and
            // the two sync plates share type 5.
            Slab ultimate = Plate("SlabUltimate", 1, -12, Camera("SlabCamera", -12, 6, 12));
            Slab state = Plate("SlabState", 2, -4);
            Slab constant = Plate("SlabConstant", 3, 4);
            Slab counter = Plate("SlabCounter", 4, 12);
            Set(counter, "m_ObjCount", 2);
            Slab syncA = Plate("SlabSyncA", 5, 20), syncB = Plate("SlabSyncB", 5, 26);
            // Each sync plate names the other as its linked slab, both with a timerSync of 2, so
            // the pairing is set in both directions.
            Set(Set(syncA, "linkedSlab", syncB), "timerSync", 2f);
            Set(Set(syncB, "linkedSlab", syncA), "timerSync", 2f);

            // Doors stand at z 24. DoorUltimate has no camera, and Door gets DoorCamera.
            Door doorUltimate = Door("DoorUltimate", -12, null);
            Door door = Door("Door", 4, Camera("DoorCamera", 4, 6, 18));
            GameObject platform = Obj("Platform", null, -4, 0, 24);
            platform.Add<Rigidbody>("isKinematic", true);
            platform.Add<BoxCollider>("center", new Vector3(0, -0.25f, 0), "size", new Vector3(3, 0.5f, 3));
            // This lift's CheckPoint is 4 above its platform, and the lift moves at speed 2.
            Obj("CheckPoint", platform, 0, 4, 0);
            Obj("PlatformEmitter 1", platform).Add<AudioSource>("clip", Clip("PlatformMove", 2f), "loop", true, "outputAudioMixerGroup", TheAudioMixer.FindGroup("Action/Secondary"));
            Platform lift = platform.Add<Platform>("m_speed", 2f);
            Turret turret = Turret("Turret", 12, 1, 30, 0f);
            GameObject temporary = Obj("TemporaryCamera", null, 23, 0, 24);
            ActiveTemporaryCamera shot = temporary.Add<ActiveTemporaryCamera>("Cam", Camera("TemporaryShot", 23, 6, 18));

            // ToolBox.player is read when the link fires, not while Level1 is built. The sign
            // shows with 2 passed to it.
            Link(ultimate, () => { doorUltimate.ChangeState(); ToolBox.player.sign.Show(2f); });
            Link(state, () => lift.ChangeState());
            Link(constant, () => door.ChangeState());
            Link(counter, () => turret.ChangeState());
            // One link object serves both sync plates. It is named after SlabSyncA, the first of
            // them.
            Link(null, () => shot.ChangeState(), syncA, syncB);
        }

        static Slab Plate(string name, int type, float x, Cinemachine.CinemachineVirtualCamera camera = null)
        {
            // Each plate's trigger spans y 0 to 1 over a 3×3 area at z 16.
            GameObject go = Obj(name, null, x, 0, 16);
            go.isStatic = true;
            go.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 0.5f, 0), "size", new Vector3(3, 1, 3));
            return go.Add<Slab>("m_type", type, "m_virtualCamera", camera, "m_cameraTime", 1f, "m_slabButton", Obj("Button", go).Add<MeshRenderer>(),
                "m_clipDown", Clip("SlabDown"), "m_clipUp", Clip("SlabUp"));
        }

        /// <summary>
        /// The link object is named after the slab, or after the first of more when slab is null,
        /// for example "SlabCounterLink". Calling it with a null slab and no further slabs throws
        /// on more[0].
        /// </summary>
        static void Link(Slab slab, UnityEngine.Events.UnityAction action, params Slab[] more)
        {
            var activate = new UnityEngine.Events.UnityEvent();
            activate.AddListener(action);
            Link link = Obj((slab ?? more[0]).name + "Link").Add<Link>("IsActivate", activate);
            // Each slab is given a new list holding only this link, so a slab passed to Link twice
            // keeps only the second link.
            foreach (Slab s in more.Length > 0 ? more : new[] { slab })
                Set(s, "m_listLink", new System.Collections.Generic.List<Link> { link });
        }

        static Cinemachine.CinemachineVirtualCamera Camera(string name, float x, float y, float z)
        {
            GameObject go = Obj(name, null, x, y, z);
            // A 30° turn about x pitches the camera downward.
            go.transform.rotation = Quaternion.Euler(30, 0, 0);
            // Every camera built here starts at priority 0.
            return go.Add<Cinemachine.CinemachineVirtualCamera>("m_Priority", 0);
        }

        static Door Door(string name, float x, Cinemachine.CinemachineVirtualCamera camera)
        {
            GameObject go = Obj(name, null, x, 0, 24);
            // The door model is 3 wide, 4 high and 0.5 deep, centred 2 up, so it spans y 0 to 4.
            Solid("Model", go, 0, 2, 0, new Vector3(3, 4, 0.5f));
            return go.Add<Door>("m_fx", Obj("Fx", go).Add<ParticleSystem>(), "m_fxTop", Obj("FxTop", go).Add<ParticleSystem>(),
                "m_virtualCamera", camera, "m_openDoorClip", Clip("OpenDoor", 3f), "m_speed", 2f);
        }

        /// <summary>A turret whose laser prefab holds a LineRenderer and hit-box prefabs with capsule colliders.</summary>
        static Turret Turret(string name, float x, float y, float z, float yaw)
        {
            // The hit-box and laser templates live under an inactive holder named after the
            // turret, such as "LaserTurretPrefabs".
            GameObject prefabs = Obj(name + "Prefabs", active: false);
            GameObject hitBox = Obj("HitBox", prefabs);
            hitBox.layer = LayerMask.NameToLayer("Ignore Raycast");
            hitBox.Add<CapsuleCollider>("isTrigger", true);
            GameObject laser = Obj("Laser", prefabs);
            laser.Add<LineRenderer>("enabled", false);
            laser.Add<Laser>("prefabHitBox", hitBox);
            GameObject turret = Obj(name, null, x, y, z);
            // Yaw turns the turret about the vertical axis. Both calls here pass 0.
            turret.transform.rotation = Quaternion.Euler(0, yaw, 0);
            return turret.Add<Turret>("prefabLaser", laser, "eyesRenderer", turret.Add<MeshRenderer>());
        }

        static void Lasers()
        {
            Turret("LaserTurret", -30, 1, 20, 0);
            GameObject mirror = Obj("Mirror", null, -30, 1, 30);
            // The mirror is tagged "Reflective" and turned 45°.
            mirror.tag = "Reflective";
            mirror.transform.rotation = Quaternion.Euler(0, 45, 0);
            mirror.Add<BoxCollider>("size", new Vector3(3, 3, 0.5f));
            GameObject crate = Obj("Crate", null, -36, 0, 23);
            crate.Add<Rigidbody>("constraints", RigidbodyConstraints.FreezeRotation);
            crate.Add<BoxCollider>("center", new Vector3(0, 1, 0), "size", new Vector3(2, 2, 2));
            crate.Add<MeshRenderer>();
            crate.Add<Boxes>("m_type", 2);
            crate.Add<BoxesGroundCollider>();
        }

        static void Reloader()
        {
            // ReloadBox is a regular push box with a BoxTeleport on top. The reloader at (30, 0,
            // 2) lists it in m_toReload.
            GameObject box = PushBox("ReloadBox", 30, 0, 10);
            box.Add<BoxTeleport>("time", 0.5f, "speed", 1f);
            GameObject reloader = Obj("BoxReloader", null, 30, 0, 2);
            reloader.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 1, 0), "size", new Vector3(3, 2, 3));
            reloader.Add<BoxReloader>("m_virtualCamera", Camera("ReloaderCamera", 30, 6, -4), "m_cameraTime", 1f,
                "m_toReload", new System.Collections.Generic.List<GameObject> { box });
        }

        static void Tutorials()
        {
            GameObject canvas = Obj("TutoCanvas");
            GameObject screen = Obj("TutoScreen", canvas);
            Tmp(screen, "Text", "Press E to grab a box");
            Zone("Tuto", 30, -12).Add<Tuto>("tutoScreen", screen);
            Tuto3D first = Tuto3D(canvas, "Tuto3DA", 20, null);
            // Tuto3DB takes Tuto3DA as its only condition.
            Tuto3D(canvas, "Tuto3DB", 12, first);
        }

        static Tuto3D Tuto3D(GameObject canvas, string name, float x, Tuto3D condition)
        {
            GameObject screen = Obj(name + "Screen", canvas);
            Obj("Image", screen).Add<UnityEngine.UI.Image>();
            Obj("Arrow", screen).Add<UnityEngine.UI.Image>("color", new Color(1, 1, 1, 0.5f));
            // With no condition an empty array is passed, not null.
            return Zone(name, x, -12).Add<Tuto3D>("tutoScreen", screen, "conditions", condition == null ? new Tuto3D[0] : new[] { condition });
        }

        static GameObject Zone(string name, float x, float z)
        {
            GameObject go = Obj(name, null, x, 0, z);
            // Every zone is a 3×2×3 trigger spanning y 0 to 2 above its position.
            go.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 1, 0), "size", new Vector3(3, 2, 3));
            return go;
        }

        /// <summary>The player arrives on the spawn elevator's platform, rides it up 21 and walks forward onto the landing,
        /// into the box where the elevator closes.</summary>
        public static void Level2()
        {
            Level(2);
            // Level2's elevator stands at the origin with rise 21, speed 3 and a sound length of
            // 30.
            SpawnElevator(0, 0, 21f, 3f, 30f);
            // The landing is centred at y 20.5 with a height of 1, so its top is at 21, level with
            // the CheckPoint. It spans z 2 to 16, just past the 3×3 platform's edge at z 1.5.
            Solid("Landing", null, 0, 20.5f, 9, new Vector3(8, 1, 14));
            Obj("Wind", null, 0, 0, 10).Add<AmbiantEmitter>("m_clip", Clip("Wind", 5f));
        }

        /// <summary>The prototype controller on a body above a floor; O and P load build scenes 0 and 1.</summary>
        public static void Prototype()
        {
            // A 40×40 floor centred at y -0.5 puts its top at y 0.
            Solid("Floor", null, 0, -0.5f, 0, new Vector3(40, 1, 40));
            GameObject body = Obj("Body", null, 0, 1, 0);
            body.Add<Rigidbody>("useGravity", false, "constraints", RigidbodyConstraints.FreezeRotation);
            body.Add<CapsuleCollider>("center", new Vector3(0, 1, 0));
            body.Add<PlayerController>();
            // SceneExcluder is given the single name "Menu".
            Obj("SceneExcluder").Add<SceneExcluder>("sceneNames", new[] { "Menu" });
        }

        /// <summary>Sets a trigger of the player's state machine (the host's part: nothing in the scripts sets "Block").</summary>
        public static void PlayerTrigger(string name) => ToolBox.playerController.stateMachine.SetTrigger(name);
    }
}
