// Stand-in for Unity's MonoBehaviour (engine not available here).
using System.Collections;
using System.Reflection;
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts. The lifecycle messages (Awake, OnEnable, Start, Update,
    /// LateUpdate, OnDisable, OnDestroy ...) are found by name, any access, as Unity does; the
    /// frames are driven by PlayerLoopDriver.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnableCalled;

        // The GameObject became active in the hierarchy (or the script was added to an active one).
        internal void BecameActive()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                LifecycleMessages.Send(this, "Awake");
            }
            if (!m_Destroyed && enabled && !m_EnableCalled && m_GameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                LifecycleMessages.Send(this, "OnEnable");
            }
        }

        // The GameObject stopped being active in the hierarchy: OnDisable, and its coroutines end.
        internal void BecameInactive()
        {
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                LifecycleMessages.Send(this, "OnDisable");
            }
            PlayerLoopDriver.StopCoroutines(this, null, null);
        }

        internal override void OnEnabledChanged()
        {
            if (!m_Awoken || m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (enabled && !m_EnableCalled)
            {
                m_EnableCalled = true;
                LifecycleMessages.Send(this, "OnEnable");
            }
            else if (!enabled && m_EnableCalled)
            {
                m_EnableCalled = false;
                LifecycleMessages.Send(this, "OnDisable");
            }
        }

        internal bool NeedsStart
        {
            get { return m_Awoken && !m_Started && isActiveAndEnabled; }
        }

        internal bool CanUpdate
        {
            get { return m_Started && isActiveAndEnabled; }
        }

        internal void RunStart()
        {
            m_Started = true;
            IEnumerator routine = LifecycleMessages.Send(this, "Start") as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        /// <summary>Runs the routine at once up to its first yield, then frame by frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        /// <summary>Starts the IEnumerator method of that name; StopCoroutine(name) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = LifecycleMessages.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoopDriver.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                PlayerLoopDriver.StopCoroutines(this, routine, null);
            }
        }

        /// <summary>Stops the coroutines started by StartCoroutine(methodName) (as in Unity, only those).</summary>
        public void StopCoroutine(string methodName)
        {
            if (methodName != null)
            {
                PlayerLoopDriver.StopCoroutines(this, null, methodName);
            }
        }

        public void StopAllCoroutines()
        {
            PlayerLoopDriver.StopCoroutines(this, null, null);
        }

        /// <summary>Calls the method of that name after time seconds (scaled time).</summary>
        public void Invoke(string methodName, float time)
        {
            MethodInfo method = LifecycleMessages.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            PlayerLoopDriver.QueueInvoke(this, method, time);
        }

        /// <summary>Cancels every pending Invoke of this script.</summary>
        public void CancelInvoke()
        {
            PlayerLoopDriver.CancelInvokes(this);
        }
    }
}
