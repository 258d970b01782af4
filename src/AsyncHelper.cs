/*
 * Runs a function on a task from Task.Factory.StartNew and awaits its result.
 */
using System;
using System.Threading.Tasks;

namespace RaldeZo
{
    public static class AsyncHelper
    {
        public static async Task<T> RunAsync<T>(Func<T> func)
        {
            return await Task.Factory.StartNew(func);
        }

    }
}
