// Part of the engine stand-in (not a Unity API): Unity's main-thread SynchronizationContext; posts run in the frame loop
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    internal sealed class MainThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<Pending> queue = new ConcurrentQueue<Pending>();
        internal Thread mainThread;

        private sealed class Pending
        {
            internal SendOrPostCallback callback;
            internal object state;
            internal ManualResetEventSlim done;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Pending p = new Pending();
            p.callback = d;
            p.state = state;
            queue.Enqueue(p);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == mainThread)
            {
                d(state);
                return;
            }
            Pending p = new Pending();
            p.callback = d;
            p.state = state;
            p.done = new ManualResetEventSlim(false);
            queue.Enqueue(p);
            p.done.Wait();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // このフレームまでに来たものを実行する
        internal void RunPosts()
        {
            int count = queue.Count;
            for (int i = 0; i < count; i++)
            {
                Pending p;
                if (!queue.TryDequeue(out p))
                {
                    break;
                }
                try
                {
                    p.callback(p.state);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    if (p.done != null)
                    {
                        p.done.Set();
                    }
                }
            }
        }

        internal void Clear()
        {
            Pending p;
            while (queue.TryDequeue(out p))
            {
                if (p.done != null)
                {
                    p.done.Set();
                }
            }
        }
    }
}
