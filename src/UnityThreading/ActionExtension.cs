using System;

namespace UnityThreading
{
    /// <summary>
    /// Provides some shortcuts for starting tasks with <see cref="System.Action"/>.
    /// </summary>
    public static class ActionExtension
    {
        /// <summary>
        /// Runs an <see cref="Action"/> asynchronously and returns a corresponding <see cref="Task"/>.
        /// </summary>
        /// <param name="that">The action to run asynchronously.</param>
        /// <returns>A <see cref="Task"/> object representing the asynchronous action.</returns>
        public static Task RunAsync(this Action that) { return RunAsync(that, UnityThreadHelper.TaskDistributor); }

        /// <summary>
        /// Runs an <see cref="Action"/> asynchronously with a given <see cref="UnityThreading.TaskDistributor"/> and returns a corresponding <see cref="Task"/>.
        /// </summary>
        /// <param name="that">The action to run asynchronously.</param>
        /// <param name="target">The task distributor to dispatch the action in.</param>
        /// <returns>A <see cref="Task"/> object representing the asynchronous action.</returns>
        public static Task RunAsync(this Action that, TaskDistributor target) { return target.Dispatch(that); }

        /// <summary>
        /// Creates a new parameterless <see cref="Task"/> from a given <see cref="Action"/>.
        /// The task is not automatically dispatched, so you have to use the returned Task object to start or dispatch the task.
        /// </summary>
        /// <param name="that">The action to create a task from.</param>
        /// <returns>A parameterless <see cref="Task"/> object from a given <see cref="Action"/>.</returns>
        public static Task AsTask(this Action that) { return Task.Create(that); }

        /// <summary>
        /// Runs an <see cref="Func{TResult}"/> asynchronously and returns a corresponding <see cref="Task{TResult}"/>.
        /// </summary>
        /// <typeparam name="T">The return value type.</typeparam>
        /// <param name="that">The function to run asynchronously.</param>
        /// <returns>A <see cref="Task{TResult}"/> object representing the asynchronous executing function.</returns>
        public static Task<T> RunAsync<T>(this Func<T> that) { return RunAsync<T>(that, UnityThreadHelper.TaskDistributor); }

        /// <summary>
        /// Runs an <see cref="Func{TResult}"/> asynchronously with a given <see cref="UnityThreading.TaskDistributor"/> and returns a corresponding <see cref="Task{TResult}"/>.
        /// </summary>
        /// <typeparam name="T">The return value type.</typeparam>
        /// <param name="that">The function to run asynchronously.</param>
        /// <param name="target">The task distributor to dispatch the function in.</param>
        /// <returns>A <see cref="Task{TResult}"/> object representing the asynchronous executing function.</returns>
        public static Task<T> RunAsync<T>(this Func<T> that, TaskDistributor target) { return target.Dispatch<T>(that); }

        /// <summary>
        /// Creates a new <see cref="Task{TResult}"/> from a given <see cref="Func{TResult}"/>.
        /// The task is not automatically dispatched, so you have to use the returned Task object to start or dispatch the task.
        /// </summary>
        /// <typeparam name="T">The return value type.</typeparam>
        /// <param name="that">The function to create a task from.</param>
        /// <returns>A <see cref="Task{TResult}"/> object from a given <see cref="Func{TResult}"/>.</returns>
        public static Task<T> AsTask<T>(this Func<T> that) { return new Task<T>(that); }
    }
}
