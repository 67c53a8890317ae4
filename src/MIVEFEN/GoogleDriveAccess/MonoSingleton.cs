using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Universal Instantiable Singleton.
    /// I'm assuming that in 99% of all usecases it'll be used for
    /// classes inheriting from MonoBehaviour.
    /// 
    /// Creation of an instance is lazy, use Create() method to get
    /// an instance instantly after game start. This can be useful
    /// for MonoSingletons that are prone to not being accessed for
    /// a very long while.
    /// Destruction on OnDestroy().
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static bool applicationIsQuitting = false;

        private static T instance = null;

        /// <summary>
        /// Instance getter.
        /// </summary>
        public static T Instance
        {
            get
            {
                // if instance was not created and there's no instance already
                if(instance == null && !applicationIsQuitting)
                {
                    // create it
                    Create();
                }

                // return newly create instance or the one that was already created before current method call
                return instance;
            }
        }

        /// <summary>
        /// Checks if there is true instance or it was null because of applicaation quitting
        /// </summary>
        /// <returns></returns>
        public static bool HasInstance()
        { return instance != null; }

        /// <summary>
        /// Initializes the GameObject and attaches class component.
        /// </summary>
        public static void Create()
        {
            if (instance != null) return;
            ConnectInstanceIfExists();
            if (instance != null) return;

            GameObject parent = new GameObject(GetObjectName());
            instance = parent.AddComponent<T>();
            instance.Init();
            parent.hideFlags = HideFlags.DontSave;
        }

        /// <summary>
        /// Find instance GameObject object with correct name and its matching component on it, take its reference.
        /// Name of GameObject depends on a non-MonoSingleton<T> class name that inherits it
        /// </summary>
        public static void ConnectInstanceIfExists()
        {
            var parent = GameObject.Find(GetObjectName());
            if (parent != null)
                instance = parent.GetComponent<T>();
        }

        /// <summary>
        /// Set wrapping parent for this object.
        /// When setting to null will detach itself from parent.
        /// 
        /// Default hierarchy is this:
        /// .MonoClassName
        /// -- instance
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (instance == null) return;
            instance.transform.parent = parent;
        }

        /// <summary>
        /// Overridable initializer
        /// </summary>
        protected virtual void Init() {}

        /// <summary>
        /// Get name of inheriting class
        /// </summary>
        private static string GetName()
        { return typeof(T).Name; }

        /// <summary>
        /// Get GameObject name
        /// </summary>
        private static string GetObjectName()
        { return "." + GetName(); }

        /// <summary>
        /// Get first part of debug message before message itself
        /// </summary>
        protected static string GetTag()
        { return string.Format("[{0}] ", GetName()); }

        private void OnDestroy()
        { OnDestroyInternal(); }

        protected virtual void OnDestroyInternal()
        { applicationIsQuitting = true; }
    }
}
