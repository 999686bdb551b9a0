// Stand-in for UnityEngine.AsyncOperation (Unity engine): what a coroutine can wait for.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;

        public virtual bool isDone
        {
            get { return true; }
        }

        public virtual float progress
        {
            get { return 1f; }
        }
    }
}
