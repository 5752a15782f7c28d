// Stand-in for UnityEngine.Coroutine (Unity engine), and the scheduler that runs coroutines in the frame loop
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop resumes coroutines through RunUpdatePhase and RunEndOfFramePhase, and each
    /// Coroutine holds a stack of nested IEnumerators and the value it last yielded.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int yieldFrame;
        internal double resumeAt;
        internal int endOfFrameTarget;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.stack.Push(routine);
            running.Add(c);
            // 最初の yield まではすぐに進む
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && ReferenceEquals(c.owner, owner))
            {
                Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = running.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(running[i].owner, owner))
                {
                    running[i].done = true;
                    running.RemoveAt(i);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in running)
            {
                c.done = true;
            }
            running.Clear();
        }

        // Update の後: null、WaitForSeconds、終わったコルーチンを待っていたもの
        internal static void RunUpdatePhase()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (c.waitingOn is WaitForEndOfFrame)
                {
                    continue;
                }
                Coroutine inner = c.waitingOn as Coroutine;
                if (inner != null)
                {
                    if (!inner.done)
                    {
                        continue;
                    }
                }
                else
                {
                    if (c.yieldFrame >= Engine.frameCount)
                    {
                        continue;
                    }
                    if (c.waitingOn is WaitForSeconds && Engine.time + 1e-6 < c.resumeAt)
                    {
                        continue;
                    }
                }
                c.waitingOn = null;
                Advance(c);
            }
        }

        // フレームの終わり: WaitForEndOfFrame を待っていたもの
        internal static void RunEndOfFramePhase()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.waitingOn is WaitForEndOfFrame && Engine.frameCount >= c.endOfFrameTarget)
                {
                    c.waitingOn = null;
                    Advance(c);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        ResumeWaiting(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                Coroutine inner = yielded as Coroutine;
                if (inner != null && inner.done)
                {
                    continue;
                }
                // Unlike Unity, which waits for an AsyncOperation to finish and resumes
                // WaitForFixedUpdate after the physics step, a yielded value that is not an
                // IEnumerator, a Coroutine, WaitForSeconds or WaitForEndOfFrame resumes on a later
                // frame, as null does.
                c.waitingOn = yielded;
                c.yieldFrame = Engine.frameCount;
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    c.resumeAt = Engine.time + wait.seconds;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    c.endOfFrameTarget = Engine.inFrame && !Engine.inEndOfFrame ? Engine.frameCount : Engine.frameCount + 1;
                }
                return;
            }
        }

        // 終わるのを待っていたコルーチンは同じフレームで続ける
        private static void ResumeWaiting(Coroutine finished)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && ReferenceEquals(c.waitingOn, finished))
                {
                    c.waitingOn = null;
                    Advance(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }
    }
}
