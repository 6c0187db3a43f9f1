// InGame: the camera rig, the player and its state machine (which the controller asset would hold), the ghost, the game UI.
using System.Collections.Generic;
using Cinemachine;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// This material is created once per process and handed to the main camera's post-process
        /// each time InGame is built.
        /// </summary>
        public static readonly Material RecordEffect = new Material("RecordEffect");

        public static void InGame()
        {
            // The EventSystem gives the "hover" command an EventSystem.current to build its
            // pointer data from.
            Obj("EventSystem").Add<EventSystem>();

            GameObject camera = Obj("MainCamera", null, 0, 3, -5);
            camera.Add<Camera>();
            camera.Add<CameraController>();
            camera.Add<CinemachineBrain>("m_DefaultBlendTime", 1f);
            camera.Add<CameraPostProcess>("m_recordEffect", RecordEffect);
            camera.Add<PostProcessLayer>();
            GameObject depth = Obj("DepthCamera");
            depth.Add<Camera>();
            // The depth camera receives the main camera's transform as m_parent.
            depth.Add<DepthCamera>("m_parent", camera.transform, "m_depthMat", new Material("Depth"));

            GameObject fsmCamera = Obj("PlayerFSMCamera");
            CinemachineStateDrivenCamera stateDriven = fsmCamera.Add<CinemachineStateDrivenCamera>();
            fsmCamera.Add<PlayerFSMCamera>();
            GameObject follow = Obj("Follow", fsmCamera);
            follow.Add<CinemachineVirtualCamera>();
            CinemachineVirtualCamera block = Obj("BlockCamera", fsmCamera).Add<CinemachineVirtualCamera>();
            block.gameObject.Add<CameraBlockBehaviour>();
            // The Block camera is keyed by the hash of the state name "Block", the same name
            // PlayerStateMachine registers. This ties the camera switch to that animator state.
            stateDriven.m_Instructions = new[] { new CinemachineStateDrivenCamera.Instruction { m_FullHash = Animator.StringToHash("Block"), m_VirtualCamera = block } };
            // The curve keys map 0 to 3, 0.5 to 5 and 1 to 8, so a value halfway along gives 5.
            follow.Add<CameraFollowBehaviour>("m_animationCurveDistance", new AnimationCurve(new Keyframe(0, 3), new Keyframe(0.5f, 5), new Keyframe(1, 8)));

            GameObject player = Obj("Player");
            player.Add<Controller>("m_recStartClip", Clip("RecStart"), "m_recEndClip", Clip("RecEnd"), "m_pushOverlapOffset", new Vector3(0, 0.5f, 0.55f));
            player.Add<Recorder>();
            // The animator gets the state machine built below, which is what PlayerTrigger later
            // sets triggers on.
            player.Add<Animator>().runtimeAnimatorController = PlayerStateMachine();
            // Body must come first, because the shield, sign, interact box and IK targets are
            // children of the entity it returns.
            GameObject entity = Body(player, "PlayerEntity");
            GameObject shield = Obj("Shield", entity, 0, 1.2f, 0.4f);
            shield.Add<Shield>("m_outLight", Obj("OutLight", shield).transform);
            Obj("Sign", entity, 0, 2.2f, 0).Add<Sign>();
            Obj("Player_Interact", entity, 0, 1, 0).Add<BoxCollider>("isTrigger", true, "size", new Vector3(3, 2, 3));
            // These IK targets are assigned directly on the Entity that Body added, after their
            // objects exist.
            entity.GetComponent<Entity>().m_handIKShield = Obj("HandIK", entity, -0.3f, 1.2f, 0.3f).transform;
            entity.GetComponent<Entity>().m_elbowIKShield = Obj("ElbowIK", entity, -0.4f, 1.3f, 0).transform;
            entity.GetComponent<Entity>().m_shoulder = Obj("Shoulder", entity, -0.2f, 1.5f, 0).transform;

            // Tail is a root object, but its m_root is found by path inside the player's entity.
            // It therefore depends on Body having created MainChar and the spine joint.
            Obj("Tail").Add<Rigidbody>("isKinematic", true).gameObject.Add<tail>("m_root", entity.transform.Find("MainChar/joint_Out_spine_C1_Kitsune"));
            // This inactive holder keeps the three ghost effect objects.
            GameObject effects = Obj("Prefabs", active: false);
            GameObject ghost = Obj("Ghost");
            ghost.Add<GhostController>("p_ghostLaunchEffect", Effect(effects, "GhostLaunchEffect"), "p_ghostVanishEffect", Effect(effects, "GhostVanishEffect"),
                "p_ghostTrailEffect", Effect(effects, "GhostTrailEffect"), "m_replay_start", Clip("ReplayStart"), "m_replay_end", Clip("ReplayEnd"));
            ghost.Add<Playback>("autoAdvance", true);
            ghost.Add<GlobalMaterial>("materials", new[] { new Material("GhostMaterial") });
            // The ghost gets the same body layout as the player, so lookups by child name resolve
            // the same way on both.
            Body(ghost, "GhostEntity");

            GameObject canvas = Obj("GameCanvas");
            GameObject game = Obj("Game", canvas);
            // Pause and Options start inactive and the Game panel starts active.
            GameObject pause = Obj("Pause", canvas, active: false);
            GameObject options = Obj("Options", canvas, active: false);
            game.Add<UIGame>("m_pausePanel", pause, "m_infoObject", Obj("Info", game).Add<UnityEngine.UI.Image>().gameObject,
                "m_infoTextMesh", Tmp(game, "InfoText"));
            UIPause ui = pause.Add<UIPause>("m_gamePanel", game, "m_optionPanel", options);
            // The Continue button, created by the Button helper, becomes the pause panel's first
            // selected object.
            Set(ui, "m_firstSelected", Button(pause, "Continue", ui.Continue).gameObject);
            Button(pause, "Option", ui.Option);
            Button(pause, "MainMenu", ui.MainMenu);
            // The same options builder is used from Menu, and here the pause panel is the panel to
            // go back to.
            OptionsPanel(options, pause);
            ScreenImage(canvas).Add<FadeScreen>("color", Color.black).gameObject.Add<FadeOutOnStart>("speed", 1f, "delay", 0.2f);
        }

        /// <summary>An entity as the scripts look it up: body, capsule, physic, climb, model with its animator and hips.</summary>
        static GameObject Body(GameObject root, string name)
        {
            // Entity is added last, once the rigidbody, capsule, Physic, Climb and the MainChar
            // hierarchy already exist on or under the object.
            GameObject entity = Obj(name, root);
            entity.Add<Rigidbody>("constraints", RigidbodyConstraints.FreezeRotation);
            // A centre of 0.9 with a height of 1.8 puts the capsule from y 0 to 1.8 above the
            // entity's origin, so the origin is at the feet.
            entity.Add<CapsuleCollider>("center", new Vector3(0, 0.9f, 0), "radius", 0.45f, "height", 1.8f);
            entity.Add<Physic>();
            entity.Add<Climb>();
            GameObject model = Obj("MainChar", entity);
            // The Animator is added first as an argument, then handed to AnimatorController as
            // c_animator on the same model object.
            model.Add<AnimatorController>("c_animator", model.Add<Animator>());
            // The tail built in InGame finds this joint by the path
            // "MainChar/joint_Out_spine_C1_Kitsune", so the name must stay as written.
            Obj("joint_Out_spine_C1_Kitsune", model, 0, 1, 0);
            Obj("refCam", entity, 0, 1, 0);
            model.Add<SkinnedMeshRenderer>();
            entity.Add<Entity>();
            return entity;
        }

        /// <summary>
        /// Each effect is a child of the given holder and gets a particle system plus
        /// GhostLaunchEffect, including the vanish and trail effects.
        /// </summary>
        static GameObject Effect(GameObject holder, string name)
        {
            GameObject go = Obj(name, holder);
            go.Add<ParticleSystem>();
            go.Add<GhostLaunchEffect>();
            return go;
        }

        /// <summary>The locomotion state machine of the player, from what the scripts set (Motion, Jump, Fall, Climb...).</summary>
        static RuntimeAnimatorController PlayerStateMachine()
        {
            var sm = new RuntimeAnimatorController("PlayerStateMachine");
            sm.AddState("Idle", new PlayerLocomotionIdle());
            sm.AddState("Move", Set(new PlayerLocomotionMove(), "m_footStepClip", Clip("FootStep", 0.4f)));
            sm.AddState("Jump", Set(new PlayerLocomotionJump(), "m_jumpSound", Clip("Jump")));
            sm.AddState("Fall", Set(new PlayerLocomotionFall(), "m_restor_land", Clip("Land")));
            sm.AddState("Climb", new PlayerClimbState());
            sm.AddState("SmallClimb", new PlayerClimbSmall());
            sm.AddState("BigClimb", Set(new PlayerClimbBig(), "m_climbSound", Clip("Climb")));
            sm.AddState("LockClimb", Set(new PlayerClimbLock(), "m_climbSound", Clip("Climb")));
            sm.AddState("Push", Set(Set(new PlayerPushBehaviour(), "m_grabClip", Clip("Grab")), "m_releaseClip", Clip("Release")));
            sm.AddState("Block", new PlayerBlockBehaviour());

            // This is the only transition given no source state. The trigger "Base" leads it to
            // Idle.
            sm.OnTrigger(null, "Idle", "Base");
            // Both directions use 0.1. With Motion at 0.3 Idle goes to Move, and when Motion drops
            // to 0.05 Move goes back to Idle.
            sm.OnFloatAbove("Idle", "Move", "Motion", 0.1f);
            sm.OnFloatBelow("Move", "Idle", "Motion", 0.1f);
            sm.OnTrigger("Move", "Idle", "Idle");
            foreach (string from in new[] { "Idle", "Move", "SmallClimb" }) sm.OnTrigger(from, "Jump", "Jump");
            // The bool Fall set to true leads to Fall from four states. Clearing it leads only
            // from Fall back to Idle.
            foreach (string from in new[] { "Idle", "Move", "Jump", "LockClimb" }) sm.OnBool(from, "Fall", "Fall", true);
            sm.OnBool("Fall", "Idle", "Fall", false);
            foreach (string from in new[] { "Idle", "Move", "Jump", "Fall" }) sm.OnTrigger(from, "Climb", "Climb");
            // After Climb, a trigger named after each climb state, such as "BigClimb", picks that
            // state.
            foreach (string to in new[] { "SmallClimb", "BigClimb", "LockClimb" }) sm.OnTrigger("Climb", to, to);
            foreach (string from in new[] { "Idle", "Move" }) sm.OnTrigger(from, "Push", "Push");
            // Nothing in this builder sets "Block". PlayerTrigger in Levels.cs is the way to reach
            // it.
            foreach (string from in new[] { "Idle", "Move" }) sm.OnTrigger(from, "Block", "Block");
            return sm;
        }
    }
}
