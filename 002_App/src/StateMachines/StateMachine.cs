/*
 * Converts between State values and integer codes 0 through 6 in both directions. The constructor
 * runs the shared application bootstrap, and two static accessors report on and return the stored
 * instance.
 */
namespace StateMachines
{
    internal partial class StateMachine
    {
        private static object instance;
        /// <summary>
        /// Codes follow the case order, from Unknown 0 and Stopped 1 up to Pausing 6; any other
        /// State value, such as an undefined cast, yields 0, the same code as Unknown.
        /// </summary>
        internal static int ComputeResult(State state)
        {
            int result;
            switch (state)
            {
                case State.Unknown:
                    result = 0;
                    break;
                case State.Stopped:
                    result = 1;
                    break;
                case State.Starting:
                    result = 2;
                    break;
                case State.Stopping:
                    result = 3;
                    break;
                case State.Running:
                    result = 4;
                    break;
                case State.Resuming:
                    result = 5;
                    break;
                case State.Pausing:
                    result = 6;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Inverse of ComputeResult for 0 to 6; out-of-range input such as 9 or -1 becomes Unknown,
        /// so ComputeResult(MapToState(9)) returns 0 rather than 9.
        /// </summary>
        internal static State MapToState(int value)
        {
            State result = State.Unknown;
            switch (value)
            {
                case 0:
                    result = State.Unknown;
                    break;
                case 1:
                    result = State.Stopped;
                    break;
                case 2:
                    result = State.Starting;
                    break;
                case 3:
                    result = State.Stopping;
                    break;
                case 4:
                    result = State.Running;
                    break;
                case 5:
                    result = State.Resuming;
                    break;
                case 6:
                    result = State.Pausing;
                    break;
                default:
                    result = State.Unknown;
                    break;
            }
            return result;
        }
        public StateMachine()
        {
            EnsureInitialized();
        }

        internal static bool HasNoInstance() => instance == null;

        /// <summary>
        /// Casts the stored object: a null field returns null, and an object of another type throws
        /// InvalidCastException.
        /// </summary>
        internal static StateMachine GetInstance() => (StateMachine) instance;

        internal static void EnsureInitialized()
        {
            Startup.AppBootstrap.Initialize();
        }
    }
}
