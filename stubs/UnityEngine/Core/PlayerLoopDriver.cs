// Stand-in for Unity's player loop (engine not available here): the host and tests drive the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Owns the in-memory world (every GameObject, every script, coroutines, Invokes, the destroy
    /// queue) and runs it one frame at a time: Start for new scripts, Update, Invokes, coroutines
    /// (null / WaitForSeconds), LateUpdate, WaitForEndOfFrame coroutines, destroy queue, and a
    /// pending level load.
    /// </summary>
    public static class PlayerLoopDriver
    {
        private struct PendingDestroy
        {
            public Object target;
            public float time;
        }

        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float time;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();
        private static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        private static long s_YieldSerial;
        private static bool s_InFrame;

        /// <summary>Runs one frame; deltaTime is real seconds (Time.deltaTime is it times Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("PlayerLoopDriver.Step was called from inside a frame.");
            }
            if (deltaTime < 0f || float.IsNaN(deltaTime))
            {
                throw new ArgumentOutOfRangeException("deltaTime", "The frame time must be zero or positive.");
            }
            s_InFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                RunStarts();
                // Only Update and LateUpdate are sent as per-frame messages here, unlike Unity,
                // whose frame also has FixedUpdate, physics and rendering steps and OnGUI calls;
                // none of those run in this stub.
                RunMessage("Update");
                ProcessInvokes();
                ProcessCoroutines();
                RunMessage("LateUpdate");
                ProcessEndOfFrame();
                ProcessDestroyQueue();
                SceneManager.ProcessPendingLoad();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Run(int frames, float deltaTime)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Destroys every object, DontDestroyOnLoad ones included (their OnDisable/OnDestroy run),
        /// drops coroutines, Invokes and queued destroys, and resets time, input, the active scene
        /// and the PlayerPrefs cache (the file is read again on next use).
        /// </summary>
        public static void ResetWorld()
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("PlayerLoopDriver.ResetWorld was called from inside a frame.");
            }
            SceneManager.ResetScenes();
            for (int pass = 0; pass < 10 && s_GameObjects.Count > 0; pass++)
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (go.IsAlive && go.transform.m_Parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Invokes.Clear();
            SceneManager.ResetScenes();
            Time.ResetTime();
            Input.ResetState();
            PlayerPrefs.DropCache();
        }

        /// <summary>Sends OnApplicationPause(pause) to the scripts of active objects, as the OS pausing the app would.</summary>
        public static void SendApplicationPause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
        }

        /// <summary>Sends OnApplicationFocus(focus) to the scripts of active objects.</summary>
        public static void SendApplicationFocus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        /// <summary>Sends OnApplicationQuit to the scripts of active objects (call ResetWorld after to tear down).</summary>
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.IsAlive && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                {
                    LifecycleMessages.Send(mb, "OnApplicationQuit");
                }
            }
        }

        private static void Broadcast(string message, bool argument)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.IsAlive && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                {
                    LifecycleMessages.Send(mb, message, argument);
                }
            }
        }

        // ---- the world ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        /// <summary>The live GameObjects in creation order.</summary>
        internal static GameObject[] AllGameObjects()
        {
            return s_GameObjects.ToArray();
        }

        /// <summary>The root objects of the scene (not kept by DontDestroyOnLoad) are destroyed now.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.IsAlive && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        /// <summary>Whether go's hierarchy just became active or inactive: Awake/OnEnable or OnDisable below it.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            NotifyHierarchy(go, active, false);
        }

        // When destroying, the objects are still flagged active while they get their OnDisable.
        private static void NotifyHierarchy(GameObject go, bool active, bool destroying)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectActiveSubtree(go, objects);
            foreach (GameObject g in objects)
            {
                // While its own callbacks run, the object cannot be toggled again (see SetActive).
                g.m_Activating = !destroying;
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.IsAlive)
                    {
                        continue;
                    }
                    // A callback may have changed the state again; only act while it still holds.
                    if (!destroying && g.activeInHierarchy != active)
                    {
                        break;
                    }
                    if (active)
                    {
                        mb.BecameActive();
                    }
                    else
                    {
                        mb.BecameInactive();
                    }
                }
                g.m_Activating = false;
            }
        }

        // go itself, then the children that are active themselves, depth first.
        private static void CollectActiveSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    CollectActiveSubtree(child.m_GameObject, result);
                }
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectSubtree(child.m_GameObject, result);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object target, float delay)
        {
            s_DestroyQueue.Add(new PendingDestroy { target = target, time = Time.time + Math.Max(0f, delay) });
        }

        private static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_DestroyQueue.Count - 1; i >= 0; i--)
                {
                    if (s_DestroyQueue[i].time <= Time.time)
                    {
                        due.Insert(0, s_DestroyQueue[i].target);
                        s_DestroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object target in due)
                {
                    DestroyNow(target);
                }
            }
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy for scripts that were awake, then gone (== null).</summary>
        internal static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                DestroyComponent(component);
                return;
            }
            target.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                NotifyHierarchy(go, false, true);
            }
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.IsAlive)
                    {
                        EndBehaviour(mb);
                    }
                }
            }
            if (go.m_Destroyed)
            {
                return;
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            subtree.Clear();
            CollectSubtree(go, subtree);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        s_Behaviours.Remove(mb);
                    }
                }
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    LifecycleMessages.Send(mb, "OnDisable");
                }
                EndBehaviour(mb);
                s_Behaviours.Remove(mb);
            }
            if (component.m_GameObject != null)
            {
                component.m_GameObject.m_Components.Remove(component);
            }
            component.m_Destroyed = true;
        }

        // Coroutines and Invokes end; OnDestroy only for a script that had its Awake.
        private static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, null, null);
            CancelInvokes(mb);
            if (mb.m_Awoken)
            {
                mb.m_Awoken = false;
                LifecycleMessages.Send(mb, "OnDestroy");
            }
        }

        // ---- frame phases ----

        private static void RunStarts()
        {
            // Scripts added by a Start get their Start in the same frame, before any Update.
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.IsAlive && mb.NeedsStart)
                    {
                        any = true;
                        mb.RunStart();
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.IsAlive && mb.CanUpdate && LifecycleMessages.Has(mb, message))
                {
                    LifecycleMessages.Send(mb, message);
                }
            }
        }

        // ---- Invoke ----

        internal static void QueueInvoke(MonoBehaviour owner, MethodInfo method, float delay)
        {
            s_Invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + Math.Max(0f, delay) });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
        }

        private static void ProcessInvokes()
        {
            foreach (PendingInvoke invoke in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(invoke) || invoke.time > Time.time)
                {
                    continue;
                }
                s_Invokes.Remove(invoke);
                if (invoke.owner.IsAlive)
                {
                    LifecycleMessages.Call(invoke.owner, invoke.method, null);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Stops owner's coroutines: all, only one, or those started with that method name.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only, string methodName)
        {
            List<Coroutine> stopped = new List<Coroutine>();
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Done || !ReferenceEquals(co.m_Owner, owner))
                {
                    continue;
                }
                if ((only != null && !ReferenceEquals(co, only)) || (methodName != null && co.m_MethodName != methodName))
                {
                    continue;
                }
                co.m_Done = true;
                stopped.Add(co);
            }
            if (stopped.Count == 0)
            {
                return;
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (Coroutine co in stopped)
            {
                ResumeWaiters(co);
            }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine co)
        {
            co.m_Wait = Coroutine.Wait.None;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                object yielded;
                try
                {
                    if (!top.MoveNext())
                    {
                        co.m_Stack.Pop();
                        continue;
                    }
                    yielded = top.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                Coroutine inner = yielded as Coroutine;
                if (inner != null)
                {
                    if (inner.m_Done || ReferenceEquals(inner, co))
                    {
                        continue;
                    }
                    co.m_Wait = Coroutine.Wait.Routine;
                    inner.m_Waiters.Add(co);
                    return;
                }
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_YieldFrame = Time.frameCount;
                co.m_YieldSerial = ++s_YieldSerial;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                }
                else
                {
                    // null, and anything else (WWW, an async operation ...): the next frame.
                    co.m_Wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            ResumeWaiters(co);
        }

        private static void ResumeWaiters(Coroutine co)
        {
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Routine)
                {
                    Advance(waiter);
                }
            }
        }

        private static void ProcessCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_YieldFrame >= Time.frameCount)
                {
                    continue;
                }
                if (co.m_Wait == Coroutine.Wait.NextFrame
                    || (co.m_Wait == Coroutine.Wait.Seconds && Time.time >= co.m_ResumeTime))
                {
                    Advance(co);
                }
            }
        }

        private static void ProcessEndOfFrame()
        {
            // Only those that were waiting when this phase began; a new WaitForEndOfFrame waits for the next frame.
            long serial = s_YieldSerial;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame && co.m_YieldSerial <= serial)
                {
                    Advance(co);
                }
            }
        }
    }
}
