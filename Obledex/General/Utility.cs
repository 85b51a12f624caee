using System.Threading;

namespace Obledex.General
{
    public static class Utility
    {
        private static Mutex instanceMutex;

        /// <summary>
        /// True for the first running instance of the program with this name; the mutex is held
        /// until the process ends.
        /// </summary>
        public static bool CheckSingleInstance(string name)
        {
            bool createdNew;
            instanceMutex = new Mutex(true, name, out createdNew);
            return createdNew;
        }
    }
}
