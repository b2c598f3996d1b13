// Stands in for the Windows Runtime API, which these machines lack: the asynchronous action and
// operation of Windows.Foundation, awaitable as the worker awaits them, and Windows.UI.Color.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public interface IAsyncAction
    {
        Task AsTask();

        TaskAwaiter GetAwaiter();
    }

    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
    }

    /// <summary>
    /// An action that runs as the given task.
    /// </summary>
    internal class TaskAction : IAsyncAction
    {
        private readonly Task task;

        public TaskAction(Task task)
        {
            this.task = task;
        }

        public Task AsTask()
        {
            return task;
        }

        public TaskAwaiter GetAwaiter()
        {
            return task.GetAwaiter();
        }
    }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }
}
