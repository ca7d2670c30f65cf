// Stand-in for the rest of the UnityThreading library, whose ActionExtension and Channel are in
// src/UnityThreading: the Dispatcher runs actions on the main thread in the next frame, the
// TaskDistributor runs tasks on worker threads.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UnityThreading
{
    public class Task
    {
        private readonly Action _action;
        private readonly ManualResetEventSlim _done = new ManualResetEventSlim(false);

        protected Task(Action action)
        {
            _action = action;
        }

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        protected virtual void Execute()
        {
            _action();
        }

        /// <summary>
        /// Runs a task that was not dispatched on the calling thread.
        /// </summary>
        public void Run()
        {
            try
            {
                Execute();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _done.Set();
            }
        }

        public void Wait()
        {
            _done.Wait();
        }
    }

    public class Task<T> : Task
    {
        private readonly Func<T> _function;
        private T _result;

        public Task(Func<T> function) : base(null)
        {
            _function = function;
        }

        protected override void Execute()
        {
            _result = _function();
        }

        public T Result
        {
            get
            {
                Wait();
                return _result;
            }
        }
    }

    public class Channel<T>
    {
    }

    public class TaskDistributor
    {
        public Task Dispatch(Action action)
        {
            return Start(Task.Create(action));
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            return Start(new Task<T>(function));
        }

        private static TTask Start<TTask>(TTask task) where TTask : Task
        {
            ThreadPool.QueueUserWorkItem(state => task.Run());
            return task;
        }
    }

    public class Dispatcher
    {
        private readonly Queue<Action> _actions = new Queue<Action>();

        /// <summary>
        /// From any thread: the action runs on the main thread in the next frame.
        /// </summary>
        public void Dispatch(Action action)
        {
            lock (_actions)
                _actions.Enqueue(action);
        }

        internal void ProcessActions()
        {
            Action[] actions;
            lock (_actions)
            {
                actions = _actions.ToArray();
                _actions.Clear();
            }
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal class UnityThreadHelperBehaviour : MonoBehaviour
    {
        private void Update()
        {
            UnityThreadHelper.Dispatcher.ProcessActions();
        }
    }
}

public static class UnityThreadHelper
{
    private static readonly UnityThreading.Dispatcher _dispatcher = new UnityThreading.Dispatcher();
    private static readonly UnityThreading.TaskDistributor _taskDistributor = new UnityThreading.TaskDistributor();
    private static GameObject _helper;

    /// <summary>
    /// The helper object that runs the dispatched actions is made on first use, from the main
    /// thread.
    /// </summary>
    public static UnityThreading.Dispatcher Dispatcher
    {
        get
        {
            if (_helper == null)
            {
                _helper = new GameObject("[UnityThreadHelper]");
                _helper.AddComponent<UnityThreading.UnityThreadHelperBehaviour>();
            }
            return _dispatcher;
        }
    }

    public static UnityThreading.TaskDistributor TaskDistributor
    {
        get { return _taskDistributor; }
    }
}
