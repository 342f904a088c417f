/*
 * Runs a callback after a delay without blocking the caller. The wait happens on a thread-pool
 * task, and the main-thread variant reuses that path and then posts the callback to the UI thread.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Extensions
{
    /// <summary>
    /// Clase de extension de Xamarin.Forms.Device
    /// </summary>
    public static class Tasks
    {
        /// <summary>
        /// Ejecuta una tarea indicando un delay para lanzar el mismo, utiliza parela en el hilo de tareas
        /// </summary>
        /// <param name="miliseconds">Tiempo en milisegundos</param>
        /// <param name="runnable">Método a lanzar</param>
        public static void RunDelay(int miliseconds, Action runnable)
        {
            // The task is neither returned nor awaited, so the call returns at once and the caller
            // cannot observe when runnable finishes or whether it throws.
            Task.Run(async () =>
            {
                await Task.Delay(miliseconds);
                // With a null runnable the task simply ends after the wait.
                runnable?.Invoke();
            });
        }

        /// <summary>
        /// Ejecuta una tarea indicando un delay para lanzar el mismo, utiliza parela en el hilo maniverla
        /// </summary>
        /// <param name="miliseconds">Tiempo en milisegundos</param>
        /// <param name="runnable">Método a lanzar</param>
        public static void RunDelayInMainThread(int miliseconds, Action runnable)
        {
            RunDelay(miliseconds, () =>
            {
                Device.BeginInvokeOnMainThread(runnable);
            });
        }
    }
}
