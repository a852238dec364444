/*
 * Runs one scripted fight. When the main camera enters the trigger, the area is queued. A later
 * Process call starts it once the BattleManager singleton is initialised. Begin launches
 * SpawnLoop, which spawns each BattleWaveData in order. Each wave waits until the earlier waves'
 * enemies have died or left the stage, and End is called once all waves are cleared. End queues a
 * BattleAreaEndEvent; when that event names this area, CleanupLoop destroys the spawned actors.
 * State moves Null, Queueing, Active, Finished. Subclasses share the wave queue and enemy
 * bookkeeping and replace End to loop or finish the stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CUDLR;

namespace Briralio
{
    public class BattleArea : MonoBehaviour
    {
        /// <summary>
        /// Create instantiates new actors from the spawn prefabs; Recycle reuses the actors a
        /// Create pass stored in enemyLookup.
        /// </summary>
        protected enum SetupMethod { Create, Recycle }
        public BattleAreaState State { get { return state; } }
        public Bounds m_Bounds { get; private set; }
        internal Vector2 Position { get { return new Vector2(transform.position.x, transform.position.y); } }
        public BattleWaveData[] Waves { get { return battleWaves; } }

        /// <summary>
        /// Counts spawned actors not yet reported dead or off stage; SpawnLoop waits for zero
        /// before each wave and before End.
        /// </summary>
        protected int EnemiesLeft { get; set; }

        /// <summary>
        /// World-space X span: transform x minus and plus the collider half-width read in Awake.
        /// Example: x 10 and extents.x 4 give (6, 14).
        /// </summary>
        public Vector2 XRange { get { return new Vector2(transform.position.x - m_Bounds.extents.x, transform.position.x + m_Bounds.extents.x); } }

        public Vector2 YRange { get { return new Vector2(transform.position.y - m_Bounds.extents.y, transform.position.y + m_Bounds.extents.y); } }

        [Space, SerializeField] protected BattleWaveData[] battleWaves;
        [Space, SerializeField] MusicType musicType = MusicType.Null;
        [Space, SerializeField] float initialDelay = 1.0f;

        protected BattleAreaState state;

        protected Collider2D entryCollider;
        protected List<Actor> enemies;
        /// <summary>
        /// Per wave, its actors in spawn-entry order, so list index i matches m_SpawnInfos[i] when
        /// RecycleActor looks an actor up.
        /// </summary>
        Dictionary<BattleWaveData, List<Actor>> enemyLookup;
        /// <summary>
        /// Actors still counted in EnemiesLeft. Removing from the set before decrementing means a
        /// death followed by an exit, or an actor of another area, leaves the count unchanged.
        /// </summary>
        protected HashSet<Prop> aliveEnemies;
        protected Queue<BattleWaveData> waveQueue;
        /// <summary>
        /// Actors spawned with WaitForBattleClear, held until they are the only living enemies.
        /// </summary>
        List<Actor> waitingActors;

        const float CAMERA_CONTAINED_BOUNDS_MULTIPLIER = 0.5f;
        const float BATTLE_END_DELAY = 0.1f;
        const string PLAYER_TAG = "Player";
        const string CAMERA_MAIN_TAG = "MainCamera";

        void Awake()
        {
            SubscribeLifetimeEvents(true);
            entryCollider = GetComponent<Collider2D>();
            // Read once, so m_Bounds keeps the collider's size as it was at Awake.
            m_Bounds = entryCollider.bounds;
            aliveEnemies = new HashSet<Prop>();
            waveQueue = new Queue<BattleWaveData>();
            waitingActors = new List<Actor>();
            enemyLookup = new Dictionary<BattleWaveData, List<Actor>>();
            enemies = new List<Actor>();
            // Every wave gets an empty actor list and a queue slot, in inspector order; the same
            // asset listed twice makes Dictionary.Add throw here.
            for (int i = 0; i < battleWaves.Length; i++)
            {
                enemyLookup.Add(battleWaves[i], new List<Actor>());
                waveQueue.Enqueue(battleWaves[i]);
            }
            // Hook for subclasses, run after every collection exists.
            AwakeSetup();
        }

        protected virtual void AwakeSetup() { }

        void Start()
        {
            BattleManager.AddPossibleBattleArea(this);
        }

        void OnDestroy()
        {
            BattleManager.RemovePossibleBattleArea(this);
            SubscribeLifetimeEvents(false);
        }

        /// <summary>
        /// True from Awake and false from OnDestroy, so the three global listeners live exactly as
        /// long as the object.
        /// </summary>
        void SubscribeLifetimeEvents(bool value)
        {
            if (value)
            {
                EventManager.AddGlobalListener<BattleAreaEndEvent>(HandleOnBattleAreaEnd);
                EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
                EventManager.AddGlobalListener<ExitStageEvent>(HandleOnExitStage);
            }
            else
            {
                EventManager.RemoveGlobalListener<BattleAreaEndEvent>(HandleOnBattleAreaEnd);
                EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
                EventManager.RemoveGlobalListener<ExitStageEvent>(HandleOnExitStage);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Routed through a virtual method so subclasses can change how the area is started.
            TriggerEnter(other);
        }

        protected virtual void TriggerEnter(Collider2D other)
        {
            if (other.CompareTag(CAMERA_MAIN_TAG))
            { Enqueue(); }
        }

        /// <summary>
        /// Starts a queued area once BattleManager is up, and on every call releases waiters when
        /// no other enemy lives; with no enemies spawned the waiting list is simply empty.
        /// </summary>
        public BattleAreaState Process()
        {
            if (Singleton<BattleManager>.IsInited && state == BattleAreaState.Queueing)
            { Begin(); }
            if (IsOnlyWaiters())
            { ClearWaitingQueue(); }
            return state;
        }

        void Enqueue()
        {
            // Only a fresh area can queue; disabling the collider stops the camera from triggering
            // it again.
            if (state != BattleAreaState.Null) { return; }
            state = BattleAreaState.Queueing;
            entryCollider.enabled = false;
            EventManager.QueueGlobalEvent(new BattleAreaQueryEvent(this, this));
        }

        protected void Begin()
        {
            state = BattleAreaState.Active;
            if (musicType != MusicType.Null)
            { ServiceLocator<MusicProvider>.GetService().EnqueueMusic(musicType); }
            EventManager.QueueGlobalEvent(new BattleAreaBeginEvent(this, this, initialDelay));
            // Stopping first keeps a repeated Begin from running two spawn loops at once.
            StopAllCoroutines();
            StartCoroutine(SpawnLoop());
        }

        protected virtual void End()
        {
            // Only Active moves to Finished, so the end event is queued once per battle.
            if (state != BattleAreaState.Active) { return; }
            state = BattleAreaState.Finished;
            EventManager.QueueGlobalEvent(new BattleAreaEndEvent(this, this, BATTLE_END_DELAY));
        }

        void HandleOnDeath(DeathEvent e)
        {
            // Death and exit events are global, so every area receives them; only actors in this
            // area's aliveEnemies change its count.
            if (e.Victim is Actor)
            {
                if (aliveEnemies.Remove(e.Victim))
                { EnemiesLeft--; }
            }
        }

        void HandleOnExitStage(ExitStageEvent e)
        {
            if (e.Victim is Actor)
            {
                if (aliveEnemies.Remove(e.Victim))
                { EnemiesLeft--; }
            }
        }

        void HandleOnBattleAreaEnd(BattleAreaEndEvent e)
        {
            // Reacts only to its own end event, stopping any spawn loop before cleanup.
            if (e.Area == this)
            {
                StopAllCoroutines();
                StartCoroutine(CleanupLoop());
            }
        }

        /// <summary>
        /// Recycle needs a prior Create pass over the same waves, since it indexes the actors
        /// stored then.
        /// </summary>
        protected IEnumerator SpawnLoop(SetupMethod method = SetupMethod.Create)
        {
            yield return YieldUtility.Get(initialDelay);
            while (waveQueue.Count > 0)
            {
                // A new wave starts only after all earlier actors have died or left; on the first
                // wave EnemiesLeft is zero, so it starts at once.
                while (EnemiesLeft > 0)
                { yield return null; }

                var data = waveQueue.Dequeue();
                // WaitForCamera waves also wait until the camera has scrolled into the activation range
                // before any spawn.
                while (data.m_WaveType == WaveType.WaitForCamera && !IsCameraWithinActivationRange())
                { yield return null; }

                for (int i = 0; i < data.m_SpawnInfos.Length; i++)
                {
                    // An entry's id event is queued just before its actor appears.
                    if (!data.m_SpawnInfos[i].idEvent.IsNullOrEmpty())
                    { EventManager.QueueGlobalEvent(new IdEvent(this, data.m_SpawnInfos[i].idEvent)); }

                    if (method == SetupMethod.Create)
                    {
                        SetupActor(data, i);
                    }
                    else if (method == SetupMethod.Recycle)
                    {
                        RecycleActor(data, i);
                    }
                    // Every entry waits its own cooldown, the wave's last one included, before the
                    // next wave's checks.
                    yield return YieldUtility.Get(data.m_SpawnInfos[i].spawnCooldown);
                }
            }

            // After the last wave, End still waits for the final enemies.
            while (EnemiesLeft > 0)
            { yield return null; }

            End();
        }

        IEnumerator CleanupLoop()
        {
            // Waits to the end of the frame, then removes one actor per frame from the back, so
            // RemoveAt never shifts entries not yet visited.
            yield return YieldUtility.EndOfFrame;
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                var actor = enemies[i];
                // Actors still alive get a BossAppearEvent with false, raised at once, before
                // their object is destroyed.
                if (aliveEnemies.Remove(actor))
                { EventManager.RaiseGlobalEvent(new BossAppearEvent(this, actor, false), true); }
                Destroy(actor.gameObject);
                enemies.RemoveAt(i);
                yield return null;
            }
        }

        void SetupActor(BattleWaveData data, int i)
        {
            // Each spawn is a new copy of the entry's prefab at Position plus startPos; it is
            // recorded in enemies, enemyLookup and aliveEnemies.
            var actor = Instantiate(data.m_SpawnInfos[i].actor);
            if (data.m_SpawnInfos[i].enterType == EnterStageType.WaitForBattleClear)
            { waitingActors.Add(actor); }
            actor.transform.position = Position + data.m_SpawnInfos[i].startPos;
            actor.EnterStage(data.m_SpawnInfos[i].enterType);
            // Flip follows the sign of camera x minus actor x; example: camera at 5 and actor at 8
            // give -3.
            actor.UpdateSpriteFlip(GameCamera.m_Camera.transform.position.x - actor.Position.x);
            EnemiesLeft++;
            enemyLookup[data].Add(actor);
            enemies.Add(actor);
            aliveEnemies.Add(actor);
            if (data.m_SpawnInfos[i].showHealth)
            { EventManager.QueueGlobalEvent(new BossAppearEvent(this, actor, true)); }
        }

        void RecycleActor(BattleWaveData data, int i)
        {
            // Takes the actor made for this spawn index, resets it to the entrance queue and
            // revives it; it is already in enemies and enemyLookup, so only the alive set and
            // count grow.
            var actor = enemyLookup[data][i];
            actor.SetDefaultState(ActionType.EntranceQueue);
            actor.Revive_Discrete();
            actor.RevertToDefaultState(true);
            if (data.m_SpawnInfos[i].enterType == EnterStageType.WaitForBattleClear)
            { waitingActors.Add(actor); }
            actor.transform.position = Position + data.m_SpawnInfos[i].startPos;
            actor.EnterStage(data.m_SpawnInfos[i].enterType);
            actor.UpdateSpriteFlip(GameCamera.m_Camera.transform.position.x - actor.Position.x);
            aliveEnemies.Add(actor);
            EnemiesLeft++;
        }

        /// <summary>
        /// True when every living actor in enemies is a waiter, also when the list is empty or all
        /// are dead.
        /// </summary>
        bool IsOnlyWaiters()
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].IsAlive && !waitingActors.Contains(enemies[i]))
                { return false; }
            }
            return true;
        }

        void ClearWaitingQueue()
        {
            while (waitingActors.Count > 0)
            {
                var actor = waitingActors[0];
                // Only waiters still in WaitForBattleClear are told to appear; every entry is
                // removed either way.
                if (actor.IsInState(ActionType.WaitForBattleClear))
                { actor.EnterStage(EnterStageType.Appear); }
                waitingActors.RemoveAt(0);
            }
        }

        /// <summary>
        /// Gizmo color for the state; an unlisted value falls through to Null and draws clear.
        /// </summary>
        Color GetStateColor()
        {
            switch (state)
            {
                case BattleAreaState.Queueing: return Color.yellow;
                case BattleAreaState.Active: return Color.red;
                case BattleAreaState.Finished: return Color.green;
                default:
                case BattleAreaState.Null: return Color.clear;
            }
        }

        /// <summary>
        /// True once camera x passes the area x minus half its half-width. Example: area x 10 and
        /// extents.x 4 give a threshold of 8.
        /// </summary>
        internal bool IsCameraWithinActivationRange()
        {
            return GameCamera.Position.x >= transform.position.x - (m_Bounds.extents.x * CAMERA_CONTAINED_BOUNDS_MULTIPLIER);
        }

        /// <summary>
        /// Console command that makes every NPC in the scene appear, whatever area or state it
        /// belongs to.
        /// </summary>
        [Command("appear", "force npcs in entrance queues to appear",true)]
        public static void ForceAppear()
        {
            NPC[] npcs = FindObjectsOfType<NPC>();
            foreach (NPC item in npcs)
            {
                item.EnterStage(EnterStageType.Appear);
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = GetStateColor();
            Gizmos.DrawWireCube(transform.position, Vector3.one * 0.25f);
            if (battleWaves == null) { return; }
            for (int i = 0; i < battleWaves.Length; i++)
            {
                for (int j = 0; j < battleWaves[i].m_SpawnInfos.Length; j++)
                {
                    Gizmos.color = Color.cyan;
                    // Gizmos place spawn points with TransformPoint, while spawning adds startPos
                    // to Position directly; the two agree when the area has no rotation and unit
                    // scale.
                    Gizmos.DrawLine(transform.position, transform.TransformPoint(battleWaves[i].m_SpawnInfos[j].startPos));
                    Gizmos.DrawWireSphere(transform.TransformPoint(battleWaves[i].m_SpawnInfos[j].startPos), 0.25f);
                }
            }
        }
    }
}
