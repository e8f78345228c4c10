/*
 * Holds one lazily created T per closed generic type. Creator's static constructor runs on first
 * access to Instance, and value types get default(T).
 */
namespace TeachMe.Application
{
    public class Singleton<T> where T : new()
    {
        private Singleton()
        {
        }

        public static T Instance { get { return Creator.instance; } }

        private class Creator
        {
            internal static readonly T instance;

            static Creator()
            {
                if (typeof(T).IsValueType)
                {
                    instance = default(T);
                }
                else
                {
                    instance = new T();
                }
            }
        }
    }
}
