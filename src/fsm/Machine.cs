/*
 * Uses the state base class as the root of a state machine, with flags that guard its calls: Start
 * and Stop are ignored when they are already in effect, and Pause only stops Update from ticking,
 * so the current states stay entered.
 */
namespace fsm
{
    /// <summary>
    /// The top state: Start enters initState, Update ticks the running states unless paused,
    /// Stop exits them.
    /// </summary>
    public class Machine : State
    {
        private bool running = false;
        private bool paused = false;

        public Machine()
            : base("Machine", null)
        {
        }

        public void Start()
        {
            if (running)
            {
                return;
            }
            running = true;
            paused = false;
            // Clearing the list before Enter keeps states left over from an earlier run out of the
            // new one.
            currentStates.Clear();
            Enter(null);
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }
            Exit(null);
            running = false;
        }

        public void Update()
        {
            if (running && !paused)
            {
                UpdateCurrentStates();
            }
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }
    }
}
