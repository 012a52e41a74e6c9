// Stand-in for the Unity engine (not the real engine): MonoBehaviour - script messages found by name on
// the concrete type (private ones too) - and coroutines (StartCoroutine, WaitForSeconds, Coroutine).
// An exception thrown by a message or a coroutine is reported through Debug.LogException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs to the first yield at once; the engine resumes it after every Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", name));
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Player.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Player.coroutines)
                if (coroutine.owner == this)
                    coroutine.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        internal bool done;
        private int _frame;
        private double _until;
        private Coroutine _waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        // Any yielded value waits at least until the next frame; WaitForSeconds waits game time;
        // a yielded Coroutine waits until that one ends.
        internal bool IsReady
        {
            get
            {
                return Time.frameCount > _frame && Time.now >= _until - 1e-6
                       && (_waitFor == null || _waitFor.done);
            }
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                more = false;
                Debug.LogException(e);
            }
            if (!more)
            {
                done = true;
                return;
            }
            _frame = Time.frameCount;
            var wait = _routine.Current as WaitForSeconds;
            _until = wait != null ? Time.now + wait.seconds : 0;
            _waitFor = _routine.Current as Coroutine;
        }
    }

    // Calls script methods by name, as the engine does.
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

        /// <summary>False when the component has no such method.</summary>
        public static bool Send(Component target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null)
                return false;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // The most derived method of that name taking the arguments (or none), private ones included.
        private static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (_cache.TryGetValue(key, out found))
                return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var count = m.GetParameters().Length;
                    if (m.Name == name && (count == argCount || count == 0) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _cache[key] = found;
            return found;
        }
    }
}
