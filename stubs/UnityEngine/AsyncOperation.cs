// Stand-in for Unity's AsyncOperation (engine not available here): the work runs at the start of the next frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Complete(Action work)
        {
            if (!allowSceneActivation)
            {
                Engine.s_NextFrame.Add(() => Complete(work));
                return;
            }
            work();
            isDone = true;
        }
    }
}
