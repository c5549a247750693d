using System.Linq;
using UnityEngine;

public static class InactiveSingletonMonoBehaviorManager
{
    /// <summary>
    /// Finds the one instance of T in the scene even while its object is inactive.
    /// </summary>
    public class InstanceReference<T> where T : MonoBehaviour
    {
        private T _instance;

        public bool HasInstance
        {
            get { return Instance != null; }
        }

        public T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().FirstOrDefault();
                }
                return _instance;
            }
        }
    }
}
