// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine).
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Done when the request is over. The first frame that asks waits for the answer, so the game sees
    /// it on the same frame however fast the network is, and a run repeats exactly.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task _task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            _task = task;
        }

        public override bool isDone
        {
            get
            {
                _task.Wait();
                return true;
            }
        }

        public override float progress
        {
            get { return _task.IsCompleted ? 1f : 0f; }
        }
    }
}
