/*
 * Gives the whole process one UnityContainer behind a single UnitySingleton instance. The
 * container is created lazily on the first read of Container, and a lock ensures only one is ever
 * built.
 */
using Unity;

namespace CommonControlsLibrary.Implementation
{
	public sealed class UnitySingleton
	{
        #region Constructors

        /// <summary>
        /// Runs once before first use, so instance and syncLock already exist when Container is
        /// first read.
        /// </summary>
        static UnitySingleton ()
        {
            instance = new UnitySingleton();
            syncLock = new object();
        }

        private UnitySingleton ()
        {
        }
        #endregion

		public static UnitySingleton Instance
		{
		  get { return instance; }
		}

		#region Variables
        private static readonly UnitySingleton instance;
        /// <summary>
        /// Not readonly because it is assigned lazily inside Container.
        /// </summary>
        private static UnityContainer unityContainer;
        private static readonly object syncLock;
		#endregion

		public UnityContainer Container
		{
			get
			{
                if (unityContainer == null)
                {
                    lock (syncLock)
                    {
                        // The second check stops two threads that both saw null outside the lock
                        // from each creating a container.
                        if (unityContainer == null)
                            unityContainer = new UnityContainer();
                    }
                }

				return unityContainer;
			}
		}
	}
}
