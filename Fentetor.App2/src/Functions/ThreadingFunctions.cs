/*
 * Three RunOnMainThread overloads queue a delegate on the UI thread with
 * Device.BeginInvokeOnMainThread. The caller awaits its completion through a TaskCompletionSource.
 * That source carries the delegate's result or exception back, so callers on background threads
 * can await UI work like any other task.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public abstract class ThreadingFunctions
    {
        /// <summary>
        /// Führt einen Call auf dem UI-Thread aus und gibt den Returnwert wieder zurück. 
        /// </summary>
        public static async Task<TOut> RunOnMainThread<TOut>(Func<Task<TOut>> funcToRun)
        {
            // BeginInvokeOnMainThread only queues the work and returns at once; this source gives
            // the caller something to await until the queued work finishes.
            TaskCompletionSource<TOut> tcs = new TaskCompletionSource<TOut>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The async lambda runs as async void, so without this catch an exception would
                // never reach the caller. The task would also never complete, and the caller would
                // wait forever.
                try
                {
                    TOut result = await funcToRun();
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            // An exception stored by SetException is rethrown here in the awaiting caller.
            return await tcs.Task;
        }

        /// <summary>
        /// Führt einen Call auf dem UI-Thread aus (wartet parallel dazu aber auf dessen Ergebnis).
        /// </summary>
        public static async Task RunOnMainThread(Func<Task> funcToRun)
        {
            // The bool value is never read; it only marks completion.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await funcToRun();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            await tcs.Task;
        }

        public static async Task RunOnMainThread(Action funcToRun)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // The delegate runs synchronously on the UI thread, so the task completes as soon as
            // it returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    funcToRun();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            await tcs.Task;
        }
    }
}
